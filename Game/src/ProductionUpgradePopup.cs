/*
 * Shows an upgrade preview for one item: current and next level, exp, power or prosperity, effect
 * text, base and strength-reduced time, and a list of resource costs. Show stores the data and
 * handler on the single instance and calls InvalidNow, and CommitData fills the view by reading
 * the config object behind that data according to its runtime type. Clicking a cost row goes
 * through eventHandler to a resource-use popup, and that popup's close event runs CommitData
 * again. The upgrade button passes the data back to the caller's handler and closes the popup, and
 * closing clears the static instance.
 */
using System;
using UnityEngine;

/// <summary>
/// Single shared upgrade popup; Show reuses mInstance and fills it from a ProductItemValue, whose
/// xmlNow type picks the branch in CommitData.
/// </summary>
public class ProductionUpgradePopup : Popup 
{
    /// <summary>
    /// Public and static; non-null from the first Show until OnClickClose sets it back to null.
    /// </summary>
    public static ProductionUpgradePopup mInstance;
    /// <summary>
    /// Set only by Show; CommitData does nothing while it is null.
    /// </summary>
    private ProductItemValue mData;
    private UILabel mLblTitle;
    private UILabel mLblLevel1;
    private UILabel mLblLevel2;
    private UILabel mLblLabel1;
    private UILabel mLblLabel2;
    /// <summary>
    /// Shows the base time plus the language offset, while mLblTrueTime shows the strength-reduced
    /// time; CommitData centers both under their title labels by width.
    /// </summary>
    private UILabel mLblTime;
    private UILabel mLblTrueTime;
    private UILabel mLblTimeTitle;
    private UILabel mLblTrueTimeTitle;
    /// <summary>
    /// Both exp labels hold the current level's exp in every branch of CommitData.
    /// </summary>
    private UILabel mLblExp1;
    private UILabel mLblExp2;
    /// <summary>
    /// Filled from power_num for production and center data and from prosperity_value for the other
    /// kinds.
    /// </summary>
    private UILabel mLblPower1;
    private UILabel mLblPower2;
    /// <summary>
    /// Both sprites show the player's avatar and are set on every refresh.
    /// </summary>
    private UISprite mSprExp1;
    private UISprite mSprExp2;
    /// <summary>
    /// Moved on each refresh so that they sit below the matching description label.
    /// </summary>
    private GameObject mGoIcon1;
    private GameObject mGoIcon2;

    /// <summary>
    /// Draws the cost rows from a copy of mListCost that CommitData makes at the end of each
    /// refresh.
    /// </summary>
    private UIListContent mListContent;
    /// <summary>
    /// Holds five rows created in Start, in the order type 2 then 27 to 30; later code changes only
    /// their cost values and never adds or removes rows.
    /// </summary>
    private ListCollection mListCost;

    /// <summary>
    /// Replaced on every Show; OnClickUpgrade sends it the "UPGRADE_TECHNOLOGY" event.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Passed to BigMapResourceUsePopup; CommitData sets 2 for production and center data, 3 for
    /// the other kinds.
    /// </summary>
    private int mUseType = 5;

