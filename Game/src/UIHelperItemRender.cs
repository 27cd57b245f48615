/*
 * List row that shows its ASObject's "title" and, when clicked, passes the "type" string and
 * "step" value to eventHandler if one is set.
 */
using UnityEngine;

public class UIHelperItemRender : UIItemRenderer {

	private UILabel lbText;

	private ASObject data{ get{return mData as ASObject;}}

	protected override void Start(){
		lbText=UnityHelper.GetLabel(transform,"Label");
		UIEventListener.Get(gameObject).onClick=OnClickButton;
		base.Start();
	}

	protected override void CommitData(){
		lbText.text=data["title"].ToString();
	}

	private void OnClickButton(GameObject go){
		if(eventHandler!=null){
			eventHandler(data["type"].ToString(),data["step"]);
		}
	}
}
