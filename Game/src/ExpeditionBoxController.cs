/*
 * Drives the chapter's star-progress panel, which holds a progress bar with current/max stars,
 * three reward boxes with star thresholds and a sliding drawer. SetData takes the star count and
 * the per-box states, keeps them for the click handlers, and redraws the sprites, labels and
 * colliders. A box click opens ExpeditionBoxPopup, with its get button enabled once the stars
 * reach that box's threshold. The arrow slides the drawer. After each slide and each SetData,
 * CheckPoint updates the notice dot from boxState and the drawer position. SetCollectIcon switches
 * the collection star icon on its own.
 */
using UnityEngine;

public class ExpeditionBoxController : UIAutoCommitBehaviour
{
	private ExpeditionModel mModel;

	/// <summary>
	/// Holds a state code per box. SetData replaces the whole array with the caller's, and
	/// CheckPoint looks for the value 1.
	/// </summary>
	private int[] boxState = new int[3];
	private int starNum;
	/// <summary>
	/// False while the drawer sits at its zero position, true while it is shifted to x = 295.
	/// </summary>
	private bool state = false;
	private GameObject goAnimate;
	private UIProgressBar mPro;
	private UISprite mSprBox1;
	private UISprite mSprBox2;
	private UISprite mSprBox3;
	private UISprite mSprStar1;
	private UISprite mSprStar2;
	private UISprite mSprStar3;
	private UISprite mSprArrow;
	private UISprite mSprPoint;
	private UILabel mLblCurNum;
	private UILabel mLblMaxNum;
	private UILabel mLblBoxNum1;
	private UILabel mLblBoxNum2;
	private UILabel mLblBoxNum3;
	private UISprite mSprCollect;
	private GameObject mCollectPoint;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<ExpeditionModel>();

		goAnimate = UnityHelper.GetObject(transform, "Animate");
		mPro = UnityHelper.Get<UIProgressBar>(transform, "Animate/Progress");
		mSprBox1 = UnityHelper.GetSprite(transform, "Animate/Box1");
		mSprBox2 = UnityHelper.GetSprite(transform, "Animate/Box2");
		mSprBox3 = UnityHelper.GetSprite(transform, "Animate/Box3");
		mSprStar1 = UnityHelper.GetSprite(transform, "Animate/Box1/Star");
		mSprStar2 = UnityHelper.GetSprite(transform, "Animate/Box2/Star");
		mSprStar3 = UnityHelper.GetSprite(transform, "Animate/Box3/Star");
		mSprArrow = UnityHelper.GetSprite(transform, "Animate/Arrow");
		mSprPoint = UnityHelper.GetSprite(transform, "Animate/Point");
		mLblCurNum = UnityHelper.GetLabel(transform, "Animate/Star/CurNum");
		mLblMaxNum = UnityHelper.GetLabel(transform, "Animate/Star/MaxNum");
		mLblBoxNum1 = UnityHelper.GetLabel(transform, "Animate/Box1/Num");
		mLblBoxNum2 = UnityHelper.GetLabel(transform, "Animate/Box2/Num");
		mLblBoxNum3 = UnityHelper.GetLabel(transform, "Animate/Box3/Num");
		
		UIEventListener.Get(mSprBox1.gameObject).onClick = OnClickBox1;
		UIEventListener.Get(mSprBox2.gameObject).onClick = OnClickBox2;
		UIEventListener.Get(mSprBox3.gameObject).onClick = OnClickBox3;
		UIEventListener.Get(mSprArrow.gameObject).onClick = OnClickArrow;
		
		mSprCollect = UnityHelper.GetSprite(transform, "Animate/AllStar");
		mCollectPoint = UnityHelper.GetObject(transform, "Animate/Point2");
		UIEventListener.Get(mSprCollect.gameObject).onClick = OnClickStar;

