/*
 * Client-side model for the smithy screens. It sends strengthen, compose, wash and enchant-replace
 * requests over the socket as module 5 messages, and turns each server reply into an observer
 * notification that views subscribe to. The constructor pairs each command number with a response
 * type and a callback, and each Request method pushes a message on one of those command numbers.
 * Replies are checked with ActionResult.Check before anything is broadcast. State such as the
 * open-view tag, the wash flag and the post-compose flag lives in public fields that callbacks set
 * and other classes read.
 */
using System;
using System.Collections.Generic;

public class SmithyModel : Model
{
    /// <summary>
    /// Compose is 0 and Strengthen is 1. The compose request below tags itself with the literal 2
    /// rather than a member of this enum, so only Strengthen is compared through the enum.
    /// </summary>
    public enum ComposeOrStrengthen
    {
        Compose,
        Strengthen
    }

    // 强化 或 合成标记
    public int mComposeOrStrengthen;

    public List<SmithyComposeItemValue> mComposePopupList;

    public SmithyComposeItemValue mChoiseSmithyComposeItem;

    public SocketManager mSocketManager;

    private GlobalModel mGlobalModel;
    public int mComposeEquipIdPlace;

    //附魔石
    public ItemValue mEnchantRock;

    // 神石替换装备附魔
    public List<ItemValue> mListGodRock;

    // 背包中所有有附魔属性的装备
    public List<ItemValue> mListEnchantEquip;

    // 选择的装备
    public ItemValue mChoiceEquip;

    // 选择的神石
    public ItemValue mChoiceGodRock;

    // 购买附魔石
    public bool buyEnchantRock = false;

    public List<ItemValue> mEnchantEquip;

    // 附魔替换设置
    public bool isReplace = false;

    public int mTypeNum;

    public bool IsWashint = false;

    //是否是合成后的装备附魔
    public bool IsAfterCompose = false;

    public SmithyModel()
    {
        // Every registration uses module 5. Commands 6, 7, 8 and 15 decode into
        // ResultStrengthenListValue, 9 and 10 into ResultWashValue, and 18 into
        // WashToNewEquipValue, matching the type each callback casts response["data"] to.
        mSocketManager = SocketManager.GetInstance();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // 打开锻造系统的数据请求
        mSocketManager.RegisterProtocol(5, 6, typeof (ResultStrengthenListValue));
        mSocketManager.RegisterCallback(5, 6, GetSmithyViewInfo, true);
        //强化装备
        mSocketManager.RegisterProtocol(5, 7, typeof (ResultStrengthenListValue));
        mSocketManager.RegisterCallback(5, 7, GetStrengthenEquipInfo, true);
        //装备合成
        mSocketManager.RegisterProtocol(5, 8, typeof(ResultStrengthenListValue));
        mSocketManager.RegisterCallback(5, 8, CompoundCallback, true);
        //注魂和附魔 ↓
        //洗装备
        mSocketManager.RegisterProtocol(5, 9, typeof(ResultWashValue));
        mSocketManager.RegisterCallback(5, 9, WashItemCallback, true);
        //附魔替换
        mSocketManager.RegisterProtocol(5, 10, typeof(ResultWashValue));
        mSocketManager.RegisterCallback(5, 10, WashItemChangeCallback, true);
        mSocketManager.RegisterProtocol(5, 15, typeof(ResultStrengthenListValue));
        mSocketManager.RegisterCallback(5, 15, GetStrengthenTenTimesEquipInfo, true);
        mSocketManager.RegisterProtocol(5, 18, typeof(WashToNewEquipValue));
        mSocketManager.RegisterCallback(5, 18, GetWashToNewEquipCallback, true);
    }

    //打开锻造-强化view
    public void RequestOpenSmithyStrengthenView()
    {
        // The tag is stored before pushing so the shared callback for command 6 can tell which
        // view to open; the same value is also sent as "type".
        this.mComposeOrStrengthen = (int) ComposeOrStrengthen.Strengthen;
        ASObject obj = new ASObject();
        obj.Add("type", (int)ComposeOrStrengthen.Strengthen);
        mSocketManager.PushMessage(5, 6, obj);
    }

