/*
 * Runs the formation grid of hero slots: it keeps one draggable card per deployed hero, parents
 * each card under the cell its pos selects, and turns clicks on cells or cards into
 * position-change or counsellor requests on GeneralsModel. Shared state lives in GlobalModel
 * (selected hero, hero collection, deployed list, current form id) and in nullPosition, which
 * remembers an empty slot that was clicked while no hero was selected. Start must run first: it
 * fills mCells, registers the model observers and lays out the first grid, and OnDestroy removes
 * those observers. Each cell's glow sprites are recomputed by changeHeroSlotLight and cleared by
 * changePositionBack.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 将领列表控制器
/// </summary>
public class GeneralsGridController : Script
{
    //格子的数组
    private UIGeneralsDragDropSurface[] mCells;

    //拖曳的图片数组
    private List<UIGeneralsDesignCardRenderer> mRenderers;

    //数据Model
    private GlobalModel mGlobalModel;

    //武将页面Model
    private GeneralsModel mModel;

    //拖动
    private UIPanel mDragPanel;

    //下阵武将
    private UIButton mBtnHeroDown;

    //undo操作，还原图标位置
    private int nullPosition = 0;

    //一键布阵
    private UIButton mBtnAutoLineup;

    /// <summary>
    /// The order of steps matters: mRenderers and mCells must exist before UpdateCell runs, and
    /// mBtnAutoLineup must be fetched before OnUpdateTabItemRenderer uses it.
    /// </summary>
    protected override void Start()
    {
        mRenderers = new List<UIGeneralsDesignCardRenderer>();
        // Cells are kept in child order. UpdateCell indexes them by a hero's pos, and the
        // empty-cell branch of OnClickCell indexes them by position - 1, so the hierarchy order
        // has to match the slot numbering.
        mCells = GetComponentsInChildren<UIGeneralsDragDropSurface>();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("ON_UPDATE_TAB_ITEM_RENDERER", OnUpdateTabItemRenderer);

        mModel = ModelManager.GetModel<GeneralsModel>();
        mModel.AddObserver("HasSelectHero", changeHeroSlotLight);//刷新上阵武将位置的光效
        mModel.AddObserver("UpdateFrame", changePositionBack);//刷新上阵武将位置的光效回退，进入伙伴其他页面会回退

        mDragPanel = UnityHelper.Get<UIPanel>(transform, "DragPanel");

        mBtnHeroDown = UnityHelper.GetButton(transform, "Button/Fire");
        mBtnAutoLineup = UnityHelper.GetButton(transform, "Button/Lineup");

        EventDelegate.Add(mBtnHeroDown.onClick, OnClickDown);
        EventDelegate.Add(mBtnAutoLineup.onClick, OnClickLineup);

        UnityHelper.GetLabel(mBtnHeroDown, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_junShiDown");
        UnityHelper.GetLabel(mBtnAutoLineup, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_yijianbuzhen");

        // The Down button starts enabled only when a hero is already selected and its isOn is set.
        if (mGlobalModel.selectHero != null)
        {
            mBtnHeroDown.isEnabled = mGlobalModel.selectHero.isOn;
        }
        else
        {
            mBtnHeroDown.isEnabled = false;
        }

        UpdateCell(mGlobalModel.mXmlHeroValue);

        // Called with null so the marker on the auto-lineup button is correct from the start.
        // Later updates arrive through the ON_UPDATE_TAB_ITEM_RENDERER observer.
        OnUpdateTabItemRenderer(null);

        base.Start();
    }

    #region 一键布阵小红点
    /// <summary>
    /// 刷新一键布阵按钮响应
    /// </summary>
    /// <param name="data"></param>
    private void OnUpdateTabItemRenderer(object data)
    {
        // Adds the flag marker when the formation flag is set and removes it otherwise, so
        // repeated calls keep the button in sync with the flag.
        if (mGlobalModel.isGeneralsFormationFlag)
        {
            CityController.AddFlag(mBtnAutoLineup.transform, 65, 25, "flag", 0, false);
        }
        else
        {
            CityController.RemoveFlag(mBtnAutoLineup.transform, false);
        }
    }
    #endregion

    /// <summary>
    /// 改变上阵位置
    /// </summary>
    private void OnChangePosition(object data)
    {
        // Expects an ASObject carrying hero_id, pos and isAdd. Both the move handler and the
        // delete handler of a card land here, and isAdd tells DoChangePosition which of the two
        // cases it is.
        ASObject asObject = data as ASObject;
        mModel.DoChangePosition((int)asObject["hero_id"], (int)asObject["pos"], (int)asObject["isAdd"], mGlobalModel.currentFormId);//统一设置上阵位置
    }

    /// <summary>
    /// 开始拖动
    /// </summary>
    private void OnStartDrag()
    {
        // Hides DragPanel while a card is being dragged. OnEndDrag shows it again.
        mDragPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 拖动结束
    /// </summary>
    private void OnEndDrag()
    {
        mDragPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 更新上阵武将模型
    /// </summary>
    /// <param name="heros"></param>
    public void UpdateCell(List<XmlHero> heros)
    {
        // Resizes the renderer pool to match the hero count before laying it out. For example, 5
        // renderers and 3 heroes destroys indices 4 and 3, while 2 renderers and 4 heroes creates
        // 2 more.
        int count = heros.Count;
        int rendererCount = mRenderers.Count;

        if (rendererCount > count)
        {
            // Removes from the back so that RemoveAt never shifts an index the loop has yet to
            // visit.
            for (int i = rendererCount - 1; i >= count; i--)
            {
                Destroy(mRenderers[i].gameObject);
                mRenderers.RemoveAt(i);
            }
        }
        else
        {
            // The prefab is also loaded when the counts are already equal, but then the loop below
            // runs zero times.
            GameObject prefab = AssetManager.LoadAtModule("GeneralsDesignCardItemRenderer", "Generals");

            for (int i = rendererCount; i < count; i++)
            {
                GameObject go = (GameObject)Instantiate(prefab);
                UIGeneralsDesignCardRenderer renderer = go.GetComponent<UIGeneralsDesignCardRenderer>();
                renderer.transform.localPosition = Vector3.zero;
                renderer.eventHandler = OnChangePosition;
                renderer.startDrag = OnStartDrag;
                renderer.endDrag = OnEndDrag;
                // Deleting a card goes through the same handler as moving it. The ASObject it
                // sends decides whether the hero is added or removed.
                renderer.deleteEventHandler = OnChangePosition;

                mRenderers.Add(renderer);
            }
        }

        // Every cell is emptied first, so a cell whose hero left or moved stays empty. onClick is
        // assigned rather than added to, so calling UpdateCell again does not stack handlers.
        for (int i = 0; i < mCells.Length; ++i)
        {
            mCells[i].itemRenderer = null;//初始化circle
            UIEventListener.Get(mCells[i].gameObject).onClick = OnClickCell;
        }

        for (int i = 0; i < heros.Count; i++)
        {
            // pos is used here as a zero-based cell index, while OnClickDown sends pos + 1 as the
            // slot position. A pos outside 0..mCells.Length-1 throws.
            UIGeneralsDragDropSurface cell = mCells[heros[i].pos];
            // After reparenting, the local position and scale are reset so the card sits centred
            // at unit scale inside its new cell.
            mRenderers[i].transform.parent = cell.transform;
            mRenderers[i].transform.localPosition = Vector3.zero;
            mRenderers[i].transform.localScale = Vector3.one;
            mRenderers[i].dataId = heros[i].id;
            // dataId must be set before CommitData so the card shows the right hero.
            mRenderers[i].CommitData();

            cell.itemRenderer = mRenderers[i].gameObject;
        }

        if (mGlobalModel.selectHero != null)//判断武将是否被点击,第一次进入没点击过是不会有上阵位置发光的
        {
            changeHeroSlotLight(null);
        }
    }

    /// <summary>
    /// 点击切换武将
    /// </summary>
    /// <param name="surface"></param>
    private void OnClickCell(GameObject surface)
    {
        // Either component can be missing. When a hero is selected, a click on a card is resolved
        // through the card's parent cell, while the other branches use point directly.
        UIGeneralsDragDropSurface point = surface.GetComponent<UIGeneralsDragDropSurface>();
        UIGeneralsDesignCardRenderer item = surface.GetComponent<UIGeneralsDesignCardRenderer>();
        //是否选中武将需要上阵
        if (mGlobalModel.selectHero != null)
        {
            //如选中是空位
            if (point != null || item != null)//选小卡头像和上阵武将位
            {
                //从itemRenderer点出来，没有父类，找父类
                if (point == null)
                {
                    int parentPoint = item.transform.parent.GetComponent<UIGeneralsDragDropSurface>().position;
                    // Positions above 20 go to RequestCounsellor with 20 subtracted, so 23 becomes
                    // slot 3. Lower positions go to DoChangePosition with isAdd 1.
                    if (parentPoint > 20)
                    {
                        mModel.RequestCounsellor(mGlobalModel.selectHero.hero.hero_id, parentPoint - 20);
                    }
                    else
                    {
                        mModel.DoChangePosition(mGlobalModel.selectHero.hero.hero_id, parentPoint, 1, mGlobalModel.currentFormId);
                    }
                }
                else
                {
                    int pointPosition = point.position;

                    if (pointPosition > 20)
                    {
                        mModel.RequestCounsellor(mGlobalModel.selectHero.hero.hero_id, pointPosition - 20);
                    }
                    else if (mGlobalModel.selectHero.hero.is_counsellor > 0)
                    {
                        // A selected hero whose is_counsellor is above 0 gets a message instead of
                        // a request for a position of 20 or less.
                        LabelAlert.Show(XmlModel.GetLanguage("6_6"), null, 1.5f, 888);
                    }
                    else if (point.itemRenderer != null &&
                        mGlobalModel.selectHero.hero.hero_id == point.itemRenderer.GetComponent<UIGeneralsDesignCardRenderer>().dataId)
                    {
                        // When the cell already holds the selected hero, only a message is shown
                        // and no request is sent.
                        LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_dangqian"), null, 1.5f, 888);
                    }
                    else
                    {
                        mModel.DoChangePosition(mGlobalModel.selectHero.hero.hero_id, point.position, 1, mGlobalModel.currentFormId);
                    }
                }
            }
            // Once a hero was selected, every collection item loses isLight, and UpdateItem pushes
            // each change to the list.
            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
            {
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
                mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[i]);//切换回被选中的武将被点亮
            }
        }
        else if (point.itemRenderer != null)//判断该点是否含有武将
        {
            // With no hero selected, a click on an occupied cell makes that cell's hero the
            // selection. Light is shown on "can" cells that are empty or hold another hero;
            // selectHero is null here, so the comparison is against 0.
            for (int i = 0; i < mCells.Length; ++i)
            {
                UnityHelper.GetSprite(mCells[i].transform, "Panel/Light").gameObject.SetActive(
                     mCells[i].GetComponent<UISprite>().spriteName == "can" &&
                     (mCells[i].itemRenderer == null ||
                     (mCells[i].itemRenderer != null && mCells[i].itemRenderer.GetComponent<UIGeneralsDesignCardRenderer>().dataId != (mGlobalModel.selectHero != null ? mGlobalModel.selectHero.hero.hero_id : 0))));
                //关闭武将位置的光效
                UnityHelper.GetSprite(mCells[i].transform, "Panel/Highlight").gameObject.SetActive(false);
            }

            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)//关闭未上阵武将的可选中状态
            {
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
                mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[i]);

                // The collection item whose hero_id matches the card's dataId is marked selected
                // and becomes selectHero. Its cell switches from Light to Highlight, and the Down
                // button is enabled.
                if ((mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id == point.itemRenderer.GetComponent<UIGeneralsDesignCardRenderer>().dataId)
                {
                    (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;

                    UnityHelper.GetSprite(point.transform, "Panel/Highlight").gameObject.SetActive(true);
                    UnityHelper.GetSprite(point.transform, "Panel/Light").gameObject.SetActive(false);

                    mGlobalModel.selectHero = (mGlobalModel.mHeroCollection[i] as GeneralsItemValue);
                    mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[i]);

                    mBtnHeroDown.isEnabled = true;
                }
            }
        }
        else
        {
            // With no hero selected, a click on an empty cell remembers its one-based position in
            // nullPosition, where 0 means none. The highlight moves from the previously remembered
            // cell, and every list item is lit so a hero can be picked for this slot.
            if (nullPosition != 0)
            {//取消有点击过的位置高亮
                UnityHelper.GetSprite(mCells[nullPosition - 1].transform, "Panel/Highlight").gameObject.SetActive(false);
            }
            UnityHelper.GetSprite(mCells[point.position - 1].transform, "Panel/Highlight").gameObject.SetActive(true);
            nullPosition = point.position;

            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
            {
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = true;
                mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[i]);
            }
        }
    }

    /// <summary>
    /// 点击下阵武将
    /// </summary>
    private void OnClickDown()
    {
        for (int i = 0; i < mGlobalModel.mXmlHeroValue.Count; i++)
        {
            // Finds the deployed entry of the selected hero, or of the first collection item when
            // nothing is selected, and sends DoChangePosition with isAdd 0 and slot pos + 1.
            if (mGlobalModel.mXmlHeroValue[i].id ==
                (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id)
            {//确保下阵的时候位置正确

                mModel.DoChangePosition(
                    (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id,
                    mGlobalModel.mXmlHeroValue[i].pos + 1, 0,
                    mGlobalModel.currentFormId);
            }
        }
    }

    /// <summary>
    /// 一键布阵
    /// </summary>
    private void OnClickLineup()
    {
        mModel.DoAutoLineup(mGlobalModel.currentFormId);
    }

    /// <summary>
    /// 发光武将上阵位置
    /// </summary>
    private void changeHeroSlotLight(object data)//选择武将-所以武将位置发光
    {
        // With no pending empty slot, only the glows are refreshed. Highlight marks the cell
        // holding the selected hero; Light marks "can" cells without Highlight that are empty or
        // hold a different hero.
        if (nullPosition == 0)
        {
            for (int i = 0; i < mCells.Length; ++i)
            {
                //判断青黄选中光效开启
                UnityHelper.GetSprite(mCells[i].transform, "Panel/Highlight").gameObject.SetActive(
                    mCells[i].itemRenderer != null && mCells[i].itemRenderer.GetComponent<UIGeneralsDesignCardRenderer>().dataId ==
                        (mGlobalModel.selectHero != null ? mGlobalModel.selectHero.hero.hero_id : 0));

                //开启武将位置的光效(空并且没被选中)
                UnityHelper.GetSprite(mCells[i].transform, "Panel/Light").gameObject.SetActive(
                    mCells[i].GetComponent<UISprite>().spriteName == "can" &&
                    !UnityHelper.GetSprite(mCells[i].transform, "Panel/Highlight").gameObject.activeSelf &&
                    (mCells[i].itemRenderer == null ||
                    (mCells[i].itemRenderer != null && mCells[i].itemRenderer.GetComponent<UIGeneralsDesignCardRenderer>().dataId != (mGlobalModel.selectHero != null ? mGlobalModel.selectHero.hero.hero_id : 0))));
            }

            // The Down button follows isOn of the selected hero, or of the first collection item
            // when nothing is selected.
            mBtnHeroDown.isEnabled = (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue).isOn;
        }
        else
        {
            // When a slot is pending, the selected hero is placed into it. nullPosition is reset
            // before the request so that any later call takes the glow branch instead of placing
            // the hero again.
            int targetPosition = nullPosition;
            nullPosition = 0;
            mModel.DoChangePosition(mGlobalModel.selectHero.hero.hero_id, targetPosition, 1, mGlobalModel.currentFormId);
        }
    }

    /// <summary>
    /// undo刷新上阵武将位置的光效回退
    /// </summary>
    /// <param name="data"></param>
    private void changePositionBack(object data)
    {
        // Turns off both glows on every cell, disables Down and forgets the pending slot, so no
        // placement carries over.
        for (int i = 0; i < mCells.Length; ++i)
        {
            //关闭武将位置的光效
            UnityHelper.GetSprite(mCells[i].transform, "Panel/Highlight").gameObject.SetActive(false);
            UnityHelper.GetSprite(mCells[i].transform, "Panel/Light").gameObject.SetActive(false);
        }

        mBtnHeroDown.isEnabled = false;
        nullPosition = 0;
    }

    /// <summary>
    /// 释放时，防止出现木有移除事件。
    /// </summary>
    private void OnDestroy()
    {
        // Resets the static LastDragItem that is shared by the card renderers.
        UIGeneralsDesignCardRenderer.LastDragItem = null;

        // Both models are assigned in Start, so the null checks cover a grid destroyed before
        // Start ran.
        if (mModel != null)
        {
            mModel.RemoveObserver("HasSelectHero", changeHeroSlotLight);//刷新上阵武将位置的光效
            mModel.RemoveObserver("UpdateFrame", changePositionBack);//刷新上阵武将位置的光效回退
        }

        if(mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("ON_UPDATE_TAB_ITEM_RENDERER", OnUpdateTabItemRenderer);
        }
    }
}
