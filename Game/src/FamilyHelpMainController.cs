/*
 * Labels three help buttons and opens a popup per button: the first opens FamilyAssistPopup, and
 * the other two open FamilyMemberListPopup in modes 2 and 3.
 */
using UnityEngine;
/// <summary>
/// 联盟--联盟互助
/// </summary>
public class FamilyHelpMainController : Controller {
    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "Grid/Help1/Label").text = XmlModel.GetLanguage("family_memberlist_title_5");
        UnityHelper.GetLabel(transform, "Grid/Help2/Label").text = XmlModel.GetLanguage("family_memberlist_title_2");
        UnityHelper.GetLabel(transform, "Grid/Help3/Label").text = XmlModel.GetLanguage("family_memberlist_title_3");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Grid/Help1").onClick,OnClickSpeedHelp);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Grid/Help2").onClick, OnClickResourceHelp);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Grid/Help3").onClick, OnClickSoldierHelp);
        base.Start();
    }
    private void OnClickSpeedHelp()
    {
        AudioManager.PlayButtonSound();
        FamilyAssistPopup.Show();
    }
    private void OnClickResourceHelp()
    {
        AudioManager.PlayButtonSound();
        FamilyMemberListPopup.Show(2);
    }
    private void OnClickSoldierHelp()
    {
        AudioManager.PlayButtonSound();
        FamilyMemberListPopup.Show(3);
    }
    /// <summary>
    /// This tab has no data to commit.
    /// </summary>
    protected override void CommitData()
    {
    }
}
