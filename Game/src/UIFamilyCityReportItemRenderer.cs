/*
 * Draws one row of a city battle report at a fixed height of 70 for the actual-size list.
 * CommitData first hides every section, and then WinSide picks the layout: 1 and 2 show both
 * fighters with the back and win marker placed on the winning side, 3 and 4 show both fighters
 * with the draw marker, and 5 and 6 show a closing line naming the winner. Clicking sends
 * clickItem only for WinSide 4 or less, so closing rows do nothing.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;
 
public class UIFamilyCityReportItemRenderer : UIActualSizeItemRenderer
{
	private GameObject goReport;
	private UILabel mLblAK;
	private UILabel mLblAKLevel;
	private UILabel mLblDF;
	private UILabel mLblDFLevel;
	private UISprite mSprWin;
	private UISprite mSprBack;
	private UISprite mSprHeadAk;
	private UISprite mSprHeadDf;

	private GameObject mGoEnd;
	private UILabel mLblEnd1;
	private UILabel mLblEnd2;

	private GameObject mGoDraw;
	
	protected override void Start()
	{
		mActualHeight = 70;
		goReport = UnityHelper.GetObject(transform,"Report");
		mLblAK = UnityHelper.GetLabel(transform,"Report/AK");
		mLblAKLevel = UnityHelper.GetLabel(transform,"Report/AKLevel");
		mLblDF = UnityHelper.GetLabel(transform,"Report/DF");
		mLblDFLevel = UnityHelper.GetLabel(transform,"Report/DFLevel");
		mSprWin = UnityHelper.GetSprite(transform,"Report/Win");
		mSprBack = UnityHelper.GetSprite(transform,"BackGround");
		mSprHeadAk = UnityHelper.GetSprite(transform,"Report/AKHead");
		mSprHeadDf = UnityHelper.GetSprite(transform,"Report/DFHead");
		
		mGoEnd = UnityHelper.GetObject(transform,"End");
		mLblEnd1 = UnityHelper.GetLabel(transform,"End/End1");
		mLblEnd2 = UnityHelper.GetLabel(transform,"End/End2");
		
		mGoDraw = UnityHelper.GetObject(transform,"Draw");
		
		UIEventListener.Get(gameObject).onClick = CheckBattle;
		base.Start();
	}

	private void CheckBattle(GameObject go)
	{
		if (mData != null)
		{
			BattleCityReportInfoBaseValue value = mData as BattleCityReportInfoBaseValue;
			if (value.WinSide > 4)
			{
				return;
			}
			eventHandler("clickItem", mData);
		}
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			// CommitData can run while mIsStart is false, so the lookups are forced here;
			// otherwise the fields below would still be null.
			if (!mIsStart)
			{
				Start();
			}

			// Every section is reset because rows are reused, and each case turns on only what it
			// needs. The win sprite starts visible, and only the draw cases hide it.
			goReport.SetActive(false);
			mGoEnd.SetActive(false);
			mSprBack.gameObject.SetActive(false);
			mGoDraw.SetActive(false);
			mSprWin.gameObject.SetActive(true);
			
			BattleCityReportInfoBaseValue value = mData as BattleCityReportInfoBaseValue;
			switch (value.WinSide)
			{
			case 1:
				goReport.SetActive (true);
				mSprBack.gameObject.SetActive(true);
				mLblAK.text = value.AkNickname;
				mLblAKLevel.text = "Lv."+value.AkLevel;
				mLblDF.text = value.DfNickname;
				mLblDFLevel.text = "Lv."+value.DfLevel;
				// WinSide 1 keeps the back unflipped with the win marker at x 36; WinSide 2
				// mirrors the back with x scale -1 and moves the marker to x 442.
				mSprBack.transform.localScale = new Vector3(1f,1f);
				mSprWin.transform.localPosition = new Vector3(36f,-58f);
				mSprHeadAk.spriteName = "h"+value.AkAvatarID;
				mSprHeadDf.spriteName = "h"+value.DfAvatarID;
				break;
			case 2:
				goReport.SetActive (true);
				mSprBack.gameObject.SetActive(true);
				mLblAK.text = value.AkNickname;
				mLblAKLevel.text = "Lv."+value.AkLevel;
				mLblDF.text = value.DfNickname;
				mLblDFLevel.text = "Lv."+value.DfLevel;
				mSprBack.transform.localScale = new Vector3(-1f,1f);
				mSprWin.transform.localPosition = new Vector3(442f,-58f);
				mSprHeadAk.spriteName = "h"+value.AkAvatarID;
				mSprHeadDf.spriteName = "h"+value.DfAvatarID;
				break;
			// Draws show both fighters, hide the back and win marker, and show the draw object
			// instead.
			case 3:
			case 4:
				goReport.SetActive (true);
				mLblAK.text = value.AkNickname;
				mLblAKLevel.text = "Lv."+value.AkLevel;
				mLblDF.text = value.DfNickname;
				mLblDFLevel.text = "Lv."+value.DfLevel;
				mSprBack.gameObject.SetActive(false);
				mGoDraw.SetActive(true);
				mSprWin.gameObject.SetActive(false);
				mSprHeadAk.spriteName = "h"+value.AkAvatarID;
				mSprHeadDf.spriteName = "h"+value.DfAvatarID;
				break;
			// Closing rows use AkNickname as the winner's name; case 6 also puts the name of the
			// XmlBuild row for FamilyModel.nowCityID into the format string.
			case 5:
				mGoEnd.SetActive(true);
				mLblEnd1.text = value.AkNickname;
				mLblEnd2.text = XmlModel.GetLanguage("family_cityReportWinnerReport1");
				break;
			case 6:
				mGoEnd.SetActive(true);
				mLblEnd1.text = value.AkNickname;
				XmlBuild xml = XmlModel.Get<XmlBuild>(ModelManager.GetModel<FamilyModel>().nowCityID);
				mLblEnd2.text = string.Format(XmlModel.GetLanguage("family_cityReportWinnerReport2"), xml.name);
				break;
			// Any other WinSide leaves every section hidden.
			default:
				break;
			}
		}
	}
}
