/*
 * Popup offering three training types for one hero. It shows each type's experience and cost, plus
 * the hero's current experience bar, and reports the chosen type through the handler set in Show.
 * Show stores the hero, handler and training data before adding the popup and then calls
 * InvalidNow. Start reads the training data, so Show must have set it. Types 1 and 2 close at
 * once; type 3 first checks the user's gold and otherwise offers a pay alert. Close calls the
 * handler only for a non-zero type and then clears it.
 */
using System;
using UnityEngine;

public class GeneralsTraningTypePopup : UIAutoCommitBehaviour
{
    private CityModel mCityModel;
    private GeneralsModel mModel;
    private GeneralsItemValue mSelectHero;
    private GeneralsTrainingData mTraningValue;
    private EventHandler eventHandler;
    private UIButton mBtnClose;
    /// <summary>
    /// 0 means no choice; SelecteType sets 1 to 3, and Close reports it only when it is not 0.
    /// </summary>
    private int selectType;

    private UIHeroBodyItemRenderer mHeroBody;
    private UIGeneralsHeadRenderer mHero;

    private UIProgressBar mProgress;
    private UILabel mLblProgress;

    private UIButton mBtnType1;
    private UIButton mBtnType2;
    private UIButton mBtnType3;

    private UILabel mLblExp1;
    private UILabel mLblExp2;
    private UILabel mLblExp3;

    private UILabel mLblTitle;

    private UILabel mLblTypeShow1;
    private UILabel mLblTypeShow2;
    private UILabel mLblTypeShow3;

    private UILabel mLblTime1;
    private UILabel mLblTime2;
    private UILabel mLblTime3;

    /// <summary>
    /// Experience values for the three types, computed once in Start from the camp level and the
    /// training level.
    /// </summary>
    int exp1;
    int exp2;
    int exp3;

    