	protected override void Start ()
	{
		//UI初始化   以及事件的监听
        mListContent = UnityHelper.Get<UIListContent>(transform,"UpgradeCost/ScrollView/ListContent");
        // Each cost row is drawn by this renderer, which is loaded from the ProductionCenter
        // module.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ProdutionCenterUpgradeCostItemRenderer","ProductionCenter");
        // List events go to the private eventHandler method further down, the same method that
        // handles the resource popup's events.
        mListContent.eventHandler = eventHandler;


        UIButton close = UnityHelper.GetButton(transform,"Background/Close");
        // The close button and the background click further down both use OnClickClose, so every
        // way of closing also clears mInstance.
        EventDelegate.Add(close.onClick,()=>{
            OnClickClose();
        });
        mLblTitle = UnityHelper.GetLabel(transform,"Background/Title");

        mLblLevel1 = UnityHelper.GetLabel(transform,"UpgradeDesc/Level1/Label");
        mLblLevel2 = UnityHelper.GetLabel(transform,"UpgradeDesc/Level2/Label");
        mLblLabel1 = UnityHelper.GetLabel(transform,"UpgradeDesc/Panel1/Desc1");
        mLblLabel2 = UnityHelper.GetLabel(transform,"UpgradeDesc/Panel2/Desc2");

        UIButton upgradeBtn = UnityHelper.GetButton(transform,"UpgradeBtn");
        EventDelegate.Add(upgradeBtn.onClick,OnClickUpgrade);
        mLblTime = UnityHelper.GetLabel(transform,"UpgradeTime/Label");
        mLblTrueTime = UnityHelper.GetLabel(transform,"UpgradeTrueTime/Label");
        mLblTimeTitle = UnityHelper.GetLabel(transform,"UpgradeTime/Title");
        // The title texts come from fixed language keys and are set once here, not on each
        // refresh.
        mLblTimeTitle.text = XmlModel.GetLanguage("metting_yuanshishijian");
        mLblTrueTimeTitle = UnityHelper.GetLabel(transform,"UpgradeTrueTime/Title");
        mLblTrueTimeTitle.text = XmlModel.GetLanguage("metting_shijishijian");
        UILabel costTitle = UnityHelper.GetLabel(transform,"UpgradeCost/Title");
        costTitle.text = XmlModel.GetLanguage("productionCenter_xiaohao");
        UILabel upgradeTitle = UnityHelper.GetLabel(upgradeBtn,"Label");
        upgradeTitle.text = XmlModel.GetLanguage("productionCenter_upgrade");





        // A click on the popup's own background closes it as well.
        UIEventListener.Get(this.gameObject).onClick=(go)=>{
            OnClickClose();
        };


        // CommitData moves these icon objects; the exp and power labels inside them move along as
        // their children.
        mGoIcon1 = UnityHelper.GetObject(transform,"UpgradeDesc/Panel1/Icon1");
        mGoIcon2 = UnityHelper.GetObject(transform,"UpgradeDesc/Panel2/Icon2");
        mLblExp1 = UnityHelper.GetLabel(transform,"UpgradeDesc/Panel1/Icon1/Exp1/Label");
        mLblExp2 = UnityHelper.GetLabel(transform,"UpgradeDesc/Panel2/Icon2/Exp2/Label");
        mLblPower1 = UnityHelper.GetLabel(transform,"UpgradeDesc/Panel1/Icon1/Power1/Label");
        mLblPower2 = UnityHelper.GetLabel(transform,"UpgradeDesc/Panel2/Icon2/Power2/Label");

        mSprExp1 = UnityHelper.GetSprite(transform,"UpgradeDesc/Panel1/Icon1/Exp1");
        mSprExp2 = UnityHelper.GetSprite(transform,"UpgradeDesc/Panel2/Icon2/Exp2");



	
        // Cost rows are built once with fixed types 2 and 27-30, all zero; CommitData only fills
        // costs whose type matches one of these rows, so other cost types in the data are dropped.
        mListCost = new ListCollection();
        // The gold row of type 2 always comes first, and the loop then adds types 27 to 30.
        UpgradeCostItemValue cash = new UpgradeCostItemValue();
        cash.type = 2;
        cash.cost = 0;
        mListCost.Add(cash);
        int type = 0;
        int cost = 0;
        // i from 0 to 3 gives types 27, 28, 29 and 30, each with a starting cost of 0.
        for(int i = 0; i<4; i++)
        {
            type = 27+i;
            cost = 0;


            UpgradeCostItemValue upgradeCost = new UpgradeCostItemValue();
            upgradeCost.type = type;
            upgradeCost.cost = cost;
            mListCost.Add(upgradeCost);

        }
		// Base start is called last, after the labels and cost rows exist, because the later
		// refresh code uses them.
		base.Start();
	}
    /// <summary>
    /// Resets the row costs in place but does not notify the list; the list gets the new values
    /// only when CommitData assigns a new DataProvider.
    /// </summary>
    private void ClearCost()
    {
        // Runs before each refresh so a resource absent from the new cost string shows 0 rather
        // than the previous value.
        foreach(UpgradeCostItemValue item in mListCost)
        {
            item.cost = 0;
        }
    }

