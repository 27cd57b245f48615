/*
 * Shows one family assist request: the requester's avatar and name, a type label, a help-tip line
 * naming the target and its level, and a progress bar of curnum over maxnum. Start caches the
 * widgets, localises the help button and wires it to OnClickHelp, which hands the row's
 * FamilyAssistValue to the list's handler. CommitData picks the config table for the tip from
 * typeid and, for type 3, from stype.
 */
using System;
using UnityEngine;

public class UIFamilyAssistItemRenderer : UIItemRenderer
{
    private UISprite mHeroHead;

    private UILabel mLblProgress;

    private UILabel mLblType;

    private UILabel mLblPlayerName;

    private UILabel mLblPlayerHelpTips;

    private UIProgressBar mProgressBar;

    private UIButton mBtnHelp;

    protected override void Start()
    {
        mHeroHead = UnityHelper.GetSprite(transform, "PlayerHead/Head");
        mLblProgress = UnityHelper.GetLabel(transform, "ProgressBar/Label");
        mLblType = UnityHelper.GetLabel(transform, "ProgressBar/Type");
        mLblPlayerName = UnityHelper.GetLabel(transform, "PlayerName");
        mLblPlayerHelpTips = UnityHelper.GetLabel(transform, "PlayerHelpTips");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mBtnHelp = UnityHelper.GetButton(transform, "Help");
        EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);
        UnityHelper.GetLabel(transform, "Help/Label").text = XmlModel.GetLanguage("family_bangzhu");
        base.Start();
    }

    private void OnClickHelp()
    {
        // The handler is checked first, so a click does nothing when no handler is assigned.
        if (eventHandler != null)
        {
            eventHandler.Invoke("OnClickHelpOther", mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var familyAssistValue = mData as FamilyAssistValue;
            // The help button is visible only when isu is 0.
            mBtnHelp.gameObject.SetActive(familyAssistValue.isu == 0);
            mHeroHead.spriteName = "h" + familyAssistValue.avatatid;
            // The type label key is built from typeid, so typeid 2 reads "family_assist_type_2".
            // The tip prefix key below follows the same pattern.
            mLblType.text = XmlModel.GetLanguage("family_assist_type_" + familyAssistValue.typeid);
            // Type 1 looks up the build table by tid. Types 2 and 3 use a "tid_lv" key, so tid 100
            // at lv 3 gives "100_3". When the lookup returns null or typeid matches no branch, the
            // tip keeps whatever text it had before.
            if (familyAssistValue.typeid == 1)
            {
                var xmlBuild = XmlModel.Get<XmlBuild>(familyAssistValue.tid);
                if (xmlBuild != null)
                {
                    mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                        "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                    ) + "[FFFF00] Lv." + familyAssistValue.lv + " " + xmlBuild.name;
                }
            }
            else if (familyAssistValue.typeid == 2)
            {
                var key = familyAssistValue.tid + "_" + familyAssistValue.lv;
                // This one tid is read from the center table, and every other tid from the
                // production-center table.
                if (familyAssistValue.tid == 19000201)
                {
                    var xmlCenter = XmlModel.Get<XmlCenter>(key);
                    if (xmlCenter != null)
                    {
                        mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                            "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                        ) + "[FFFF00] Lv." + familyAssistValue.lv + " " + xmlCenter.name;
                    }
                }
                else
                {
                    var xmlProductionCenter = XmlModel.Get<XmlProductionCenter>(key);
                    if (xmlProductionCenter != null)
                    {
                        mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                            "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                        ) + "[FFFF00] Lv." + familyAssistValue.lv + " " + xmlProductionCenter.name;
                    }
                }
            }
            else if (familyAssistValue.typeid == 3)
            {
                var key = familyAssistValue.tid + "_" + familyAssistValue.lv;
                // stype 1 to 4 select the construction, technology, formation and world-soldier
                // tables. Any other stype leaves the tip unchanged.
                if (familyAssistValue.stype == 1)
                {
                    var xmlConstruction = XmlModel.Get<XmlConstruction>(key);
                    if (xmlConstruction != null)
                    {
                        mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                            "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                        ) + "[FFFF00] Lv." + familyAssistValue.lv + " " + xmlConstruction.name;
                    }
                }
                else if (familyAssistValue.stype == 2)
                {
                    var xmlTechnology = XmlModel.Get<XmlTechnology>(key);
                    if (xmlTechnology != null)
                    {
                        mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                            "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                        ) + "[FFFF00] Lv." + familyAssistValue.lv + " " + xmlTechnology.name;
                    }
                }
                else if (familyAssistValue.stype == 3)
                {
                    var xmlUpdateFormation = XmlModel.Get<XmlUpdateFormation>(key);
                    if (xmlUpdateFormation != null)
                    {
                        mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                            "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                        ) + "[FFFF00] Lv." + familyAssistValue.lv + " " + xmlUpdateFormation.name;
                    }
                }
                else if (familyAssistValue.stype == 4)
                {
                    var xmlWorldSoldier = XmlModel.Get<XmlWorldSoldier>(key);
                    if (xmlWorldSoldier != null)
                    {
                        // For this technology_id the tip leaves out the level and shows only the
                        // prefix and the name.
                        if (xmlWorldSoldier.technology_id == 19000035)
                        {
                            mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                                "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                            ) + " " + xmlWorldSoldier.name;
                        }
                        else
                        {
                            mLblPlayerHelpTips.text = XmlModel.GetLanguage(
                                "family_assist_bangzhutishi_type_" + familyAssistValue.typeid
                            ) + "[FFFF00] Lv." + familyAssistValue.lv + " " + xmlWorldSoldier.name;
                        }
                    }
                }
            }

            // Float division gives the fill ratio, so 3 of 5 gives 0.6. A maxnum of 0 yields
            // Infinity or NaN rather than an exception.
            mProgressBar.value = (float) familyAssistValue.curnum / familyAssistValue.maxnum;
            mLblProgress.text = familyAssistValue.curnum + "/" + familyAssistValue.maxnum;
            mLblPlayerName.text = familyAssistValue.nickname;
        }
    }
}
