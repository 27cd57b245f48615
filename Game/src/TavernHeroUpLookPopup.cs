/*
 * Shows a popup that compares a hero's current attributes with their values one star higher. Show
 * instantiates the prefab from the Tavern module, registers it with PopupManager, assigns mData
 * and calls InvalidNow. Start looks up the labels and fills the nine detailed rows by running
 * GetAllDataTypeNum twice, once on the real hero and once on a raised clone. CommitData fills the
 * three main rows from SLGMath.Total plus culture bonuses. The detailed rows are built only in
 * Start, while the main rows are rebuilt on each CommitData, and a click anywhere on the popup
 * closes it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Preview of a hero's nine detailed attributes and three main attributes, with the gain from the
/// next star shown in green.
/// </summary>
public class TavernHeroUpLookPopup : Popup
{
    private GlobalModel mGlobalModel;
    private GeneralsModel mModel;
    /// <summary>
    /// Hero under preview, assigned only by Show; CommitData does nothing while it is null.
    /// </summary>
    private GeneralsItemValue mData;
    private UILabel mLblCommand;
    private UILabel mLblStrength;
    private UILabel mLblIntelligence;

    /// <summary>
    /// Caption labels; mLblShowN sits beside mLblShowNumN, and row N shows entry N-1 of the
    /// GetAllDataTypeNum list.
    /// </summary>
    private UILabel mLblShow1;
    private UILabel mLblShow2;
    private UILabel mLblShow3;
    private UILabel mLblShow4;
    private UILabel mLblShow5;
    private UILabel mLblShow6;
    private UILabel mLblShow7;
    private UILabel mLblShow8;
    private UILabel mLblShow9;

    private UILabel mLblShowNum1;
    private UILabel mLblShowNum2;
    private UILabel mLblShowNum3;
    private UILabel mLblShowNum4;
    private UILabel mLblShowNum5;
    private UILabel mLblShowNum6;
    private UILabel mLblShowNum7;
    private UILabel mLblShowNum8;
    private UILabel mLblShowNum9;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<GeneralsModel>();

        // These three labels get no fixed caption in Start; CommitData writes the language prefix,
        // the value and the gain into each one.
        mLblCommand = UnityHelper.GetLabel(transform, "heroInfo/CommanderLbl");
        mLblStrength = UnityHelper.GetLabel(transform, "heroInfo/StrengthLbl");
        mLblIntelligence = UnityHelper.GetLabel(transform, "heroInfo/IntelligenceLbl");
        // CreateShowNum reads mData here in Start, so Show must set mData before Start runs; Show
        // sets it right after instantiating, in the same frame.
        CreateShowName();
        CreateShowNum();
        // The handler sits on the popup root, so a click anywhere on the popup reaches OnClose.
        UIEventListener.Get(gameObject).onClick = (go) => { OnClose(); };
        base.Start();
    }

    /// <summary>
    /// The nine captions are set in the order physical attack, physical defense, spell attack,
    /// spell defense, soldiers max, hit, dodge, crit and counter attack, so they only line up with
    /// the values if GetAllDataTypeNum uses the same order.
    /// </summary>
    void CreateShowName()
    {
        mLblShow1 = UnityHelper.GetLabel(transform, "allShow/Label1");
        mLblShow1.text = XmlModel.GetLanguage("generalsHeroPopu_physicalAttack");
        mLblShow2 = UnityHelper.GetLabel(transform, "allShow/Label2");
        mLblShow2.text = XmlModel.GetLanguage("generalsHeroPopu_physicalDefense");
        mLblShow3 = UnityHelper.GetLabel(transform, "allShow/Label3");
        mLblShow3.text = XmlModel.GetLanguage("generalsHeroPopu_spellAttack");
        mLblShow4 = UnityHelper.GetLabel(transform, "allShow/Label4");
        mLblShow4.text = XmlModel.GetLanguage("generalsHeroPopu_spellDefense");
        mLblShow5 = UnityHelper.GetLabel(transform, "allShow/Label5");
        mLblShow5.text = XmlModel.GetLanguage("generalsHeroPopu_soldiersMax");
        mLblShow6 = UnityHelper.GetLabel(transform, "allShow/Label6");
        mLblShow6.text = XmlModel.GetLanguage("generalsHeroPopu_hit");
        mLblShow7 = UnityHelper.GetLabel(transform, "allShow/Label7");
        mLblShow7.text = XmlModel.GetLanguage("generalsHeroPopu_dodge");
        mLblShow8 = UnityHelper.GetLabel(transform, "allShow/Label8");
        mLblShow8.text = XmlModel.GetLanguage("generalsHeroPopu_crit");
        mLblShow9 = UnityHelper.GetLabel(transform, "allShow/Label9");
        mLblShow9.text = XmlModel.GetLanguage("generalsHeroPopu_counterAttack");
    }

    void CreateShowNum()
    {
        // Works on a clone with star + 1 so the real hero data is not changed by the preview.
        HeroValue cHero = mData.hero.Clone();
        cHero.star += 1;

        // ChangeNum holds the current values and ChangeNum1 the values with star raised by one;
        // each row shows the first followed by the gap between the two.
        List<float> ChangeNum = mGlobalModel.GetAllDataTypeNum(mData.hero);
        List<float> ChangeNum1 = mGlobalModel.GetAllDataTypeNum(cHero);
        mLblShowNum1 = UnityHelper.GetLabel(transform, "allShowNum/Label1");
        // Each gain is the difference of floored values, e.g. 120.7 now and 131.2 next shows "120
        // +11", not the floor of 10.5. Both lists need at least nine entries.
        mLblShowNum1.text = Mathf.FloorToInt(ChangeNum[0]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[0]) - Mathf.FloorToInt(ChangeNum[0])).ToString() + "[-]";
        // The [00ff00] and [-] tags are NGUI color markup that opens and closes the green color
        // around the gain, so each label reads like "120 +11" with the "+11" in green.
        mLblShowNum2 = UnityHelper.GetLabel(transform, "allShowNum/Label2");
        mLblShowNum2.text = Mathf.FloorToInt(ChangeNum[1]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[1]) - Mathf.FloorToInt(ChangeNum[1])).ToString() + "[-]";
        mLblShowNum3 = UnityHelper.GetLabel(transform, "allShowNum/Label3");
        mLblShowNum3.text = Mathf.FloorToInt(ChangeNum[2]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[2]) - Mathf.FloorToInt(ChangeNum[2])).ToString() + "[-]";
        mLblShowNum4 = UnityHelper.GetLabel(transform, "allShowNum/Label4");
        mLblShowNum4.text = Mathf.FloorToInt(ChangeNum[3]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[3]) - Mathf.FloorToInt(ChangeNum[3])).ToString() + "[-]";
        mLblShowNum5 = UnityHelper.GetLabel(transform, "allShowNum/Label5");
        mLblShowNum5.text = Mathf.FloorToInt(ChangeNum[4]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[4]) - Mathf.FloorToInt(ChangeNum[4])).ToString() + "[-]";
        mLblShowNum6 = UnityHelper.GetLabel(transform, "allShowNum/Label6");
        mLblShowNum6.text = Mathf.FloorToInt(ChangeNum[5]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[5]) - Mathf.FloorToInt(ChangeNum[5])).ToString() + "[-]";
        mLblShowNum7 = UnityHelper.GetLabel(transform, "allShowNum/Label7");
        mLblShowNum7.text = Mathf.FloorToInt(ChangeNum[6]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[6]) - Mathf.FloorToInt(ChangeNum[6])).ToString() + "[-]";
        mLblShowNum8 = UnityHelper.GetLabel(transform, "allShowNum/Label8");
        mLblShowNum8.text = Mathf.FloorToInt(ChangeNum[7]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[7]) - Mathf.FloorToInt(ChangeNum[7])).ToString() + "[-]";
        mLblShowNum9 = UnityHelper.GetLabel(transform, "allShowNum/Label9");
        mLblShowNum9.text = Mathf.FloorToInt(ChangeNum[8]).ToString() + " [00ff00] +" + (Mathf.FloorToInt(ChangeNum1[8]) - Mathf.FloorToInt(ChangeNum[8])).ToString() + "[-]";
    }

    /// <summary>
    /// Only the three main rows are refreshed here, so a later Show on this instance updates the
    /// main rows while the nine detailed rows keep what Start wrote.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlHero heroXml = XmlModel.Get<XmlHero>(mData.hero.hero_id);

            // cultureNum needs at least three entries, in the order commander, strength,
            // intelligence, to match the three rows below.
            int[] cultureNum = mModel.GetCurHeroCultureData(mData);
            List<int> curData = new List<int>();
            // SLGMath.Total must return an int for these sums to go into a List<int>, so the gain
            // below is an exact difference and FloorToInt leaves it unchanged. For example, a
            // commander Total of 150 now and 158 at the next new_star, with a culture bonus of 12,
            // shows the camp_command text, then 162, then a green +8.
            curData.Add(SLGMath.Total(heroXml.commander, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)+cultureNum[0]);
            curData.Add(SLGMath.Total(heroXml.strength, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)+cultureNum[1]);
            curData.Add(SLGMath.Total(heroXml.intelligence, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)+cultureNum[2]);

            // The gain here uses new_star + 1, unlike the nine attributes above, which use star +
            // 1; culture bonuses are in the current value only, so they cancel out of the gain.
            mLblCommand.text = XmlModel.GetLanguage("camp_command") + curData[0] + " [00ff00]+" + Mathf.FloorToInt(SLGMath.Total(heroXml.commander, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star + 1) - SLGMath.Total(heroXml.commander, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)) + "[-]";
            mLblStrength.text = XmlModel.GetLanguage("camp_force") + curData[1] + " [00ff00]+" + Mathf.FloorToInt(SLGMath.Total(heroXml.strength, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star + 1) - SLGMath.Total(heroXml.strength, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)) + "[-]";
            mLblIntelligence.text = XmlModel.GetLanguage("camp_intence") + curData[2] + " [00ff00]+" + Mathf.FloorToInt(SLGMath.Total(heroXml.intelligence, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star + 1) - SLGMath.Total(heroXml.intelligence, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)) + "[-]";
        }
    }

    /// <summary>
    /// show
    /// </summary>
    public static void Show(GeneralsItemValue data)
    {
        // No static instance is kept, so each call loads and instantiates a new prefab and adds a
        // separate popup, even while an earlier one is still open.
        GameObject go = AssetManager.LoadAtModule("TavernHeroUpLookPopup", "Tavern");
        GameObject content = GameObject.Instantiate(go) as GameObject;
        PopupManager.AddPopup(content, true, true, null);
        TavernHeroUpLookPopup popup= content.GetComponent<TavernHeroUpLookPopup>();
        // mData is assigned after AddPopup, and InvalidNow then requests the CommitData pass that
        // fills the main rows from it.
        popup.mData = data;
        popup.InvalidNow();
    }


}
