/*
 * Animates one march on the big map between two cells. CommitData turns the route into pixel
 * geometry and timing, picks the arrow sprite and nickname colour from how the marcher relates to
 * the current user, and picks the walking animation from the troop type and heading. Update then
 * drives UpdatePosition every frame until the march time is used up. At that point the line is
 * hidden, an attack animation may play, and a Finish trigger carrying this render fires after a
 * short delay.
 */
using UnityEngine;

public class UIBigMapLineRender : UIScriptBehaviour
{
	private const float UPDATE_SCALE = 0.1f;

	private GameObject mLines;
	
	private UIPanel mLine1Panel;
	private UISprite mLine1;
	
	private GameObject mLine2;
	private UISprite[] mLinePart1;
	private UISprite[] mLinePart2;
	private UIPanel mLine2Panel1;
	private UIPanel mLine2Panel2;
	private UIGrid mLineGrid1;
	private UIGrid mLineGrid2;

	private UISpriteAnimation mAnimation;
	private UILabel mNickname;

	private string prefix = string.Empty;
	private Vector3 scale = Vector3.one;
	
	/// <summary>
	/// Midpoint of the route in panel space. Both the line and the marker are placed relative to
	/// it.
	/// </summary>
	private Vector3 center;
	private Vector3 direction;
	//线段距离
	private float distance;
	private float deltaTime;
	//线段总时间
	private float totalTime;
	//当前时间
	private float moveTime;
	//移动速度
	private float moveSpeed;
	//线段偏移
	private float offset;
	
	private int mLine2Count;
	
	/// <summary>
	/// Set once the march time has run out.
	/// </summary>
	public bool finish = false;
	public bool flag = true;
	
	protected override void Start()
	{
		mLines = UnityHelper.GetObject(transform, "Lines");
		
		mLine1Panel = UnityHelper.Get<UIPanel>(mLines, "Line1");
		mLine1 = UnityHelper.GetSprite(mLines, "Line1/Sprite");
		
		mLine2 = UnityHelper.GetObject(mLines, "Line2");
		mLine2Panel1 = UnityHelper.Get<UIPanel>(mLine2, "Part1");
		mLine2Panel2 = UnityHelper.Get<UIPanel>(mLine2, "Part2");
		mLineGrid1 = UnityHelper.Get<UIGrid>(mLine2Panel1, "Grid");
		mLineGrid2 = UnityHelper.Get<UIGrid>(mLine2Panel2, "Grid");
		mLinePart1 = mLineGrid1.GetComponentsInChildren<UISprite>(true);
		mLinePart2 = mLineGrid2.GetComponentsInChildren<UISprite>(true);
		
		mAnimation = UnityHelper.Get<UISpriteAnimation>(transform, "Animation");
		mNickname = UnityHelper.GetLabel(mAnimation.gameObject, "Nickname");
		
		UIEventListener.Get(mAnimation.gameObject).onClick = OnClickAnimation;
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		BigMapLineListValue v = mData as BigMapLineListValue;
		
		// Cells are 120×100 pixels, and rows are negated to grow downward. Cell (2, 3) maps to
		// (240, -300).
		Vector3 from = new Vector3(v.sx * 120, -v.sy * 100);
		Vector3 to = new Vector3(v.ex * 120, -v.ey * 100);
		
		direction = (to - from).normalized;
		distance = Vector3.Distance(from, to);
		
		// 旋转
		Vector3 euler = transform.localEulerAngles;
		float rotation = Mathf.Atan2(direction.x, direction.y);
		euler.z = -rotation * 180.0f / Mathf.PI;
		
		center = BigMapHelper.GetOffsetPosition((from + to) / 2.0f);
		// The half-cell shift moves the midpoint from a cell corner to cell centres.
		center.x += 120 / 2.0f;
		center.y -= 100 / 2.0f;
		transform.localPosition = center;
		
		// Reduced time shortens the trip. If totalTime is zero, moveSpeed divides by zero.
		totalTime = v.etime - v.stime - v.reduceTime;
		moveSpeed = distance / totalTime;
		// Elapsed time since departure, so a line that is committed mid-march starts partway
		// along.
		moveTime = TimeHelper.ticks - v.stime;
		
		mLines.transform.localEulerAngles = euler;
		mLines.SetActive(true);
		
		//面板需要多加两格
		int line = (int)distance / 40;
		int full = line * 40 + 80;
		offset = line % 2 == 1 ? 40 : 60;
		
		int type = 1;
		// The listed move types use animation set 0. Any other type starts at 1 and takes the
		// highest soldier level, capped at 4, so soldier levels 2 and 6 give set 4.
		if (v.move_type == 11
		    || v.move_type == 14
		    || v.move_type == 15
		    || v.move_type == 16
		    || v.move_type == 19
		    || v.move_type == 22
		    || v.move_type == 23
		    || v.move_type == 24
		    || v.move_type == 27
		    || v.move_type == 28
		    || v.move_type == 29
		    || v.move_type == 32
		    || v.move_type == 33
		    || v.move_type == 34
		    || v.move_type == 37
		    || v.move_type == 38)
		{
			type = 0;
		}
		else
		{
			int soldiers = v.soldiers != null ? v.soldiers.Length : 0;
			for (int i = 0; i < soldiers; ++i)
			{
				type = Mathf.Min(4, Mathf.Max(type, v.soldiers[i].level));
			}
		}
		
		UserValue user = GlobalModel.GetUser();
		// Own marches use arrow_1 with a cyan name. Marches by the same non-zero family use
		// arrow_2 with a blue name. Other marches get an orange name and use arrow_4 when aimed at
		// the user or the user's family, otherwise arrow_3.
		if (v.userid == user.id)
		{
			UpdateLine1(full, 1, euler);
			mNickname.text = v.nickname;
			mNickname.color = new Color(0, 1, 1);
		}
		else if (user.family_id != 0 && user.family_id == v.familyid)
		{
			UpdateLine1(full, 2, euler);
			mNickname.text = v.nickname;
			mNickname.color = new Color(0, 0.5f, 1);
		}
		else
		{
			mNickname.text = v.nickname;
			mNickname.color = new Color(1, 0.7f, 0);
			bool myself = v.toUserid == user.id || (user.family_id != 0 && v.toFamilyid == user.family_id);
			UpdateLine1(full, myself ? 4 : 3, euler);
		}
		
		UpdateAnimation(type, euler.z);
		// Places the marker at its current progress before the first Update runs.
		UpdatePosition(0);
		enabled = true;
	}
	
