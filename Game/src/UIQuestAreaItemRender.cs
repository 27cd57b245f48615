/*
 * Shows one quest area in a list. Start finds the child widgets and wires the click handler.
 * CommitData shows the XmlProbe's name, icon and highlight, and shows a lock overlay when the area
 * needs a higher user level. A click sends "Select" to the event handler unless the area is
 * locked.
 */
using UnityEngine;

public class UIQuestAreaItemRender : UIItemRenderer
{
    private UIButton mBtn;
    private UILabel mLblName;
    private UISprite mSelectLight;

    private GameObject mLocker;
    private UILabel mLockerLabel;

    protected override void Start()
    {
        mBtn = UnityHelper.GetButton(this.transform, "Button");
        mLblName = UnityHelper.GetLabel(mBtn, "LabelName");
        mLocker = UnityHelper.GetObject(this.transform, "Locker");
        mLockerLabel = UnityHelper.GetLabel(mLocker, "Label");
        UIEventListener.Get(mBtn.gameObject).onClick = OnClickItem;
        mSelectLight = UnityHelper.GetSprite(this.transform, "Button/Sprite");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlProbe area = mData as XmlProbe;
            mLblName.text = area.probe_name;            
            mBtn.gameObject.GetComponent<UISprite>().spriteName = area.probe.ToString();            
            mSelectLight.gameObject.SetActive(area.selectLight);

            // probe_lv is a string parsed on every refresh, and a non-numeric value throws. For
            // example, with probe_lv "10" and user level 8 the locker is shown.
            if (int.Parse(area.probe_lv) > GlobalModel.GetUser().level)
            {
                mLocker.SetActive(true);
                mLockerLabel.text = string.Format(XmlModel.GetLanguage("quest_condition"), area.probe_lv);
            }
            else
            {
                mLocker.SetActive(false);
            }
        }
    }

    private void OnClickItem(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // Clicking the already highlighted entry does nothing.
        if (eventHandler != null && !(mData as XmlProbe).selectLight)
        {
            XmlProbe area = mData as XmlProbe;
            // This repeats CommitData's lock rule, so a locked area shows a 1.5-second alert
            // instead of being selected.
            if (int.Parse(area.probe_lv) > GlobalModel.GetInstance().User.level)
            {
                LabelAlert.Show(string.Format(XmlModel.GetLanguage("quest_select_arena"), area.probe_name, area.probe_lv), null, 1.5f, 888);
                return;
            }
            eventHandler.Invoke("Select", mData);
        }
    }
}
