/*
 * Plays a fixed guide animation. An arrow line is turned to lie along a hard-coded path while a
 * sprite walks its length in three seconds, then attacks and later reports "Finish" through
 * onTrigger. CommitData works out the geometry once, and Update moves the walker and scrolls the
 * arrows each frame until the walk ends.
 */
using UnityEngine;

public class UIBigMapGuideLineRender : UIScriptBehaviour
{
	//箭头速度
	private const float UPDATE_SCALE = 0.1f;
	
	//线
	private GameObject mLines;
	
	//线1
	private UIPanel mLine1Panel;
	private UISprite mLine1;
	
	//动画
	private UISpriteAnimation mAnimation;
	private Vector3 center;
	private Vector3 direction;
	
	private float distance;
	private float deltaTime;
	private float totalTime;
	private float moveTime;
	private float moveSpeed;
	private float offset;
	
	private string prefix = string.Empty;
	private Vector3 scale = Vector3.one;
	
	protected override void Start()
	{
		mLines = UnityHelper.GetObject(transform,"Lines");
		mLine1Panel = UnityHelper.Get<UIPanel>(mLines,"Line1");
		mLine1 = UnityHelper.GetSprite(mLines,"Line1/Sprite");
		mAnimation = UnityHelper.Get<UISpriteAnimation>(transform,"Animation");
		
		base.Start();
		
		CommitData();
	}
	
	protected override void CommitData()
	{
		// The path runs from (720,-400) to (240,-200). The difference is (-480,200), so the
		// distance is 520.
		Vector3 start = new Vector3(720,-400);
		Vector3 end = new Vector3(240,-200);
		
		direction = (end - start).normalized;
		distance = Vector3.Distance(start,end);
		
		Vector3 rotation = transform.localEulerAngles;
		// Atan2(x, y) measures from the +y axis, and negating it turns Lines so that its local up
		// points along direction. Here z comes to about 67.4 degrees.
		float radian = Mathf.Atan2(direction.x, direction.y);
		rotation.z = -radian * 180 / 3.1415926f;
		
		center = (start + end) / 2;
		// These offsets move the midpoint (480,-300) to (-120,50).
		center.x -= 660;
		center.y += 400;
		center.x += 60;
		center.y -= 50;
		transform.localPosition = center;
		totalTime = 3;
		moveSpeed = distance/totalTime;
		moveTime = 0;

		mLines.transform.localEulerAngles = rotation;
		mLines.SetActive(true);
		
		// 520 / 40 = 13 gives a sprite 13 * 40 + 80 = 600 long, 80 more than the clip, and the odd
		// count sets offset to 40.
		int num = (int)distance / 40;
		int length = num * 40 + 80;
		offset = num%2 == 1?40:60;

		UserValue user = GlobalModel.GetUser();
		UpdateLine1(length,2,rotation);
		UpdateAnimation(rotation.z);
		UpdatePosition(0);
		
		enabled = true;
	}
	
	private void UpdateLine1(int length,int type,Vector3 rotation)
	{
		Vector4 size = mLine1Panel.baseClipRegion;
		size.w = distance;
		mLine1Panel.baseClipRegion = size;

		mLine1.height = length;
		mLine1.spriteName = "arrow_" + type;
	}
	
	private void UpdatePosition(float deltaTime)
	{
		moveTime += deltaTime;
		if(moveTime<totalTime)
		{
			// The walker moves from -distance/2 to +distance/2 around the center, at 520 / 3,
			// about 173 units a second.
			Vector3 pos = direction * (moveTime * moveSpeed - distance/2);
			mAnimation.transform.localPosition = pos;
		}
		else
		{
			// Disabling stops Update, so this end branch runs only once.
			enabled = false;
			mLines.SetActive(false);
			mAnimation.transform.localPosition = direction * distance/2;
			mAnimation.namePrefix = prefix + "attack_";
			mAnimation.ResetToBeginning();
			mAnimation.transform.localScale = scale;
			
			UIDelayCall.Begin(mAnimation.gameObject,2,delegate(){
				mAnimation.namePrefix = prefix + "move_";
				mAnimation.transform.localScale = scale;
				mAnimation.ResetToBeginning();
			});
			
			UIDelayCall.Begin(gameObject,2.5f,delegate(){
				onTrigger("Finish",this);
			});
		}
		
		Vector3 pos1 = mLine1.transform.localPosition;
		pos1.y += deltaTime * moveSpeed;
		// Subtracting twice the offset keeps y below offset, so the longer sprite keeps looping
		// inside the clip.
		if(pos1.y >= offset)
		{
			pos1.y -= offset * 2;
		}
		mLine1.transform.localPosition = pos1;
	}
	
	private void UpdateAnimation(float rotation)
	{
		// Since direction is (-sin z, cos z): (-90,0] moves up-right, [-180,-90] down-right,
		// (90,180] down-left and (0,90] up-left. This path's 67.4 picks back_, mirrored.
		if(rotation <= 0 && rotation>-90)
		{
			prefix = "back_";
			scale = Vector3.one;
		}
		else if(rotation <= -90 && rotation >= -180)
		{
			prefix = "fore_";
			scale = new Vector3(-1,1);
		}
		else if(rotation <= 180 && rotation > 90)
		{
			prefix = "fore_";
			scale = Vector3.one;
		}
		else if(rotation <= 90 && rotation > 0)
		{	
			prefix = "back_";
			scale = new Vector3(-1,1);
		}
		
		mAnimation.namePrefix = prefix + "move_";
		mAnimation.transform.localScale = scale;
		mAnimation.ResetToBeginning();
	}
	
	private void Update()
	{
		UpdatePosition(Time.deltaTime);
	}
}
