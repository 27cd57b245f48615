/*
 * Shows the name and description of a hero-piece item, followed by its army skills and a closing
 * note. Show instantiates the prefab and stores the raw data before Unity calls Start. Start
 * resolves that data to an XmlHeroPiece from one of three shapes and fills the labels.
 */
using System;
using System.Text;
using UnityEngine;

public class HeroItemDescPopup : Popup
{
    /// <summary>
    /// 人物碎片物品图标
    /// </summary>
    [SerializeField, Tooltip("人物碎片物品图标")]
    private UIItemItemRenderer mItem;
    /// <summary>
    /// 物品名称标签
    /// </summary>
    [SerializeField, Tooltip("物品名称标签")]
    private UILabel mLbName;
    /// <summary>
    /// 物品描述标签
    /// </summary>
    [SerializeField, Tooltip("物品描述标签")]
    private UILabel mLbDesc;
    private StringBuilder mStringBuilder;
    private object Data;
    /// <summary>
    /// 页面初始化
    /// </summary>
    protected override void Start()
    {
        //关闭按钮

        UILabel lbClose = UnityHelper.GetLabel(transform, "lbClose");
        lbClose.text = XmlModel.GetLanguage("com_close");
        // The close button is found under the close label.
        UIButton btnClose = UnityHelper.GetButton(lbClose, "btnClose");
        EventDelegate.Add(btnClose.onClick, delegate
        {
            OnClose();
        });

        UIEventListener.Get(this.gameObject).onClick = delegate
        {
            this.OnClose();
        };
        // The icon receives the raw data in whatever shape it arrived.
        mItem.Data = Data;
        mStringBuilder = new StringBuilder();
        XmlHeroPiece xml = null;
        if (Data is string)
        {
            // In the string form, the id is parsed from the second comma-separated field.
            xml = XmlModel.Get<XmlHeroPiece>(int.Parse(Data.ToString().Split(',')[1]));
        }
        else if (Data is ItemValue)
        {
            xml = XmlModel.Get<XmlHeroPiece>((Data as ItemValue).item_id);
        }
        else if (Data is CommonRewardValue)
        {
            xml = XmlModel.Get<XmlHeroPiece>((Data as CommonRewardValue).id);
        }
        // For any other data shape, or an id with no definition, the name and description labels
        // keep their prefab text.
        if (xml != null)
        {
            mLbName.text = xml.name;
            mStringBuilder.Append(xml.description);
            mStringBuilder.Append("\n");
            mStringBuilder.Append(XmlModel.GetLanguage("shop_pay_newheropackage_armyskill"));
            // NGUI colour markup: the skills are shown in green, one per line, and the final note
            // in orange, each closed with [-].
            mStringBuilder.Append("[00ff00]");
            foreach (string item in xml.ArmySkills)
            {
                mStringBuilder.Append("\n");
                mStringBuilder.Append(item);
            }
            mStringBuilder.Append("[-]\n");
            mStringBuilder.Append("[ff6600]");
            mStringBuilder.Append(XmlModel.GetLanguage("shop_pay_newheropackage_herotoplevel"));
            mStringBuilder.Append("[-]");

            mLbDesc.text = mStringBuilder.ToString();
        }
    }
    /// <summary>
    /// 销毁方法
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
    }
    /// <summary>
    /// 显示
    /// </summary>
    public static void Show(object data)
    {
        GameObject original = AssetManager.LoadAtControls("HeroItemDescPopup");
        if (null == original)
        {
            return;
        }

        GameObject go = UnityEngine.Object.Instantiate(original) as GameObject;
        PopupManager.AddPopup(go, true, false);
        HeroItemDescPopup script = go.GetComponent<HeroItemDescPopup>();
        // Data is set right after instantiation, before Start reads it.
        script.Data = data;
    }
}
