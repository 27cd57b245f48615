/*
 * Item renderer for one combination entry. On data commit it shows the entry's hero head and
 * combination text, and it shows or hides a highlight sprite from isLight. Clicking the head opens
 * the hero popup for that hero, using the model's current hero item. Start has to run first,
 * because it looks up the widgets that CommitData and the click handler use.
 */
using UnityEngine;

public class GeneralsJunShiZuHeItemRender : UIItemRenderer
{
    private UIGeneralsHeadRenderer mHero;
    private UILabel mLblZuhe;
    private GeneralsJunShiZuheData mValue;
    private GeneralsModel mModel;
    private UISprite mSpLight;

	protected override void Start ()
	{
        mModel = ModelManager.GetModel<GeneralsModel>();
        mHero = UnityHelper.Get<UIGeneralsHeadRenderer>(transform, "GeneralHeadItemRenderer");
        mHero.eventHandler = OnClickHeadData;
        mLblZuhe = UnityHelper.GetLabel(transform, "zuhe");
        mSpLight = UnityHelper.GetSprite(transform, "light");
		
        base.Start();
	}

    protected override void CommitData()
    {

        if (mData != null)
        {
            mValue = mData as GeneralsJunShiZuheData;
            mHero.Data = mValue.heroValue;
           
            mLblZuhe.text = mValue.zuhe;
            
            mSpLight.gameObject.SetActive(mValue.isLight);
        }
    }
	   

    void OnClickHeadData(string type, object data)
    {
        GeneralsHeroPopup.Show(mModel.mCurHeroItem, mValue.heroValue, null, false, null, false);
    }



}