    //打开锻造-合成View
    public void RequestOpenSmithyComposeView()
    {
        // Compose uses 2 both in the tag and in the "type" field, and GetSmithyViewInfo checks for
        // that same 2.
        this.mComposeOrStrengthen = 2;
        ASObject obj = new ASObject();
        obj.Add("type", 2);
        mSocketManager.PushMessage(5, 6, obj);
    }

    /// <summary>
    /// 打开强化或者合成界面的回调
    /// </summary>
    private void GetSmithyViewInfo(ASObject response, ASObject request)
    {
        ResultStrengthenListValue vo = response["data"] as ResultStrengthenListValue;
        if (ActionResult.Check(vo.actionResult, false, true))
        {
            // A reply that fails the check, or a tag that is neither 1 nor 2, produces no
            // notification.
            if (mComposeOrStrengthen == (int) ComposeOrStrengthen.Strengthen)
                NotifyAnObserver("openSmithyStrengthenView", vo.listVO);
            else if (mComposeOrStrengthen == 2)
                NotifyAnObserver("openSmithyComposeView", vo.listVO);
        }
    }

    #region 显示装备tips
    public void GetShowEquip(ItemValue item)
    {
        NotifyAnObserver("showEquipInfo", item);
    }
    #endregion
    #region  强化相关
    /// <summary>
    /// Sends one strengthen step for the item with this tid; the reply arrives in
    /// GetStrengthenEquipInfo.
    /// </summary>
    public void RequestStrengthenEquip(int tid)
    {
        ASObject obj = new ASObject();
        obj.Add("tid", tid);
        mSocketManager.PushMessage(5, 7, obj);
    }

    /// <summary>
    /// 强化成功的回掉
    /// </summary>
    private void GetStrengthenEquipInfo(ASObject response, ASObject request)
    {
        ResultStrengthenListValue valueObj = response["data"] as ResultStrengthenListValue;
        // Both outcomes go out on the same "strengSueecss" event: the whole result on success, or
        // only the error message string on failure, so listeners must test the payload type.
        if (ActionResult.Check(valueObj.actionResult, false, false))
            NotifyAnObserver("strengSueecss", valueObj);
        else
            NotifyAnObserver("strengSueecss", valueObj.actionResult.msg);
    }

    /// <summary>
    /// Same payload as the single step but on command 15, answered by
    /// GetStrengthenTenTimesEquipInfo.
    /// </summary>
    public void RequestStrengthenTenTimesEquip(int tid)
    {
        ASObject obj = new ASObject();
        obj.Add("tid", tid);
        mSocketManager.PushMessage(5, 15, obj);
    }

    /// <summary>
    /// 强化十次成功的回掉
    /// </summary>
    private void GetStrengthenTenTimesEquipInfo(ASObject response, ASObject request)
    {
        ResultStrengthenListValue valueObj = response["data"] as ResultStrengthenListValue;
        if (ActionResult.Check(valueObj.actionResult, false, false))
            NotifyAnObserver("strengSueecss", valueObj);
        else
            NotifyAnObserver("strengSueecss", valueObj.actionResult.msg);
    }

    public void UpdateStrengViewGoldLblNum()
    {
        NotifyAnObserver("updatestrengtimegold", null);
    }
    #endregion

    #region 合成相关

    /// <summary>
    /// The string is sent unchanged as "array_str"; its format is set by the caller.
    /// </summary>
    public void RequestCompound(string str)
    {
        ASObject obj = new ASObject();
        obj.Add("array_str", str);
        mSocketManager.PushMessage(5, 8, obj);
    }

