/*
 * Shows a pop-up with one family's temple ranking details, built from a ResultTempleRankingValue
 * passed to the static Show method. Show creates a single shared instance on first use, stores the
 * data and calls InvalidNow. CommitData then fills the level, emblem, rank and held-build labels
 * from that data. Start looks up the labels once, and clicking anywhere on the pop-up closes it.
 * Close clears the shared instance, so the next Show builds a new pop-up.
 */
using System;
using ProtoBuf;
using UnityEngine;
/// <summary>
/// 主城堂皇府FamilyTempleFamilyPopup - P1阶段
/// </summary>
public class FamilyTempleFamilyPopup : Popup
{

    /// <summary>
    /// Shared instance used by Show and Hide. While it is non-null, Show reuses the pop-up that is
    /// already open instead of loading another one.
    /// </summary>
    private static FamilyTempleFamilyPopup mInstance = null;

    private object mData = null;
    private UILabel mLblTitle;
    private UILabel mLblLevel;
    private UILabel mLblTianxiaRank;
    private UILabel mLblBuild;
    private UIFamilyEM mFamilyEM;

    //--------初始化-----------
    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Back/TitleLabel");
        mLblLevel = UnityHelper.GetLabel(transform, "Left/Level");
        mLblTianxiaRank = UnityHelper.GetLabel(transform, "Right/TianxiaText");
        mLblBuild = UnityHelper.GetLabel(transform, "Right/BuildText");
        mLblTitle.text = XmlModel.GetLanguage("family_templeRankBnagzhu");
        mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "Left/FamilyEM");
        // The handler is attached to the root object, so a click anywhere on the pop-up closes it.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            OnClose();
        };
        base.Start();
    }

    //--------数据呈现--------
    protected override void CommitData()
    {
        if (mData != null)
        {
            // CommitData reads only the first Temple_list entry. The list must have at least one
            // element, and the data must really be a ResultTempleRankingValue.
            ResultTempleRankingValue rankValue = mData as ResultTempleRankingValue;
            mLblLevel.text = "Lv." + rankValue.Temple_list[0].Level;
            mFamilyEM.SetData(rankValue.Temple_list[0].Huid,rankValue.Temple_list[0].Family_name);
            // An Order of zero is shown as the "none" text rather than as rank 0. Any other value
            // is appended as a number.
            if (rankValue.Order == 0)
            {
                // The caption is wrapped in an NGUI colour tag that [-] closes, so only the
                // caption is coloured and the value after it is not.
                mLblTianxiaRank.text = "[8a8374]" + XmlModel.GetLanguage("family_templeRankTianxia") + "[-]" + XmlModel.GetLanguage("family_templeRankNone");
            }
            else
            {
                mLblTianxiaRank.text = "[8a8374]" + XmlModel.GetLanguage("family_templeRankTianxia") + "[-]" + rankValue.Order;
            }
            if (string.IsNullOrEmpty(rankValue.City))
            {
                mLblBuild.text = "[8a8374]" + XmlModel.GetLanguage("family_templeRankBuildGet") + "[-]" + XmlModel.GetLanguage("family_templeRankNone");
            }
            else
            {
                mLblBuild.text = "[8a8374]" + XmlModel.GetLanguage("family_templeRankBuildGet") + "[-]";

                // City holds comma-separated XmlBuild ids. For example, "101,102" gives the
                // caption followed by the names of builds 101 and 102, with a comma between them.
                // Every id must resolve through XmlModel.Get.
                string[] cityArr = rankValue.City.Split(',');
                for (int i = 0; i < cityArr.Length; i++)
                {
                    if (i == 0)
                    {
                        mLblBuild.text += XmlModel.Get<XmlBuild>(cityArr[i]).name;
                    }
                    else
                    {
                        mLblBuild.text += "," + XmlModel.Get<XmlBuild>(cityArr[i]).name; 
                    }
                }
            }
        }
    }

    //--------对外接口--------
    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject,true,true,parent);
    }

    private void Close()
    {
        // The shared instance is cleared before the pop-up is removed, so a later Show loads a
        // fresh pop-up instead of reusing this one.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);

    }

    public static void Show(object data, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject goAsset = AssetManager.LoadAtModule("FamilyTempleFamilyPopup", "Family");
            GameObject goInstance = GameObject.Instantiate(goAsset) as GameObject;
            mInstance = goInstance.GetComponent<FamilyTempleFamilyPopup>();
            mInstance.Open(parent);
        }
        
        // The data is stored before InvalidNow is called, so whatever InvalidNow starts sees the
        // new value. When the pop-up is already open, only its data is replaced.
        mInstance.mData = data;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected void OnDestroy()
    {
    }

}
