/*
 * Report line showing two union emblems; clicking it passes the stored battle key to eventHandler.
 */
using UnityEngine;

public class UIFightReportLabel : MonoBehaviour {

	public UIFamilyEM em1;
	public UIFamilyEM em2;
	private UILabel mLblWin;
	public EventHandler eventHandler;

	private string mBattleKey;

	// Use this for initialization
	protected void Start () {
		mLblWin = UnityHelper.GetLabel(transform, "Label");
		mLblWin.text = XmlModel.GetLanguage("battle_zhanshengle");
		UIEventListener.Get(gameObject).onClick = OnClickLabel;
	}

	public void SetData(string huid1, string name1, string huid2, string name2, 
                    string battlekey){

        em1.SetData (huid1, name1);
        em2.SetData (huid2, name2);
        // The key is held until click; with no handler assigned, clicking does nothing.
        mBattleKey = battlekey;
    }

    private void OnClickLabel(GameObject go){
        if (eventHandler != null) {
            eventHandler(mBattleKey);
        } 
    }

}