    //合成回掉
    private void CompoundCallback(ASObject response, ASObject request)
    {
        ResultStrengthenListValue vo = response["data"] as ResultStrengthenListValue;
        if (ActionResult.Check(vo.actionResult, false, true))
        {
            // IsAfterCompose becomes true as soon as any returned item's equip record has
            // next_item equal to 0. This callback only ever sets it to true and never clears it.
            // Compose_success is sent even when listVO is null.
            if (vo.listVO != null)
            {
                foreach (ItemValue item in vo.listVO)
                {
                    XmlEquip xmlEquipDB = XmlModel.Get<XmlEquip>(item.item_id);
                    if (xmlEquipDB.next_item == 0)
                    {
                        IsAfterCompose = true;
                        break;
                    }
                }
            }
            NotifyAnObserver("Compose_success", vo.listVO);
        }
    }

    #endregion

    #region 魔族入侵替换装备
    /// <summary>
    /// 装备替换
    /// </summary>
    public void UpdataEnchantEquip(object data)
    {
        NotifyAnObserver("Choice_equip", data);
    }

    /// <summary>
    /// 神石替换
    /// </summary>
    public void SetGodRock(object data)
    {
        NotifyAnObserver("Choice_god_rock", data);
    }

    /// <summary>
    /// 将魔族入侵的装备, 神石和货币给后台进行相关操作
    /// </summary>
    public void RequestWashItem(ASObject obj)
    {
        mSocketManager.PushMessage(5, 9, obj);
    }

    private void WashItemCallback(ASObject response, ASObject request)
    {
        ResultWashValue vo = response ["data"] as ResultWashValue;
        if (ActionResult.Check(vo.actionResult, false, false)) 
        {
            // IsWashint is reset to false on both the success and the failure branch.
            IsWashint = false;
            // Only the first element of listVO is forwarded.
            NotifyAnObserver ("show_enchantreplacesuccess", vo.listVO [0]);
        } 
        else
        {
            IsWashint = false;
            // The code "5_23" is answered with the "open_gem_shop" event. Every other failure code
            // is turned into text by ActionResult.PrintMsg and shown as a short alert.
            if (vo.actionResult.msg.Equals("5_23"))
            {
                NotifyAnObserver("open_gem_shop", null);
            }
            else
            {
                LabelAlert.Show (ActionResult.PrintMsg (vo.actionResult.msg), null, 1.5f, 888);
            }
        }
    }

    public void RequestWashItemChange(int EquipId, int type)
    {
        //1 普通神石搞定 2 解除绑定
        ASObject obj = new ASObject ();
        // isReplace records the request type: false for type 2, and true for any other value,
        // including 1.
        if(type == 2)
            isReplace = false;
        else
            isReplace = true;
        obj.Add ("tid", EquipId);
        obj.Add ("type", type);
        mSocketManager.PushMessage (5, 10, obj);
    }

    /// <summary>
    /// 替换魔族入侵的装备的附魔属性的回调
    /// </summary>
    private void WashItemChangeCallback(ASObject response, ASObject request)
    {
        ResultWashValue vo = response ["data"] as ResultWashValue;
        // A failed check sends nothing; on success only the first listed item is forwarded.
        if (ActionResult.Check (vo.actionResult, false, true)) 
        {
            NotifyAnObserver ("show_enchantreplacesuccess", vo.listVO [0]);
        }
    }

    public void UpdataStringthen()
    {
        NotifyAnObserver("Updata_stringthen", null);
    }
    
    public void DoWashToNewEquip(ASObject obj)
    {
        // The caller builds the whole payload; it is pushed as-is on command 18.
        mSocketManager.PushMessage(5, 18, obj);
    }
    
    private void GetWashToNewEquipCallback(ASObject response, ASObject request)
    {
        WashToNewEquipValue vo = response["data"] as WashToNewEquipValue;
        if (ActionResult.Check(vo.actionResult, false, true))
        {
            // On success the reply's message is shown as an alert before the new equipment list is
            // broadcast.
            LabelAlert.Show(ActionResult.PrintMsg(vo.actionResult.msg), null, 1.5f, 888);
            NotifyAnObserver("wash_to_new_equip_success", vo.listVO);
        }
    }
    #endregion
}