    /// <summary>
    /// Takes one of six branches by the runtime type of xmlNow; if none matches, the labels keep
    /// their old text and mUseType keeps its old value, while the layout and cost list are still
    /// refreshed with every cost at zero.
    /// </summary>
    protected override void  CommitData ()
	{
        // With no data set yet, the whole refresh is skipped and the view is left as it was.
        if(mData != null)
        {
            //清空
            ClearCost();
            // Both exp icons show the player's avatar sprite, named "h" plus avatarID.
            mSprExp1.spriteName = mSprExp2.spriteName = "h"+GlobalModel.GetUser().avatarID;
            // Each branch casts xmlNext with as, so it works only when the next-level config has
            // the same type as xmlNow.
            if(mData.xmlNow != null && mData.xmlNow is XmlProductionCenter)
            {

                XmlProductionCenter xmlNowData = mData.xmlNow as XmlProductionCenter;
                XmlProductionCenter xmlNextData = mData.xmlNext as XmlProductionCenter;

                // Both exp labels show the current level's exp, as in the other branches.
                mLblExp1.text = xmlNowData.exp.ToString("N0");
                mLblExp2.text = xmlNowData.exp.ToString("N0");

                // The power labels compare the current level with the next level, unlike the exp
                // labels, which both show the current level.
                mLblPower1.text = xmlNowData.power_num.ToString("N0");
                mLblPower2.text = xmlNextData.power_num.ToString("N0");

                mLblTitle.text = xmlNowData.name;
                // The next-level label uses level+1 and does not read xmlNext.level.
                mLblLevel1.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level);
                mLblLevel2.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level+1);
                // Production data fills the template with the stored addition and not with a value
                // from the config.
                mLblLabel1.text = string.Format(XmlModel.GetLanguage("productionCenter_effect_type_"+xmlNowData.effect_type),mData.addition);
                // These are NGUI color tags: the next-level value is wrapped in green, and [-]
                // brings back the label's own color.
                string color1 = "[00FF00]";
                string color2 = "[-]";
                // Scales the current addition by the ratio of next to current per-hour value, each
                // taken from field 1 of value and turned into whole seconds per hour. Example:
                // addition 100, values 2 and 3 give 100/7200*10800 = 150. Integer division
                // truncates, so an addition smaller than the current seconds shows 0.
                mLblLabel2.text = string.Format(XmlModel.GetLanguage("productionCenter_effect_type_"+xmlNowData.effect_type),
                                                    color1+mData.addition/Mathf.FloorToInt(float.Parse(xmlNowData.value.Split('_')[1])*3600)*Mathf.FloorToInt(float.Parse(xmlNextData.value.Split('_')[1])*3600)+color2);
                // Extra seconds read from a language entry are added to every shown duration; the
                // day or hour format is chosen before this offset is added.
                int cdOffset = int.Parse(XmlModel.GetLanguage("city_add_cd"));
                // For example, with time_required 86000 and an offset of 600 the hour format is
                // used, even though the shown total of 86600 is past one day.
                if(xmlNowData.time_required >= 86400)
                {
                    // The language entry "city_add_cd" has to be an integer string, or int.Parse
                    // throws before any time text is set.
                    mLblTime.text = TimeHelper.GetStringAllDay(xmlNowData.time_required+cdOffset);
                }else{
                    mLblTime.text = TimeHelper.GetStringAllHour(xmlNowData.time_required+cdOffset);
                }
               
                // Real time divides the base time by 1 + stength/1000 and rounds up. Example: 3600
                // s with stength 200 gives ceil(3600/1.2) = 3000 s.
                if(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f)) >= 86400)
                {
                    // The day-or-hour test uses the reduced time without the offset, and the
                    // offset is added only to the value that is shown.
                    mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }else{
                    mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }
                // Cost is "type_amount" pairs separated by '|'; each pair overwrites the matching
                // row.
                string[] needItems = xmlNowData.cost.Split('|');
                // Each pair must have integer type and amount parts; a type with no matching row
                // is passed over because the inner loop finds no match.
                foreach(string strItem in needItems)
                {
                    
                    string[] item = strItem.Split('_');
                    foreach(UpgradeCostItemValue value in mListCost)
                    {
                        // The type strings are parsed again on each comparison; break stops at the
                        // first match, so each pair updates at most one row.
                        if(value.type == int.Parse(item[0]))
                        {
                            value.cost = int.Parse(item[1]);
                            // Only a row that changed is reported to the collection, while rows
                            // left at zero by ClearCost are not reported.
                            mListCost.UpdateItem(value);
                            break;
                        }
                    }
                    
                    
                }
                
                // This use type is stored for the resource popup that a later cost-row click
                // opens.
                mUseType = 2;
            }else if(mData.xmlNow != null && mData.xmlNow is XmlCenter)
            {
                // The center branch fills its labels in the same order as the production branch,
                // except that its effect text comes from a value array.
                XmlCenter xmlNowData = mData.xmlNow as XmlCenter;
                XmlCenter xmlNextData = mData.xmlNext as XmlCenter;

                mLblExp1.text = xmlNowData.exp.ToString("N0");
                mLblExp2.text = xmlNowData.exp.ToString("N0");

                mLblPower1.text = xmlNowData.power_num.ToString("N0");
                mLblPower2.text = xmlNextData.power_num.ToString("N0");

                mLblTitle.text = xmlNowData.name;
                mLblLevel1.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level);
                mLblLevel2.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level+1);
                // The same language offset and day threshold apply here as in the production
                // branch.
                int cdOffset = int.Parse(XmlModel.GetLanguage("city_add_cd"));
                if(xmlNowData.time_required >= 86400)
                {
                    mLblTime.text = TimeHelper.GetStringAllDay(xmlNowData.time_required+cdOffset);
                }else{
                    mLblTime.text = TimeHelper.GetStringAllHour(xmlNowData.time_required+cdOffset);
                }

                // The strength from mData reduces the time in the same way for every kind of data.
                if(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f)) >= 86400)
                {
                    mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }else{
                    mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }
                string color1 = "[00FF00]";
                string color2 = "[-]";
                // Center effects read two "key_value" entries, passing value[1] as argument 0 and
                // value[0] as argument 1 to the same language template.
                mLblLabel1.text = string.Format(XmlModel.GetLanguage("productionCenter_effect_type_"+0),
                                                    xmlNowData.value[1].Split('_')[1],xmlNowData.value[0].Split('_')[1]);
                // Every center level uses effect template 0, and only the next level's two numbers
                // are shown in green.
                mLblLabel2.text = string.Format(XmlModel.GetLanguage("productionCenter_effect_type_"+0),
                                                    color1+xmlNextData.value[1].Split('_')[1]+color2,color1+xmlNextData.value[0].Split('_')[1]+color2);

                // Costs are applied to the shared rows in the same way as in the production
                // branch.
                string[] needItems = xmlNowData.cost.Split('|');
                foreach(string strItem in needItems)
                {
                    
                    string[] item = strItem.Split('_');
                    foreach(UpgradeCostItemValue value in mListCost)
                    {
                        if(value.type == int.Parse(item[0]))
                        {
                            value.cost = int.Parse(item[1]);
                            mListCost.UpdateItem(value);
                            break;
                        }
                    }
                    
                    
                }
                // Centers use the same use type as production data.
                mUseType = 2;
            }else if(mData.xmlNow != null && mData.xmlNow is XmlConstruction)
            {
                // For construction data the power labels show prosperity_value and the effect key
                // starts with meetingBusiness.
                XmlConstruction xmlNowData = mData.xmlNow as XmlConstruction;
                XmlConstruction xmlNextData = mData.xmlNext as XmlConstruction;
                mLblExp1.text = xmlNowData.exp.ToString("N0");
                mLblExp2.text = xmlNowData.exp.ToString("N0");

                // For example, prosperity values of 1200 and 1500 are shown as 1,200 and 1,500
                // under the N0 format.
                mLblPower1.text = xmlNowData.prosperity_value.ToString("N0");
                mLblPower2.text = xmlNextData.prosperity_value.ToString("N0");

                mLblTitle.text = xmlNowData.name;
                mLblLevel1.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level);
                mLblLevel2.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level+1);
                // Value is stored in tenths of a percent and shown as its absolute size: -150
                // shows as 15%.
                mLblLabel1.text = string.Format(XmlModel.GetLanguage("meetingBusiness_effect_type_"+xmlNowData.effect_type),Mathf.Abs(xmlNowData.value)/10f+"%");
                string color1 = "[00FF00]";
                string color2 = "[-]";
                // The next-level value is also made absolute and scaled by a tenth before it is
                // wrapped in green.
                mLblLabel2.text = string.Format(XmlModel.GetLanguage("meetingBusiness_effect_type_"+xmlNowData.effect_type),
                                                color1+Mathf.Abs(xmlNextData.value)/10f+"%"+color2);
                int cdOffset = int.Parse(XmlModel.GetLanguage("city_add_cd"));
                if(xmlNowData.time_required >= 86400)
                {
                    mLblTime.text = TimeHelper.GetStringAllDay(xmlNowData.time_required+cdOffset);
                }else{
                    mLblTime.text = TimeHelper.GetStringAllHour(xmlNowData.time_required+cdOffset);
                }
                    
                if(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f)) >= 86400)
                {
                    mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }else{
                    mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }
                string[] needItems = xmlNowData.cost.Split('|');
                foreach(string strItem in needItems)
                {
                    
                    string[] item = strItem.Split('_');
                    foreach(UpgradeCostItemValue value in mListCost)
                    {
                        if(value.type == int.Parse(item[0]))
                        {
                            value.cost = int.Parse(item[1]);
                            mListCost.UpdateItem(value);
                            break;
                        }
                    }
                    
                    
                }
                // Construction, formation, technology and world-soldier data all pass use type 3.
                mUseType = 3;

            }else if(mData.xmlNow != null && mData.xmlNow is XmlUpdateFormation)
            {
                // The formation branch scales by a tenth like construction but does not take the
                // absolute value, so -150 is shown as -15%.
                XmlUpdateFormation xmlNowData = mData.xmlNow as XmlUpdateFormation;
                XmlUpdateFormation xmlNextData = mData.xmlNext as XmlUpdateFormation;
                mLblExp1.text = xmlNowData.exp.ToString("N0");
                mLblExp2.text = xmlNowData.exp.ToString("N0");

                mLblPower1.text = xmlNowData.prosperity_value.ToString("N0");
                mLblPower2.text = xmlNextData.prosperity_value.ToString("N0");

                mLblTitle.text = xmlNowData.name;
                mLblLevel1.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level);
                mLblLevel2.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level+1);
                // The effect template key is built from the meetingFormation prefix and the effect
                // type of the current level.
                mLblLabel1.text = string.Format(XmlModel.GetLanguage("meetingFormation_effect_type_"+xmlNowData.effect_type),xmlNowData.value/10f+"%");
                string color1 = "[00FF00]";
                string color2 = "[-]";
                mLblLabel2.text = string.Format(XmlModel.GetLanguage("meetingFormation_effect_type_"+xmlNowData.effect_type),
                                                color1+xmlNextData.value/10f+"%"+color2);
                int cdOffset = int.Parse(XmlModel.GetLanguage("city_add_cd"));
                if(xmlNowData.time_required >= 86400)
                {
                    mLblTime.text = TimeHelper.GetStringAllDay(xmlNowData.time_required+cdOffset);
                }else{
                    mLblTime.text = TimeHelper.GetStringAllHour(xmlNowData.time_required+cdOffset);
                }
                    
                if(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f)) >= 86400)
                {
                    mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }else{
                    mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }
                string[] needItems = xmlNowData.cost.Split('|');
                foreach(string strItem in needItems)
                {
                    
                    string[] item = strItem.Split('_');
                    foreach(UpgradeCostItemValue value in mListCost)
                    {
                        if(value.type == int.Parse(item[0]))
                        {
                            value.cost = int.Parse(item[1]);
                            mListCost.UpdateItem(value);
                            break;
                        }
                    }
                    
                    
                }
                mUseType = 3;
            }else if(mData.xmlNow != null && mData.xmlNow is XmlTechnology)
            {
                // The technology branch is built the same way as the formation branch but uses the
                // meetingTeconology template key exactly as spelled.
                XmlTechnology xmlNowData = mData.xmlNow as XmlTechnology;
                XmlTechnology xmlNextData = mData.xmlNext as XmlTechnology;
                mLblExp1.text = xmlNowData.exp.ToString("N0");
                mLblExp2.text = xmlNowData.exp.ToString("N0");

                mLblPower1.text = xmlNowData.prosperity_value.ToString("N0");
                mLblPower2.text = xmlNextData.prosperity_value.ToString("N0");

                mLblTitle.text = xmlNowData.name;
                mLblLevel1.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level);
                mLblLevel2.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level+1);
                // For example, a value of 25 is shown as 2.5%, because of the division by 10f.
                mLblLabel1.text = string.Format(XmlModel.GetLanguage("meetingTeconology_effect_type_"+xmlNowData.effect_type),xmlNowData.value/10f+"%");
                string color1 = "[00FF00]";
                string color2 = "[-]";
                mLblLabel2.text = string.Format(XmlModel.GetLanguage("meetingTeconology_effect_type_"+xmlNowData.effect_type),
                                                color1+xmlNextData.value/10f+"%"+color2);
                int cdOffset = int.Parse(XmlModel.GetLanguage("city_add_cd"));
                if(xmlNowData.time_required >= 86400)
                {
                    mLblTime.text = TimeHelper.GetStringAllDay(xmlNowData.time_required+cdOffset);
                }else{
                    mLblTime.text = TimeHelper.GetStringAllHour(xmlNowData.time_required+cdOffset);
                }
                    
                if(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f)) >= 86400)
                {
                    mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }else{
                    mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }
                string[] needItems = xmlNowData.cost.Split('|');
                foreach(string strItem in needItems)
                {
                    
                    string[] item = strItem.Split('_');
                    foreach(UpgradeCostItemValue value in mListCost)
                    {
                        if(value.type == int.Parse(item[0]))
                        {
                            value.cost = int.Parse(item[1]);
                            mListCost.UpdateItem(value);
                            break;
                        }
                    }
                    
                    
                }
                mUseType = 3;

            }else if(mData.xmlNow != null && mData.xmlNow is XmlWorldSoldier)
            {
                // World-soldier data picks its effect text by technology id before it fills the
                // shared time and cost fields.
                XmlWorldSoldier xmlNowData = mData.xmlNow as XmlWorldSoldier;
                XmlWorldSoldier xmlNextData = mData.xmlNext as XmlWorldSoldier;
                mLblExp1.text = xmlNowData.exp.ToString("N0");
                mLblExp2.text = xmlNowData.exp.ToString("N0");

                mLblPower1.text = xmlNowData.prosperity_value.ToString("N0");
                mLblPower2.text = xmlNextData.prosperity_value.ToString("N0");

                mLblTitle.text = xmlNowData.name;
                mLblLevel1.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level);
                mLblLevel2.text = string.Format(XmlModel.GetLanguage("com_lv"),xmlNowData.level+1);
                // These two technology ids are special cases: one shows names as its effect, the
                // other shows the raw value with no percent.
                if(xmlNowData.technology_id == 19000035)
                {
                    // The level names stand in for the effect text here, and the next name is not
                    // colored.
                    mLblLabel1.text = xmlNowData.name;
                    mLblLabel2.text = xmlNextData.name;
                }else if(xmlNowData.technology_id == 19000034)
                {
                    // This id shows value unscaled and without a percent sign, so 50 is shown as
                    // 50.
                    mLblLabel1.text = string.Format(XmlModel.GetLanguage("meetingWorldSolider_effect_type_"+xmlNowData.effect_type),xmlNowData.value);
                    string color1 = "[00FF00]";
                    string color2 = "[-]";
                    mLblLabel2.text = string.Format(XmlModel.GetLanguage("meetingWorldSolider_effect_type_"+xmlNowData.effect_type),
                                                    color1+xmlNextData.value+color2);
                }else{
                    // All other world-soldier ids use the tenth-percent form, so 125 is shown as
                    // 12.5%.
                    mLblLabel1.text = string.Format(XmlModel.GetLanguage("meetingWorldSolider_effect_type_"+xmlNowData.effect_type),xmlNowData.value/10f+"%");
                    string color1 = "[00FF00]";
                    string color2 = "[-]";
                    mLblLabel2.text = string.Format(XmlModel.GetLanguage("meetingWorldSolider_effect_type_"+xmlNowData.effect_type),
                                                    color1+xmlNextData.value/10f+"%"+color2);
                }
                int cdOffset = int.Parse(XmlModel.GetLanguage("city_add_cd"));
                if(xmlNowData.time_required >= 86400)
                {
                    mLblTime.text = TimeHelper.GetStringAllDay(xmlNowData.time_required+cdOffset);
                }else{
                    mLblTime.text = TimeHelper.GetStringAllHour(xmlNowData.time_required+cdOffset);
                }
                    
                if(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f)) >= 86400)
                {
                    mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }else{
                    mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.CeilToInt((float)xmlNowData.time_required/(1+mData.stength/1000f))+cdOffset);
                }
                string[] needItems = xmlNowData.cost.Split('|');
                foreach(string strItem in needItems)
                {
                    
                    string[] item = strItem.Split('_');
                    foreach(UpgradeCostItemValue value in mListCost)
                    {
                        if(value.type == int.Parse(item[0]))
                        {
                            value.cost = int.Parse(item[1]);
                            mListCost.UpdateItem(value);
                            break;
                        }
                    }
                    
                    
                }
                // This use type applies to every world-soldier id, the special ids included.
                mUseType = 3;

            }

            // Centers each time label under its title, shifted left by 4.
            mLblTime.transform.localPosition = new Vector3((mLblTimeTitle.width-mLblTime.width)/2-4,0,0);
            // NGUI widget widths are ints, so for example a title of 120 and a label of 80 give x
            // = 16; an odd difference is cut down by the integer division.
            mLblTrueTime.transform.localPosition = new Vector3((mLblTrueTimeTitle.width-mLblTrueTime.width)/2-4,0,0);
            // Drops each icon 14.5 below its description label so a multi-line effect text does
            // not overlap it.
            mGoIcon1.transform.localPosition = new Vector3(-1.5f,mLblLabel1.transform.localPosition.y - mLblLabel1.height - 14.5f);
            // For example, a label at y 0 with height 40 puts the icon at y -54.5; x stays fixed
            // at -1.5 for both icons.
            mGoIcon2.transform.localPosition = new Vector3(-1.5f,mLblLabel2.transform.localPosition.y - mLblLabel2.height - 14.5f);
            // A fresh ListCollection is handed over on each refresh, likely so the list sees a new
            // provider and redraws.
            mListContent.DataProvider = new ListCollection(mListCost);
        }
            
	}

    /// <summary>
    /// Creates the popup once and reuses it; later calls only replace the data and handler and
    /// trigger a redraw.
    /// </summary>
    public static void Show(ProductItemValue value,TypeEventHandler hanler)
    {
        // Only the first call, or the first call after a close, loads the prefab, instantiates it,
        // registers it with PopupManager and keeps its component.
        if(mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("ProductionUpgradePopup","ProductionCenter");
            GameObject go = GameObject.Instantiate(asset) as GameObject;
            PopupManager.AddPopup(go);
            mInstance = go.GetComponent<ProductionUpgradePopup>();
        }
        // The data and handler are replaced even when the popup is already open, so a second Show
        // redraws the same window for the new item.
        mInstance.mData = value;
        mInstance.mHandler = hanler;
        // InvalidNow asks for a refresh instead of calling CommitData directly.
        mInstance.InvalidNow();
    }
    /// <summary>
    /// Costs of type 2 and 27-30 each open the resource-use popup for their resource; 19 is passed
    /// unchanged for every type.
    /// </summary>
    private void eventHandler(string type ,object data)
    {
        // The same method gets row clicks from the list and, because it is passed to
        // BigMapResourceUsePopup.Show, the events of that popup too.
        if(type == "ON_CLICK_BIG_MAP_RESOURCE")
        {
            // The data is cast straight to UpgradeCostItemValue, so this event must carry a cost
            // row.
            UpgradeCostItemValue value = (UpgradeCostItemValue)data;
            if(value.type == 27)
            {
                // The row's current cost is passed as the amount, and mUseType holds the value set
                // by the last refresh.
                BigMapResourceUsePopup.Show(OpenType.Grain,eventHandler,19,value.cost,mUseType);
            }else if(value.type == 28)
            {
                BigMapResourceUsePopup.Show(OpenType.Wood,eventHandler,19,value.cost,mUseType);
            }else if(value.type == 29)
            {
                BigMapResourceUsePopup.Show(OpenType.Iron,eventHandler,19,value.cost,mUseType);
            }else if(value.type == 30)
            {
                BigMapResourceUsePopup.Show(OpenType.Mithral,eventHandler,19,value.cost,mUseType);
            }else if(value.type == 2)
            {
                // A row of any other type does nothing, although all five rows that Start creates
                // match one of these cases.
                BigMapResourceUsePopup.Show(OpenType.Gold,eventHandler,19,value.cost,mUseType);
            }
        }else if(type == "OnCloseBigMapResourceUse")
        {
			// Re-running CommitData clears the costs and reads them again from mData, so the
			// labels and cost rows are current once the resource popup closes.
			CommitData();
        }
    }
    /// <summary>
    /// Hands the current data to the caller as "UPGRADE_TECHNOLOGY", then closes; the popup does
    /// not start the upgrade itself.
    /// </summary>
    private void OnClickUpgrade()
    {
        //抛出事件
        if(mHandler != null)
            mHandler("UPGRADE_TECHNOLOGY",mData);
        //播放音效
        AudioManager.PlaySound("build_up");
        //销毁自己
        OnClickClose();
    }
    /// <summary>
    /// This is the only way out: the close button, a background click and the upgrade button all
    /// end here.
    /// </summary>
    private void OnClickClose()
    {
        // The close sound plays here for every way of closing, including the upgrade path, which
        // has already played its own sound.
        AudioManager.PlayCloseSound();
        // Cleared so the next Show builds a new popup instead of reusing the removed one.
        mInstance = null;
        // mInstance is cleared before removal, so a Show that runs after this builds a new popup.
        PopupManager.RemovePopup(this.gameObject);
    }
    
}
