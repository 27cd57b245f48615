/*
 * List row for one team battle round. It shows both player names and a flag on the winning side.
 * Clicking it sends "Click" with the round's battle key to the list's handler, which
 * TeamReportPopup uses to open the report.
 */
using UnityEngine;

public class UITeamReportItemRenderer : UIItemRenderer {

    private UILabel mLbAkName;
    private UILabel mLbDfName;
    private GameObject mAkFlag;
    private GameObject mDfFlag;

	protected override void Start() {
        mLbAkName = UnityHelper.GetLabel(transform, "lbAkName");
        mLbDfName = UnityHelper.GetLabel(transform, "lbDfName");
        mAkFlag = UnityHelper.GetObject(transform, "akFlag");
        mDfFlag = UnityHelper.GetObject(transform, "dfFlag");

        UIEventListener.Get(gameObject).onClick = OnClickItem;
		base.Start();
	}

    protected override void CommitData() {
		if (mData != null) {
			BattleRoundInfoValue data = mData as BattleRoundInfoValue;
            mLbAkName.text = data.userinfo[0].nickName;
            mLbDfName.text = data.userinfo[1].nickName;
            // A negative userid makes the name come from XmlNpcName by accountid, keeping the
            // nickname if no entry is found; int.Parse throws on a non-numeric id.
            if(int.Parse(data.userinfo[0].userid) <0){
                XmlNpcName xmlnpcname = XmlModel.Get<XmlNpcName>(data.userinfo[0].accountid);
                if(xmlnpcname != null ){
                    mLbAkName.text = xmlnpcname.name;
                }
            }
            if(int.Parse(data.userinfo[1].userid) <0){
                XmlNpcName xmlnpcname = XmlModel.Get<XmlNpcName>(data.userinfo[1].accountid);
                if(xmlnpcname != null ){
                    mLbDfName.text = xmlnpcname.name;
                }
            }
            // winSide 1 flags the attacker and 2 the defender; any other value hides both flags.
            mAkFlag.SetActive(data.winSide == 1);
            mDfFlag.SetActive(data.winSide == 2);
		}
	}
	
	private void OnClickItem(GameObject go) {
		if (eventHandler != null) {
			eventHandler("Click", (mData as BattleRoundInfoValue).battleKey);
		}
	}

}
