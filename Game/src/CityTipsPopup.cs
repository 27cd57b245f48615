/*
 * Shows one popup instance for a city resource tip, with an optional confirm action chosen by the
 * XmlCityTips key. Show creates the popup only when none is open, then passes the text, the config
 * row and the anchor's position to it through SetData. CommitData places the view relative to that
 * anchor, fills the labels and decides whether the confirm button appears. OnConfirm acts on the
 * key and closes the popup, and OnClose clears the static instance so the next Show builds a new
 * one.
 */
using UnityEngine;

public class CityTipsPopup : Popup
{
    /// <summary>
    /// Shared instance; while it is set, Show reuses it instead of instantiating the prefab again.
    /// </summary>
    static CityTipsPopup mInstance = null;
    protected Transform mView;
    protected UILabel mLbTitle;
    protected UILabel mLbTips;
    protected UIButton mBtnConfirm;
    protected CityModel mCityModel;
    protected XmlCityTips mXml;
    protected Vector3 mPos;
    protected string mDesc;
    protected override void Start()
    {
        mView = UnityHelper.GetObject(transform, "View").transform;
        mLbTitle = UnityHelper.GetLabel(mView, "lbTitle");
        mLbTips = UnityHelper.GetLabel(mView, "Label");
        mBtnConfirm = UnityHelper.GetButton(mView, "btnConfirm");
        UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("city_kuaisu");
        EventDelegate.Add(mBtnConfirm.onClick, OnConfirm);
        // A click anywhere on the popup's root object closes it.
        UIEventListener.Get(gameObject).onClick = delegate
        {
            OnClose();
        };
        base.Start();
    }
    /// <summary>
    /// Keys not listed below only close the popup. The popup closes right away, and any alert
    /// callbacks run after that.
    /// </summary>
    private void OnConfirm()
    {
        int level;
        XmlOrder xml;
        switch (mXml.key)
        {
            case "Orders":
                // The next order level is orderCount + 1, capped at 12; orderCount 5 gives level 6
                // and orderCount 20 gives 12. A missing row shows the "city_orderover" message
                // instead.
                level = Mathf.Min(ModelManager.GetModel<GlobalModel>().orderCount + 1, 12);
                xml = XmlModel.Get<XmlOrder>(level);
                if (xml != null)
                {
                    // With isGoldOrder set, the player first confirms the gold cost and
                    // give_manual amount; otherwise the purchase is requested directly.
                    if (SettingConfig.isGoldOrder)
                    {
                        string desc = string.Format(XmlModel.GetLanguage("city_buyorder"), xml.Gold, xml.give_manual);
                        string title = XmlModel.GetLanguage("com_tips");
                        Alert.Show(desc, title, 3, null, delegate(int detail)
                        {
                            if (detail == (int)EAlertDetailType.Yes)
                                ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
                        });
                    }
                    else
                    {
                        ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
                    }
                }
                else
                {
                    LabelAlert.Show(XmlModel.GetLanguage("city_orderover"), null, 1.5f, 888);
                }
                break;
            case "Gold":
                Window.Show("ForceCollection");
                break;
            case "Forage":
                Window.Show("Market", 2);
                break;
            case "Army":
                Window.Show("Training", 1);
                break;
            case "Worker":
                // mCityModel is assigned in CommitData only for the "Worker" key, which is the
                // only case here that uses it. The price comes from price_1 while nowTimeCount is
                // at or below maxTimeCount, and from price_2 otherwise. It is parsed from language
                // text and worked out again inside the callback, so the amount checked reflects
                // the counts at the time of the answer.
                Alert.Show(string.Format(XmlModel.GetLanguage("city_addTime"), mCityModel.nowTimeCount <= mCityModel.maxTimeCount ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2"))), null, 15, null, delegate(int type)
                {
                    if (type == 1)
                    {
                        CheckHasGold(mCityModel.nowTimeCount <= mCityModel.maxTimeCount ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2")));
                    }
                });
                break;
        }
        OnClose();
    }
    /// <summary>
    /// Requests another build queue when gold covers the cost; otherwise it offers the Pay module,
    /// which opens on answer 1.
    /// </summary>
    void CheckHasGold(int cost)
    {
        if (GlobalModel.GetUser().gold >= cost)
        {
            mCityModel.RequestAddbuildqueue();
        }
        else
        {
            Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int detail)
            {
                if (detail == 1)
                    ModuleManager.Show("Pay", false);
            });
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
        }
    }
    protected override void OnClose()
    {
        mInstance = null;
        base.OnClose();
    }
    protected override void CommitData()
    {
        if (mXml != null)
        {
            // The view sits at the anchor point from SetData, shifted by the row's offsets, with z
            // set to 0.
            mView.localPosition = new Vector3(mPos.x + mXml.offsetX, mPos.y + mXml.offsetY);
            mLbTitle.text = mXml.resource;
            mLbTips.text = mDesc;
            if (mXml.key == "Worker")
            {
                mCityModel = ModelManager.GetModel<CityModel>();
                // For "Worker", confirm shows only while maxteam is below 4; for other keys it
                // shows only when the row's button is 1.
                mBtnConfirm.gameObject.SetActive(mCityModel.buildsCache.maxteam < 4);
            }
            else
            {
                mBtnConfirm.gameObject.SetActive(mXml.button == 1);
            }
        }
    }
    public void SetData(string desc, XmlCityTips xml, Transform parent)
    {
        // Converts the parent's world position into UIPanel local space, the space CommitData uses
        // to place the view.
        mPos = ModuleManager.UIPanel.transform.InverseTransformPoint(parent.position);
        mXml = xml;
        mDesc = desc;
    }

    public static void Show(string desc, XmlCityTips xml, Transform parent)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("CityTipsPopup", "City");
            GameObject popup = GameObject.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(popup);
            mInstance = (CityTipsPopup)popup.GetComponent("CityTipsPopup");
        }
        // An already open instance just takes the new data and refreshes.
        mInstance.SetData(desc, xml, parent);
        mInstance.InvalidNow();
    }
}
