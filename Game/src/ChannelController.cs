/*
 * Runs a popup for choosing a server channel. On start it localizes its labels, wires the three
 * recent-channel slots and the tiled list to one click handler, and fills the slots from the
 * shared LoginModel. The list is bound at once if the model already holds a channel collection,
 * and otherwise when the model posts "LoadComplete". A click marks the matching recent slot as
 * selected, hands the channel to the model through SetChannel, and removes the popup.
 */
using UnityEngine;

/// <summary>
/// 渠道
/// </summary>
public class ChannelController : MonoBehaviour
{
    /// <summary>
    /// The three slots mirror the model's LastChannel1–3. Start only ever activates them, and only
    /// for entries whose name is non-empty.
    /// </summary>
    private UIChannelItemRenderer mLastChannel1;
    private UIChannelItemRenderer mLastChannel2;
    private UIChannelItemRenderer mLastChannel3;
    private UIListLayoutTiled mLayout;
    private LoginModel mModel;

    void Start()
    {
        UnityHelper.GetLabel(transform, "Title/Label").text = XmlModel.GetLanguage("login_title");
        UnityHelper.GetLabel(transform, "LastSign").text = XmlModel.GetLanguage("login_lastlogin");
        UnityHelper.GetLabel(transform, "AllSevers").text = XmlModel.GetLanguage("login_allserver");

        this.mLastChannel1 = UnityHelper.Get<UIChannelItemRenderer>(transform, "LastChannel/Channel1");
        this.mLastChannel2 = UnityHelper.Get<UIChannelItemRenderer>(transform, "LastChannel/Channel2");
        this.mLastChannel3 = UnityHelper.Get<UIChannelItemRenderer>(transform, "LastChannel/Channel3");
        // Slots and list items share one handler, so picking a recent channel and picking one from
        // the full list follow the same path.
        this.mLastChannel1.eventHandler = new TypeEventHandler(OnClickChannel);
        this.mLastChannel2.eventHandler = new TypeEventHandler(OnClickChannel);
        this.mLastChannel3.eventHandler = new TypeEventHandler(OnClickChannel);

        this.mLayout = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/Layout");
        this.mLayout.EventHandler = new TypeEventHandler(OnClickChannel);
        this.mLayout.ItemRenderer = AssetManager.LoadAtModule("ChannelItemRenderer", "Login");

        UIButton close = UnityHelper.Get<UIButton>(transform, "Background/Close");
        EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClose));


        this.mModel = ModelManager.GetModel<LoginModel>();
        // LoginController.SetDefault builds these entries from PlayerPrefs, where a missing key
        // yields an empty name, so a slot with nothing saved is left untouched.
        if (this.mModel.LastChannel1.name != string.Empty)
        {
            this.mLastChannel1.gameObject.SetActive(true);
            this.mLastChannel1.Data = this.mModel.LastChannel1;
        }
        if (this.mModel.LastChannel2.name != string.Empty)
        {
            this.mLastChannel2.gameObject.SetActive(true);
            this.mLastChannel2.Data = this.mModel.LastChannel2;
        }
        if (this.mModel.LastChannel3.name != string.Empty)
        {
            this.mLastChannel3.gameObject.SetActive(true);
            this.mLastChannel3.Data = this.mModel.LastChannel3;
        }

        // The channel XML may still be downloading. Rather than binding a null provider, wait for
        // the model's "LoadComplete" notification and bind in OnLoadComplete.
        if (this.mModel.channelCollection == null)
        {
            this.mModel.AddObserver("LoadComplete", new NotificationObserver(OnLoadComplete));
        }
        else
        {
            this.mLayout.DataProvider = this.mModel.channelCollection;
        }
    }

    /// <summary>
    /// Matches by name against each active slot and sets isSelected true only on the slot whose
    /// name equals the clicked channel. It redraws a slot with InvalidNow only when its flag
    /// actually changes. For example, choosing a list item named like slot 2 selects slot 2 and
    /// clears slot 1's flag.
    /// </summary>
    private void UpdateLastChannel(ChannelValue val)
    {
        if (this.mLastChannel1.gameObject.activeSelf)
        {
            ChannelValue data1 = this.mLastChannel1.Data as ChannelValue;
            bool is1 = val.name == data1.name;
            if (data1.isSelected != is1)
            {
                data1.isSelected = is1;
                this.mLastChannel1.InvalidNow();
            }
        }
        if (this.mLastChannel2.gameObject.activeSelf)
        {
            ChannelValue data2 = this.mLastChannel2.Data as ChannelValue;
            bool is2 = val.name == data2.name;
            if (data2.isSelected != is2)
            {
                data2.isSelected = is2;
                this.mLastChannel2.InvalidNow();
            }
        }
        if (this.mLastChannel3.gameObject.activeSelf)
        {
            ChannelValue data3 = this.mLastChannel3.Data as ChannelValue;
            bool is3 = val.name == data3.name;
            if (data3.isSelected != is3)
            {
                data3.isSelected = is3;
                this.mLastChannel3.InvalidNow();
            }
        }
    }

    void OnDestroy()
    {
        if (this.mModel != null)
        {
            // Detaches the observer that Start may have added, using a new delegate over the same
            // method. The null check covers a component that was destroyed before Start ran.
            this.mModel.RemoveObserver("LoadComplete", new NotificationObserver(OnLoadComplete));
            this.mModel = null;
        }
    }

    private void OnClickChannel(string type, object data)
    {
        ChannelValue val = data as ChannelValue;
        UpdateLastChannel(val);

        // The slot highlight is updated before the model is told of the choice, and the popup
        // closes right after. Here SetChannel gets true, whereas the startup default in
        // LoginController passes false.
        this.mModel.SetChannel(val, true);
        OnClose(); 
    }

    private void OnLoadComplete(object data)
    {
        this.mLayout.DataProvider = this.mModel.channelCollection;
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// Instantiates the ChannelWindow prefab from the Login module and registers it as a popup
    /// under the given parent.
    /// </summary>
    public static void Show(Transform parent)
    {
        GameObject prefab = AssetManager.LoadAtModule("ChannelWindow", "Login");
        GameObject window = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(window, true, true, parent);
    }
}
