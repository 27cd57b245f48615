/*
 * Places family member cards on a grid of drop slots and turns slot clicks into selection
 * highlights or position-change requests. UpdateCell resizes a pool of card renderers to match the
 * given array, then parents card i under the slot whose index is that entry's Pos. Clicks are read
 * against the FamilyTianxiaChangePopup on this object's parent, which must exist: while its
 * nowSelectedId is 0 a click selects or lights slots, otherwise it sends a move to the family
 * model.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyGridController : MonoBehaviour
{
    /// <summary>
    /// Drop slots gathered once from the children; a slot's array index is the Pos value that
    /// UpdateCell uses to place a card.
    /// </summary>
    private UIGeneralsDragDropSurface[] mMembers;
    /// <summary>
    /// Card renderers reused across UpdateCell calls; entry i shows the hero at index i of the last
    /// array passed in.
    /// </summary>
    private List<UIFamilyDesignCardRenderer> mRenderers;
    private FamilyModel mFamilyModel;
    private UIPanel mDragPanel;
    /// <summary>
    /// Lets UpdateCell run setup itself when called before Unity's Start, while the later Start
    /// call does nothing.
    /// </summary>
    private bool isStart = false;

    void Start()
    {
        if (isStart == false)
        {
            mRenderers = new List<UIFamilyDesignCardRenderer>();
            mMembers = GetComponentsInChildren<UIGeneralsDragDropSurface>();
            mFamilyModel = ModelManager.GetModel<FamilyModel>();
            mDragPanel = UnityHelper.Get<UIPanel>(transform, "DragPanel");
            isStart = true;
        }
    }

    void OnChangePosition(object data)
    {
        ASObject resData = data as ASObject;
        mFamilyModel.RequestTianxiaChangePos((int)resData["oldUserid"], (int)resData["chargeNewPos"], (int)resData["flag"]);
    }

    //开始拖动的时候需要隐藏掉拖动的panel
    void OnStartDrag()
    {
        mDragPanel.gameObject.SetActive(false);

    }

    //结束拖动重新打开拖动panel
    void OnEndDrag()
    {
        mDragPanel.gameObject.SetActive(true);
    }

    public void UpdateCell(BattleTeamMemberListValue[] heros)
    {
        if (isStart == false)
        {
            Start();
        }

        // The pool is trimmed from the end or topped up so its size equals heros.Length, e.g. 5
        // renderers and 2 heroes destroys indices 4 and 3, while 3 renderers and 5 heroes
        // instantiates 2 more.
        int itemLength = heros.Length;

        int renderLength = mRenderers.Count;
        if (renderLength > itemLength)
        {
            for (int i = renderLength - 1; i >= itemLength; i--)
            {
                GameObject.Destroy(mRenderers[i].gameObject);
                mRenderers.RemoveAt(i);
            }
        }
        else
        {
            // Loaded even when the counts are equal; the loop then adds nothing.
            GameObject prefab = AssetManager.LoadAtModule("FamilyDesignCardItemRenderer", "Family");
            for (int i = renderLength; i < itemLength; i++)
            {
                GameObject go = Instantiate(prefab) as GameObject;
                UIFamilyDesignCardRenderer render = go.GetComponent<UIFamilyDesignCardRenderer>();
                render.transform.localPosition = new Vector3(-5, 5, 0);
                mRenderers.Add(render);
            }
        }

        // Every slot is cleared first so a slot emptied by this update no longer points at an old
        // card; assigning onClick with = keeps repeated updates from stacking handlers.
        for (int i = 0; i < mMembers.Length; i++)
        {
            mMembers[i].itemRenderer = null;
            UIEventListener.Get(mMembers[i].gameObject).onClick = OnClickMember;
        }

        for (int i = 0; i < heros.Length; i++)
        {
            // Pos must be a valid index into mMembers; two entries with the same Pos are both
            // parented to that slot and its itemRenderer keeps the later card.
            UIGeneralsDragDropSurface drag = mMembers[heros[i].Pos];

            mRenderers[i].transform.parent = drag.transform;
            mRenderers[i].transform.localPosition = Vector3.zero;
            mRenderers[i].transform.localScale = Vector3.one;

            mRenderers[i].user_id = heros[i].User_id;
            mRenderers[i].pos = heros[i].Pos;
            mRenderers[i].avatar_id = heros[i].AvatarID;
            mRenderers[i].Nickname = heros[i].Nickname;
            mRenderers[i].level = heros[i].Level;
            mRenderers[i].SetData();
            drag.itemRenderer = mRenderers[i].gameObject;
        }

        ResetLightAndSelect();
    }

    //关闭所有的选框
    void ResetLightAndSelect()
    {
        for (int i = 0; i < mMembers.Length; i++)
        {
            UnityHelper.GetObject(mMembers[i].gameObject.transform, "Select").SetActive(false);
            UnityHelper.GetObject(mMembers[i].gameObject.transform, "Light").SetActive(false);
        }
    }

    /// <summary>
    /// GetComponentInChildren finds the card parented under the clicked slot, so item is null for
    /// an empty slot; highlights are reset before new ones are set.
    /// </summary>
    void OnClickMember(GameObject go)
    {
        UIGeneralsDragDropSurface drag = go.GetComponent<UIGeneralsDragDropSurface>();
        UIFamilyDesignCardRenderer item = go.GetComponentInChildren<UIFamilyDesignCardRenderer>();
        ResetLightAndSelect();

        //没有选择要添加的人
        if (gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().nowSelectedId == 0)
        {
            if(item == null)//点到空白点位
            {
                //设置光效
                gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().SetTopLight(drag.position);
            }
            else//点到有人的点位
            {
                gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().nowSelectedId = item.user_id;
                gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().isAdd = false;
                //设置选中框
                gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().SetTopSelected(item.user_id);
                //设置删除按钮为亮
                gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().SetDeleteBtnState(true);
                //设置除了选中人以外的点位为亮“你可以将ta安排至XX阵容”
                SetAllLight(item.user_id);
            }
            //设置天下会的选框
            UnityHelper.GetObject(go.transform, "Select").SetActive(true);
                
        }
        else//已选择要添加的人
        {
            //已经添加过的人
            if(gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().isAdd == true)
            {
                // Flag 3 is sent when the popup's isAdd is true and 1 otherwise, together with the
                // chosen user id and this slot's position.
                mFamilyModel.RequestTianxiaChangePos(
                    gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().nowSelectedId, 
                    drag.position, 
                    3);
            }
            else//未添加的人
            {
                mFamilyModel.RequestTianxiaChangePos(
                    gameObject.transform.parent.GetComponent<FamilyTianxiaChangePopup>().nowSelectedId,
                    drag.position,
                    1);
            }
        }
    }

    //设置除了选中人以外的点位为亮“你可以将ta安排至XX阵容”
    public void SetAllLight(int selectedID)
    {
        // Lights every slot, and turns Select on only where the slot's own GameObject carries a
        // card renderer whose user_id equals selectedID.
        for(int i = 0; i < mMembers.Length; i++)
        {
            UnityHelper.GetObject(mMembers[i].gameObject.transform, "Light").SetActive(true);
            if(mMembers[i].gameObject.GetComponent<UIFamilyDesignCardRenderer>() != null && mMembers[i].gameObject.GetComponent<UIFamilyDesignCardRenderer>().user_id == selectedID)
            {
                UnityHelper.GetObject(mMembers[i].gameObject.transform, "Select").SetActive(true);
            }
            else
            {
                UnityHelper.GetObject(mMembers[i].gameObject.transform, "Select").SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        // Clears the static drag reference so it does not keep pointing at a card from this
        // destroyed grid.
        UIFamilyDesignCardRenderer.LastDragItem = null;
    }
}