	private void UpdateLine1(int length, int type, Vector3 rotation)
	{
		Vector4 region = mLine1Panel.baseClipRegion;
		// The clip region is as long as the route. The sprite is two tiles longer, so it can
		// scroll under the mask without gaps.
		region.w = distance;
		mLine1Panel.baseClipRegion = region;
	
		mLine2.SetActive(false);
		mLine1.gameObject.SetActive(true);

		mLine1.height = length;
		mLine1.spriteName = "arrow_" + type;
	}
	
	private void UpdateLine2(int count, int type)
	{
		Vector4 region = mLine2Panel1.baseClipRegion;
		Vector2 offset = mLine2Panel1.clipOffset;
		region.w = count * 40;
		offset.y = region.w / 2.0f - 20;
		mLine2Panel1.baseClipRegion = region;
		mLine2Panel1.clipOffset = offset;
		
		region = mLine2Panel2.baseClipRegion;
		offset = mLine2Panel2.clipOffset;
		region.w = count * 40;
		offset.y = -region.w / 2.0f + 20;
		mLine2Panel2.baseClipRegion = region;
		mLine2Panel2.clipOffset = offset;
		
		mLine1.gameObject.SetActive(false);
		mLine2.SetActive(true);
		
		float deltaValue = 175.0f / count;
		for (int i = 0; i < mLinePart1.Length; ++i)
		{
			mLinePart1[i].spriteName = "arrow_" + type;
			mLinePart1[i].gameObject.SetActive(i <= count);
			if (i <= count)
			{
				mLinePart1[i].alpha = (80 + i * deltaValue) / 255.0f;
			}
		}
		
		for (int i = 0; i < mLinePart2.Length; ++i)
		{
			mLinePart2[i].spriteName = "arrow_" + type;
			mLinePart2[i].gameObject.SetActive(i <= count);
			if (i <= count)
			{
				mLinePart2[i].alpha = (255 - i * deltaValue) / 255.0f;
			}
		}
		
		mLineGrid1.repositionNow = true;
		mLineGrid2.repositionNow = true;
	}
	
