/*
 * Renders one temple event log line from a TempleEventLogData. CommitData hides all four layouts
 * and picks one by the event Type and by whether From_family_id is the user's family. It then
 * fills that layout's labels and lays them out left to right. Type 1 uses layout Type2 when the
 * user's family started the event and layout Type1 otherwise; any other type uses Type3 or Type4
 * the same way. These labels are fetched by path on every commit rather than cached in Start.
 */
using UnityEngine;

public class UIFamilyTempleMessageItemRenderer : UIItemRenderer 
{
	GameObject goType1,goType2,goType3,goType4;
	protected override void Start ()
	{
		goType1=UnityHelper.GetObject(transform,"Type1");
		goType2=UnityHelper.GetObject(transform,"Type2");
		goType3=UnityHelper.GetObject(transform,"Type3");
		goType4=UnityHelper.GetObject(transform,"Type4");
		base.Start ();
	}
	
	protected override void CommitData ()
	{
		if(mData!=null)
		{
			// All four layouts are hidden first so a reused row never keeps showing a layout from
			// earlier data.
			goType1.SetActive(false);
			goType2.SetActive(false);
			goType3.SetActive(false);
			goType4.SetActive(false);

			var d=mData as TempleEventLogData;
			// xxLeft is the running x position: each label is placed at it, then it moves past
			// that label's width plus a 5-unit gap.
			int xxLeft=-435;
			if(d.value.Type==1)//家族战
			{
				// Only the family id decides the layout, so any member of the initiating family
				// sees the Type2 wording.
				if(d.value.From_family_id==GlobalModel.GetUser().family_id)
				{
					goType2.gameObject.SetActive(true);
					UILabel lblLabel1=UnityHelper.GetLabel(transform,"Type2/Label1");
					lblLabel1.text=XmlModel.GetLanguage("family_templeMessage2_1");
					// Positions are recomputed on each commit from the widths read right after the
					// texts are set.
					lblLabel1.transform.localPosition=new Vector3(xxLeft,0);
					// E.g. starting from -435, a label 100 wide moves xxLeft to -330 for the next
					// label.
					xxLeft=xxLeft+lblLabel1.width+5;
					UILabel lblLabel2=UnityHelper.GetLabel(transform,"Type2/Label2");
					lblLabel2.text=d.value.To_family_name;
					lblLabel2.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel2.width+5;
					UILabel lblLabel3=UnityHelper.GetLabel(transform,"Type2/Label3");
					lblLabel3.text=XmlModel.GetLanguage("family_templeMessage2_2");
					lblLabel3.transform.localPosition=new Vector3(xxLeft,0);
				}
				else
				{
					goType1.gameObject.SetActive(true);
					UILabel lblLabel1=UnityHelper.GetLabel(transform,"Type1/Label1");
					lblLabel1.text=d.value.From_family_name;
					lblLabel1.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel1.width+5;
					UILabel lblLabel2=UnityHelper.GetLabel(transform,"Type1/Label2");
					lblLabel2.text=XmlModel.GetLanguage("family_templeMessage1");
					lblLabel2.transform.localPosition=new Vector3(xxLeft,0);
				}
			}
			else//魔鬼宝箱掠夺战
			{
				// In the Type3 layout the initiating user is named before the target user, and the
				// box count comes last.
				if(d.value.From_family_id==GlobalModel.GetUser().family_id)
				{
					goType3.gameObject.SetActive(true);
					UILabel lblLabel1=UnityHelper.GetLabel(transform,"Type3/Label1");
					lblLabel1.text=XmlModel.GetLanguage("family_templeMessage3_1");
					lblLabel1.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel1.width+5;
					UILabel lblLabel2=UnityHelper.GetLabel(transform,"Type3/Label2");
					lblLabel2.text=d.value.From_user_name;
					lblLabel2.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel2.width+5;
					UILabel lblLabel3=UnityHelper.GetLabel(transform,"Type3/Label3");
					lblLabel3.text=XmlModel.GetLanguage("family_templeMessage3_2");
					lblLabel3.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel3.width+5;
					UILabel lblLabel4=UnityHelper.GetLabel(transform,"Type3/Label4");
					lblLabel4.text=d.value.To_user_name;
					lblLabel4.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel4.width+5;
					// The box icon sits 18 units right of the running position and the count label
					// 46 units right, which leaves room for the icon between them.
					GameObject goBox=UnityHelper.GetObject(transform,"Type3/Box");
					goBox.transform.localPosition=new Vector3(xxLeft+18,0);
					UILabel lblLabel5=UnityHelper.GetLabel(transform,"Type3/Label5");
					lblLabel5.text="x"+d.value.Num.ToString();
					lblLabel5.transform.localPosition=new Vector3(xxLeft+46,0);
					xxLeft=xxLeft+lblLabel5.width+5;
				}
				else
				{
					// This layout names the target user first and the initiating user after, with
					// localized phrases between and the box count last.
					goType4.gameObject.SetActive(true);
					UILabel lblLabel1=UnityHelper.GetLabel(transform,"Type4/Label1");
					lblLabel1.text=XmlModel.GetLanguage("family_templeMessage3_1");
					lblLabel1.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel1.width+5;
					UILabel lblLabel2=UnityHelper.GetLabel(transform,"Type4/Label2");
					lblLabel2.text=d.value.To_user_name;
					lblLabel2.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel2.width+5;
					UILabel lblLabel3=UnityHelper.GetLabel(transform,"Type4/Label3");
					lblLabel3.text=XmlModel.GetLanguage("family_templeMessage4_1");
					lblLabel3.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel3.width+5;
					UILabel lblLabel4=UnityHelper.GetLabel(transform,"Type4/Label4");
					lblLabel4.text=d.value.From_user_name;
					lblLabel4.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel4.width+5;
					UILabel lblLabel5=UnityHelper.GetLabel(transform,"Type4/Label5");
					lblLabel5.text=XmlModel.GetLanguage("family_templeMessage4_2");
					lblLabel5.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel5.width+5;
					GameObject goBox=UnityHelper.GetObject(transform,"Type4/Box");
					goBox.transform.localPosition=new Vector3(xxLeft+18,0);
					UILabel lblLabel6=UnityHelper.GetLabel(transform,"Type4/Label6");
					lblLabel6.text="x"+d.value.Num.ToString();
					lblLabel6.transform.localPosition=new Vector3(xxLeft,0);
					xxLeft=xxLeft+lblLabel6.width+5;
				}
			}
		}
	}
}
