/*
 * Draws one ranking tab flag from an OptionItemValue. Colour, draw depth and hit area follow type,
 * the two select lights follow isLight, and the labels show the list name and the player's rank in
 * it. Start looks up the child widgets and hooks a tap on the whole flag, and OnChooseItem passes
 * the bound value to the controller through eventHandler as a "Select" event.
 */
using UnityEngine;



public class UIRankingOptionItemRender : UIItemRenderer
{
	private UILabel mLblRankingType;
    private UILabel mLblRankingNum;
    private UILabel mLblRanking;
    private UISprite mSprBg;
    private UISprite mSprSelectLight;
	private UISprite mSprSelectLight2;
	private OptionItemValue mItemValue;

    
	protected override void Start ()
	{
        mLblRankingType = UnityHelper.GetLabel(transform, "LblNum");
        mLblRanking = UnityHelper.GetLabel(transform, "LblRanking");
        mLblRankingNum = UnityHelper.GetLabel(transform, "LblRankingNum");
        mSprBg = UnityHelper.GetSprite(transform, "bg");
        UIEventListener.Get(gameObject).onClick = OnChooseItem;
        mSprSelectLight = UnityHelper.GetSprite(transform, "SelectLight");
		mSprSelectLight2 = UnityHelper.GetSprite(transform, "SelectLight2");

        base.Start();
	}

    protected override void CommitData()
    {
		if (mData != null ) {
			mItemValue = mData as OptionItemValue;

			// Type 0 is drawn above 1 and 1 above 2 (depth 14, 13, 12), so overlapping flags stack
			// in tab order.
			if (mItemValue.type == 0) {
				transform.GetComponent<UIPanel>().depth = 14;
				mSprBg.spriteName = "red_flag";
			} else if(mItemValue.type == 1) {
				transform.GetComponent<UIPanel>().depth = 13;
				mSprBg.spriteName = "yellow_flag";
			} else {
				// Every type other than 0 or 1 takes this branch.
				transform.GetComponent<UIPanel>().depth = 12;
				mSprBg.spriteName = "blue_flag";
				mSprBg.MakePixelPerfect();
				// Only this flag resizes its collider, to 150 by 200 centred 40 units down; the
				// other flags keep whatever collider size they already had.
				BoxCollider bxc = transform.GetComponent<BoxCollider>();
				bxc.size = new Vector3(150, 200, 0);
				bxc.center = new Vector3(0, -40, 0);
			}
			
			mSprSelectLight.gameObject.SetActive (mItemValue.isLight);
			mSprSelectLight2.gameObject.SetActive (mItemValue.isLight);
			// The language key is built from type, e.g. type 1 gives "ranking_type1".
			mLblRankingType.text = XmlModel.GetLanguage ("ranking_type" + mItemValue.type.ToString ());
			mLblRanking.text = XmlModel.GetLanguage ("ranking_now_ranking");
			// A rank of 0 shows no number.
			if (mItemValue.ranking == 0) {
				mLblRankingNum.text = string.Empty;
			} else {
				mLblRankingNum.text = mItemValue.ranking.ToString ();
			}
			mSprSelectLight2.spriteName = "light_trophy";
		}
	}

	private void OnChooseItem(GameObject go) {
		// With no handler set, a tap does nothing and isLight stays as it was.
		if (eventHandler != null) {
			// Marks this tab lit before the controller is told; the controller clears the old tab
			// itself.
			mItemValue.isLight = true;
			eventHandler("Select", mItemValue);
		}
	}

}
