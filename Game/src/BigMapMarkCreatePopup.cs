/*
 * Creates a bookmark for one map cell, given a BigMapInfoListValue as mData. CommitData shows the
 * coordinates and a name chosen by belong_type. Confirm sends the mark with the type of the first
 * checked option. The OperationMarkSucceed notification then shows a toast and destroys the popup.
 */
using UnityEngine;
public class BigMapMarkCreatePopup : UIScriptBehaviour {

	private UILabel mPosition;
	private UILabel mName;
	private UIToggle[] mOptions;
	private BigMapModel mModel;

	protected override void Start() {
		mPosition = UnityHelper.GetLabel(transform, "Position");
		mName = UnityHelper.GetLabel(transform, "Name/Label");
		GameObject grid = UnityHelper.GetObject(transform, "Options/Grid");
		mOptions = grid.GetComponentsInChildren<UIToggle>();
		UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(confirm.onClick, OnClickConfirm);
		EventDelegate.Add(close.onClick, OnClickClose);
		UnityHelper.SetLabelText(transform, "Title", "bigmap_jianlibiao");
		UnityHelper.SetLabelText(transform, "Options/Label", "bigmap_xuanzebiao");
		UnityHelper.SetLabelText(transform, "Options/Grid/Option1/Label", "bigmap_zuiai");
		UnityHelper.SetLabelText(transform, "Options/Grid/Option3/Label", "bigmap_pengyou");
		UnityHelper.SetLabelText(transform, "Options/Grid/Option2/Label", "bigmap_diren");
		UnityHelper.SetLabelText(transform, "Confirm/Label", "com_confirm");
		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("OperationMarkSucceed", OnOperationMarkSucceed);
		base.Start();
	}
	
	protected override void CommitData() {
		BigMapInfoListValue info = mData as BigMapInfoListValue;
		mPosition.text = "X:" + info.x + "         Y:" + info.y;
		// belong_type 1 uses the player's nickname, 2 and 3 a monster name, 4 a resource name and
		// 6 a supermine name; any other value falls back to the ground name for land_type.
		if (info.belong_type == 1) {
			mName.text = info.userInfo.nickname;
		} else if (info.belong_type == 2 || info.belong_type == 3) {
			XmlResourcesMonster monster = XmlModel.Get<XmlResourcesMonster>(info.monsterInfo.monsterId);
			mName.text = monster.enemy_name ;
		} else if (info.belong_type == 4) {
			XmlResources resource = XmlModel.Get<XmlResources>(info.resourcesInfo.res_id);
			mName.text = resource.res_name ;
		} else if (info.belong_type == 6) {
			XmlSupermine supermine = XmlModel.Get<XmlSupermine>(info.superMineInfo.mineId);
			mName.text = supermine.name;
		} else {
			XmlGroundBuild ground = XmlModel.Get<XmlGroundBuild>(info.land_type);
			mName.text = ground.name;
		}
	}

	private void OnDestroy() {
		if (mModel != null) {
			mModel.RemoveObserver("OperationMarkSucceed", OnOperationMarkSucceed);
		}
	}

	private void OnClickConfirm() {
		AudioManager.PlayButtonSound();
		BigMapInfoListValue info = mData as BigMapInfoListValue;
		ASObject obj = new ASObject();
		obj["x"] = info.x;
		obj["y"] = info.y;
		// Player cells send nickname and family name; all others send the displayed name as gname.
		if (info.belong_type == 1) {
			obj["nickname"] = info.userInfo.nickname;
			obj["family_name"] = info.userInfo.familyName;
		} else {
			obj["gname"] = mName.text;
		}
		int type = 1;
		for (int i = 0; i < mOptions.Length; i++) {
			if (mOptions[i].value) {
				// Option1 to Option3 give types 1 to 3, the same values BigMapMarkPopup filters
				// on; if none is checked, type stays 1.
				type = int.Parse(mOptions[i].name.Replace("Option", string.Empty));
				break;
			}
		}
		obj["type"] = type;
		// Mode 1 is sent here, while BigMapMarkPopup sends mode 2 to delete a mark.
		obj["mode"] = 1;
		mModel.DoOperationMark(obj);
	}

	private void OnClickClose() {
		GameObject.Destroy(gameObject);
	}

	private void OnOperationMarkSucceed(object data) {
		LabelAlert.Show(XmlModel.GetLanguage("bigmap_shoucang"), null, 1.5f, 888);
		OnClickClose();
	}
}
