/*
 * Handles a click on a hyperlink inside a mail's label. If the open mail is of type 2 and holds a
 * battle key, it replays that battle, choosing a single or team report from the letter's
 * repeat_type. Any other mail opens the mail URL taken from the language table.
 */
using UnityEngine;

/// <summary>
/// 战报超链跳转
/// </summary>
public class ClickLookBattleController : Script 
{
    private MailModel mMailModel;
	
	// Use this for initialization
	protected override void Start () 
    {
		mMailModel = ModelManager.GetModel<MailModel>();
	}
	
	void OnClick()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
           
            if (!string.IsNullOrEmpty(url))
            {
                // A type 2 mail with an empty battleKey does nothing here and does not fall
                // through to opening the URL.
                if (mMailModel.curValue != null && mMailModel.curValue.emailValue.type == 2) 
                {
                   if (mMailModel.battleKey != string.Empty)
                    {
                        XmlLetter xmlLetter = XmlModel.Get<XmlLetter>(mMailModel.curValue.emailValue.tid);
                        // A repeat_type of 1 shows a single report; every other value shows a team
                        // report.
                        if (xmlLetter.repeat_type == 1)
                        {
                            BattleController.ShowReport(mMailModel.battleKey, true); 
                        }
                        else
                        {
                            BattleController.ShowTeamReport(mMailModel.battleKey);
                        }
                        
                    }
                }
                else
                {
                    UnityEngine.Application.OpenURL(XmlModel.GetLanguage("mail_url"));
                }
            }
        }
	}
}