		base.Start();
	}

	private void OnClickBox1(GameObject go)
	{
		// Star reward rows are keyed by map id minus 24000000, so map 24000003 uses row 3. The
		// same lookup appears in SetData and in ExpeditionBoxPopup.
		XmlChapterStarRewards xmlStarReward = XmlModel.Get<XmlChapterStarRewards>(mModel.nowMapID - 24000000);
		
		// Passing true enables the popup's get button. Below the threshold the popup still opens,
		// but with the button disabled.
		if(starNum >= xmlStarReward.first_need_star)
		{
			ExpeditionBoxPopup.Show(1, true);
		}
		else
		{
			ExpeditionBoxPopup.Show(1);
		}
		
		AudioManager.PlayButtonSound ();
	}

	private void OnClickBox2(GameObject go)
	{
		XmlChapterStarRewards xmlStarReward = XmlModel.Get<XmlChapterStarRewards>(mModel.nowMapID - 24000000);
		
		if(starNum >= xmlStarReward.second_need_star)
		{
			ExpeditionBoxPopup.Show(2, true);
		}
		else
		{
			ExpeditionBoxPopup.Show(2);
		}
		
		AudioManager.PlayButtonSound ();
	}
	
	private void OnClickBox3(GameObject go)
	{
		XmlChapterStarRewards xmlStarReward = XmlModel.Get<XmlChapterStarRewards>(mModel.nowMapID - 24000000);
		
		if(starNum >= xmlStarReward.third_need_star)
		{
			ExpeditionBoxPopup.Show(3, true);
		}
		else
		{
			ExpeditionBoxPopup.Show(3);
		}
		
		AudioManager.PlayButtonSound ();
	}

	private void OnClickArrow(GameObject go)
	{
		// Each click flips state and animates over 0.3 s: the drawer moves, the arrow turns 180
		// degrees, and the arrow's collider center moves 10 units to the other side.
		if(state)
		{
			state = false;
			
			TweenPosition tweenPosition = TweenPosition.Begin(goAnimate, 0.3f, Vector3.zero);
			// CheckPoint runs only after the slide finishes, so the dot reflects the new state.
			EventDelegate.Add(tweenPosition.onFinished, OnTweenFinish);
			
			TweenRotation.Begin(mSprArrow.gameObject, 0.3f, Quaternion.Euler(0, 0, 180));
			UnityHelper.Get<BoxCollider>(transform, "Animate/Arrow").center = new Vector3(-10, 0);
		}
		else
		{
			state = true;
			
			TweenPosition tweenPosition = TweenPosition.Begin(goAnimate, 0.3f, new Vector3(295, 0));
			EventDelegate.Add(tweenPosition.onFinished, OnTweenFinish);
			
			TweenRotation.Begin(mSprArrow.gameObject, 0.3f, Quaternion.Euler(0, 0, 0));
			UnityHelper.Get<BoxCollider>(transform, "Animate/Arrow").center = new Vector3(10, 0);
		}
	}

	private void OnTweenFinish()
	{
		CheckPoint();
	}
	
	private void CheckPoint()
	{
		bool isHas = false;
		
		// The dot shows only when some box is in state 1 and the drawer is at its zero position
		// (state false). For example, states {2,1,0} with state false show it.
		if(boxState[0] == 1 || boxState[1] == 1 || boxState[2] == 1)
		{
			isHas = true;
		}
		
		if(isHas && !state)
		{
			mSprPoint.gameObject.SetActive(true);
		}
		else
		{
			mSprPoint.gameObject.SetActive(false);
		}
	}

	private void OnClickStar(GameObject go)
	{
		mModel.RequestOpenCollection();

		AudioManager.PlayButtonSound ();
	}
	
	/// <summary>
	/// Expects a CollectionRewardValue. Its has field selects the XmlCollectStar row. When num is
	/// at or above that row's star_num, the icon switches to starIcon2, its scale tween starts and
	/// Point2 is shown.
	/// </summary>
	public void SetCollectIcon(object data)
	{
		CollectionRewardValue value = data as CollectionRewardValue;
		XmlCollectStar xmlCollectStar = XmlModel.Get<XmlCollectStar>(value.has);
		
		if(value.num >= xmlCollectStar.star_num)
		{
			mSprCollect.spriteName = "starIcon2";
			
			UnityHelper.GetObject(transform, "Animate/AllStar").GetComponent<TweenScale>().enabled = true;

			mCollectPoint.SetActive(true);
		}
		else
		{
			mSprCollect.spriteName = "starIcon";
			
			UnityHelper.GetObject(transform, "Animate/AllStar").GetComponent<TweenScale>().enabled = false;
			
			mCollectPoint.SetActive(false);
		}
	}
	
	public void SetData(int curNum, int maxNum, int[] boxArr)
	{
		// SetData can be called before Unity runs Start, so Start is called here to look up the UI
		// fields first.
		if (!mIsStart)
		{
			Start ();
		}

		XmlChapterStarRewards xmlStarReward = XmlModel.Get<XmlChapterStarRewards>(mModel.nowMapID - 24000000);

		starNum = curNum;
		// The array is kept by reference, so CheckPoint sees any later changes the caller makes to
		// it.
		boxState = boxArr;

		// Float division gives a fractional fill, e.g. 7 of 20 stars gives 0.35.
		mPro.value = curNum / (float)maxNum;
		
		mLblCurNum.text = curNum.ToString() + "/";
		mLblMaxNum.text = maxNum.ToString();
		
		mLblBoxNum1.text = xmlStarReward.first_need_star.ToString();
		mLblBoxNum2.text = xmlStarReward.second_need_star.ToString();
		mLblBoxNum3.text = xmlStarReward.third_need_star.ToString();
		
		// Colliders, stars and threshold labels are reset first. The switches below re-enable
		// clicks for states 0 and 1, and hide the star and number for state 2. Any other value
		// leaves the box unclickable and keeps its previous sprite.
		mSprBox1.GetComponent<BoxCollider>().enabled = false;
		mSprBox2.GetComponent<BoxCollider>().enabled = false;
		mSprBox3.GetComponent<BoxCollider>().enabled = false;
		
		mSprStar1.gameObject.SetActive(true);
		mSprStar2.gameObject.SetActive(true);
		mSprStar3.gameObject.SetActive(true);
		
		mLblBoxNum1.gameObject.SetActive(true);
		mLblBoxNum2.gameObject.SetActive(true);
		mLblBoxNum3.gameObject.SetActive(true);
		
		switch(boxArr[0])
		{
		case 0:
			mSprBox1.spriteName = "1a";
			mSprBox1.GetComponent<BoxCollider>().enabled = true;
			break;
		case 1:
			mSprBox1.spriteName = "1b";
			mSprBox1.GetComponent<BoxCollider>().enabled = true;
			break;
		case 2:
			mSprBox1.spriteName = "1c";
			
			mSprStar1.gameObject.SetActive(false);
			mLblBoxNum1.gameObject.SetActive(false);
			break;
		}
		
		switch(boxArr[1])
		{
		case 0:
			mSprBox2.spriteName = "2a";
			mSprBox2.GetComponent<BoxCollider>().enabled = true;
			break;
		case 1:
			mSprBox2.spriteName = "2b";
			mSprBox2.GetComponent<BoxCollider>().enabled = true;
			break;
		case 2:
			mSprBox2.spriteName = "2c";
			
			mSprStar2.gameObject.SetActive(false);
			mLblBoxNum2.gameObject.SetActive(false);
			break;
		}
		
		switch(boxArr[2])
		{
		case 0:
			mSprBox3.spriteName = "3a";
			mSprBox3.GetComponent<BoxCollider>().enabled = true;
			break;
		case 1:
			mSprBox3.spriteName = "3b";
			mSprBox3.GetComponent<BoxCollider>().enabled = true;
			break;
		case 2:
			mSprBox3.spriteName = "3c";
			
			mSprStar3.gameObject.SetActive(false);
			mLblBoxNum3.gameObject.SetActive(false);
			break;
		}
		
		// Resizes each box widget to the sprite just assigned by name.
		mSprBox1.MakePixelPerfect();
		mSprBox2.MakePixelPerfect();
		mSprBox3.MakePixelPerfect();
		
		CheckPoint();
	}
}