	protected override void Start ()
	{
        mModel = ModelManager.GetModel<GeneralsModel>();
        mCityModel = ModelManager.GetModel<CityModel>();

        mLblExp1 = UnityHelper.GetLabel(transform,"type1/num2");
        // Type 1 passes half of the StartPre value into TranningExp, while types 2 and 3 multiply
        // TranningExp's result by 1 and 3.
        exp1 = SLGMath.TranningExp(mCityModel.campLevel, SLGMath.StartPre(mTraningValue.value.level) * (1f / 2f));
        mLblExp1.text = exp1.ToString();

        mLblExp2 = UnityHelper.GetLabel(transform, "type2/num2");
        exp2 = SLGMath.TranningExp(mCityModel.campLevel, SLGMath.StartPre(mTraningValue.value.level)) * 1;
        mLblExp2.text = exp2.ToString();

        mLblExp3 = UnityHelper.GetLabel(transform, "type3/num2");
        exp3 = SLGMath.TranningExp(mCityModel.campLevel, SLGMath.StartPre(mTraningValue.value.level)) * 3;
        mLblExp3.text = exp3.ToString();

        mLblTitle = UnityHelper.GetLabel(transform, "title");
        mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_traninghero");

        mLblTypeShow1 = UnityHelper.GetLabel(transform, "type1/typeName");
        mLblTypeShow1.text = XmlModel.GetLanguage("generalsHeroPopu_traningTime");

        mLblTypeShow2 = UnityHelper.GetLabel(transform, "type2/typeName");
        mLblTypeShow2.text = XmlModel.GetLanguage("generalsHeroPopu_traningTime");

        mLblTypeShow3 = UnityHelper.GetLabel(transform, "type3/typeName");
        mLblTypeShow3.text = XmlModel.GetLanguage("generalsHeroPopu_traningTime");

        mLblTime1 = UnityHelper.GetLabel(transform, "type1/num1");
        mLblTime1.text = XmlModel.GetLanguage("generalsHeroPopu_traningHour");

        mLblTime2 = UnityHelper.GetLabel(transform, "type2/num1");
        mLblTime2.text = XmlModel.GetLanguage("generalsHeroPopu_traningHour");

        mLblTime3 = UnityHelper.GetLabel(transform, "type3/num1");
        mLblTime3.text = XmlModel.GetLanguage("generalsHeroPopu_traningHour");

		mBtnClose = UnityHelper.GetButton(transform,"btnClose");
		EventDelegate.Add(mBtnClose.onClick,Close);

		mBtnType1 = UnityHelper.GetButton(transform,"Btn_type1");
        UnityHelper.GetLabel(mBtnType1, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_traningStar");
        // Cost shown is the camp level times a coefficient parsed from the language table, e.g.
        // level 10 with coefficient 1.5 shows 15; float.Parse throws if that text is not a number.
        UnityHelper.GetLabel(mBtnType1, "num").text = (mCityModel.campLevel * float.Parse(XmlModel.GetLanguage("generals_jinbixiaohaoxishu_1"))).ToString();
        EventDelegate.Add(mBtnType1.onClick, () => {SelecteType(1);});

		mBtnType2 = UnityHelper.GetButton(transform,"Btn_type2");
		EventDelegate.Add(mBtnType2.onClick,()=>{SelecteType(2);});
        UnityHelper.GetLabel(mBtnType2, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_traningStar");
        UnityHelper.GetLabel(mBtnType2, "num").text = (mCityModel.campLevel * float.Parse(XmlModel.GetLanguage("generals_jinbixiaohaoxishu_2"))).ToString();

		mBtnType3 = UnityHelper.GetButton(transform,"Btn_type3");
		EventDelegate.Add(mBtnType3.onClick,()=>{SelecteType(3);});
        UnityHelper.GetLabel(mBtnType3, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_traningStar");
        float factor = float.Parse(XmlModel.GetLanguage("generals_baoshixiaohaoxishu"));
        // Type 3 cost is floored to an integer: level 7 times factor 1.5 is 10.5 and is shown as
        // 10.
        UnityHelper.GetLabel(mBtnType3, "num").text =  Mathf.FloorToInt( mCityModel.campLevel * factor).ToString();

        mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform,"HeroBodyItemRender");
		mHero = UnityHelper.Get<UIGeneralsHeadRenderer>(transform,"hero");
		// Both renderers get the hero passed to Show, which may be null; the progress bar below is
		// set only for a non-null hero.
		mHeroBody.Data = mHero.Data = mSelectHero;

		mLblProgress = UnityHelper.GetLabel(transform,"ProgressBar/numberLbl");
		mProgress = UnityHelper.Get<UIProgressBar>(transform,"ProgressBar/progressBar");
		if(mSelectHero != null)
		{
			// Fill is current exp over AllExp for the hero's level and star; 300 of 1200 sets the
			// bar to 0.25 and the label to 300/1200.
			mProgress.value = (float)mSelectHero.hero.exp/(float)mModel.AllExp(mSelectHero.hero.level,mSelectHero.hero.star);
			mLblProgress.text = (float)mSelectHero.hero.exp + "/" + (float)mModel.AllExp(mSelectHero.hero.level, mSelectHero.hero.star);
		}

		selectType = 0;
		base.Start ();
	}




    public static void Show(GeneralsTrainingData traningValue, GeneralsItemValue hero, EventHandler handler, Transform parnet)
	{
        GameObject mObj = Instantiate(AssetManager.LoadAtModule("GeneralsTraningTypePopup", "Generals")) as GameObject;
		GeneralsTraningTypePopup mPopup = mObj.GetComponent<GeneralsTraningTypePopup>();
		mPopup.mSelectHero = hero;
		mPopup.eventHandler = handler;
        mPopup.mTraningValue = traningValue;
		PopupManager.AddPopup(mObj,true,false, parnet);
        mPopup.InvalidNow();
	

	}

	private void Close()
	{
		if(selectType != 0 && eventHandler != null)
		{
			eventHandler(selectType);
		}
		selectType = 0;
		PopupManager.RemovePopup(gameObject);
	}

	private void SelecteType(int type)
	{
		selectType = type;
        if(selectType < 3)
        {
            Close();
        }
        else
        {
            // Type 3 closes only when the user's gold is at least twice the camp level, e.g. camp
            // level 10 needs 20 gold; otherwise selectType stays 3 while the alert is open.
            if(GlobalModel.GetUser().gold >= mCityModel.campLevel * 2)
            {
                Close();
            }
            else
            {
                Alert mAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, mAlertCallHandler);
                mAlert.LabelYes =  XmlModel.GetLanguage("under_pay");
            }
        }
		 
    	
	}

    /// <summary>
    /// Answer 1 opens the pay module and leaves selectType at 3, so a later close still reports
    /// type 3; any other answer clears it.
    /// </summary>
    private void  mAlertCallHandler(int detail)
    {
        if (detail == 1)
        {
            ModuleManager.Show("Pay");
        }

        else
        {
            selectType = 0;
        }
    }

}