	private void UpdatePosition(float deltaTime)
	{
		moveTime += deltaTime;
		
		// The marker moves from -distance/2 to +distance/2 along the direction around the centre.
		// At moveTime 0 it sits on the start cell, and at totalTime it sits on the end cell.
		if (moveTime < totalTime)
		{
			Vector3 offset = direction * (moveTime * moveSpeed - distance / 2);
			mAnimation.transform.localPosition = offset;
		}
		else
		{
			// Arrival stops Update, hides the line and snaps the marker to the end cell.
			finish = true;
			enabled = false;
			mLines.SetActive(false);
			
			float delay = 1;
			BigMapLineListValue v = mData as BigMapLineListValue;
			XmlMovebasc move = XmlModel.Get<XmlMovebasc>(v.move_type);
			mAnimation.transform.localPosition = direction * distance / 2;
			
			// An attack is shown only when the move type allows it and routeType is 1. It reuses
			// the heading prefix and mirroring saved by UpdateAnimation and holds the finish back
			// for 2 seconds instead of 1.
			if (move.if_attackshow == 1 && v.routeType == 1)
			{
				mAnimation.namePrefix = prefix + "attack_";
				mAnimation.ResetToBeginning();
				mAnimation.transform.localScale = scale;
				
				onTrigger(OnTriggerArgs.Animate, mData);
				delay = 2;
			}
			
			// Only the user's own marches raise an arrival message, and only when the language
			// entry is non-empty.
			if (v.userid == GlobalModel.GetUser().id)
			{
				string alert = GetAlertText(v.move_type, v.routeType);
				if (alert != string.Empty)
				{
					LabelAlert.Show(alert, null, 1.5f, 888);
				}
			}
			
			UIDelayCall.Begin(gameObject, delay, () =>
			{
				onTrigger(OnTriggerArgs.Finish, this);
			});
		}
		
		if (mLine1.gameObject.activeSelf)
		{
			Vector3 local = mLine1.transform.localPosition;
			// The arrow texture scrolls at march speed. On reaching offset it jumps back by twice
			// that, so the scroll loops.
			local.y += deltaTime * moveSpeed;
			if (local.y >= offset)
			{
				local.y -= offset * 2;
			}
			mLine1.transform.localPosition = local;
		}
		else if (mLine2.gameObject.activeSelf)
		{
			Vector3 local = mLineGrid1.transform.localPosition;
			local.y += deltaTime * moveSpeed;
			if (local.y >= 0)
			{
				local.y -= 40;
			}
			mLineGrid1.transform.localPosition = local;
			
			local = mLineGrid2.transform.localPosition;
			local.y += deltaTime * moveSpeed;
			if (local.y >= 40)
			{
				local.y -= 40;
			}
			mLineGrid2.transform.localPosition = local;
		}
	}
	
	private string GetAlertText(int moveType, int routeType)
	{
		// The language key is built from the move type and the route suffix. Move types 1 and 3
		// have their own keys, and all others use move2, so type 3 with route 2 reads
		// "bigmap_move3_2".
		if (moveType == 1)
		{
			string id = "bigmap_move1_" + routeType;
			return XmlModel.GetLanguage(id);
		}
		else if (moveType == 3)
		{
			string id = "bigmap_move3_" + routeType;
			return XmlModel.GetLanguage(id);
		}
		else
		{
			return XmlModel.GetLanguage("bigmap_move2_" + routeType);
		}
	}
	
	private void UpdateAnimation(int type, float rotation)
	{
		// The rotation lies in [-180, 180]. Upward headings use back_ and downward headings use
		// fore_. Up-left and down-right are mirrored on x, so a march up and to the right uses
		// back_ unmirrored.
		if (rotation <= 0 && rotation > -90)
		{
			prefix = "back_";
			scale = Vector3.one;
		}
		else if (rotation <= -90 && rotation >= -180)
		{
			prefix = "fore_";
			scale = new Vector3(-1, 1);
		}
		else if (rotation <= 180 && rotation > 90)
		{
			prefix = "fore_";
			scale = Vector3.one;
		}
		else if (rotation <= 90 && rotation > 0)
		{
			prefix = "back_";
			scale = new Vector3(-1, 1);
		}
		
		// The atlas is chosen by troop type, as in move_0 to move_4.
		UIAtlas atlas = AssetManager.Load<UIAtlas>(AssetURI.GetAnimationPath("BigMap", "move_" + type));
		mAnimation.GetComponent<UISprite>().atlas = atlas;
		mAnimation.namePrefix = prefix + "move_";
		mAnimation.transform.localScale = scale;
		mAnimation.ResetToBeginning();
		
		// The nickname is mirrored with the sprite.
		mNickname.transform.localScale = scale;
	}
	
	private void OnClickAnimation(GameObject go)
	{
		onTrigger(OnTriggerArgs.Detail, mData);
	}
	
	private void Update()
	{
		// Runs only while enabled, which CommitData sets and arrival clears.
		UpdatePosition(Time.deltaTime);
	}
}
