/*
 * Shows one NPC model and reports clicks on it. Setting Data stores the value and calls
 * InvalidNow, which leads to CommitData. CommitData looks up the NPC image by npc_id and creates
 * the hero prefab facing LEFTDOWN as a child of this item. A click raises "ClickEnterBattle" with
 * the data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Npc item.
/// 不同npc展示
/// </summary>
public class UnderBattleNpcItem:UIAutoCommitBehaviour
{
    /// <summary>
    /// The event handler.
    /// 事件处理
    /// </summary>
    public TypeEventHandler eventHandler;
    private object mData;
    private Dictionary<int,UIActionAnimation> mSoldiers;
    protected override void Start ()
    {
        // CreatePlayer uses this dictionary, so commits are expected to happen after Start.
        mSoldiers = new Dictionary<int, UIActionAnimation>();
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }
    protected override void CommitData ()
    {
        if(mData != null)
        {
            PalaceNpcInfoValue data = mData as PalaceNpcInfoValue;
            XmlMausoleumStrong strongXml = XmlModel.Get<XmlMausoleumStrong>(data.npc_id);
            LoadPlayer(strongXml.npcImg);
        }
    }
    private void LoadPlayer(string img)
    {
        CreatePlayer(AssetManager.GetHeroPrefabCache(img,UIActionAnimation.Dire.LEFTDOWN));
    }
    private void CreatePlayer(GameObject prefab)
    {
        // Slot 0 holds the current model, and the old one is destroyed before the new one is
        // created.
        UIActionAnimation old;
        if (mSoldiers.TryGetValue(0, out old) && old != null)
            GameObject.Destroy(old.gameObject);
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
		go.transform.localScale = new Vector3(0.9f,0.9f,0.9f);//副本斗将暂时缩小图片大小
        // The model is raised 50 units above the item's origin.
        go.transform.localPosition = new Vector3(0, 50, 0);
        // A repeated commit on the same item replaces the previous model here.
        mSoldiers[0] = go.GetComponent<UIActionAnimation>();
    }
    public object Data
    {
        get { return mData; }
        set 
        {
            mData = value; 
            InvalidNow();
        }
    }
    private void OnClickItem(GameObject go)
    {
        // There is no null check, so eventHandler must be assigned before the item can be clicked.
        eventHandler("ClickEnterBattle", mData);
    }
}
