/*
 * Manages the three counsellor slots: a pool of card renderers parented into drop cells, a list of
 * per-slot bonus entries, and a floating label that shows how much a slot's bonus changed. Slot
 * taps and card move or delete events record the slot and its current bonus in lastPos and
 * lastNum, then ask GeneralsModel to assign or clear a counsellor. When the model fires JunshiOn,
 * JuShiFormData rebuilds the cards from heroes with is_counsellor set and shows the difference
 * from the recorded bonus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneralsJuShiGridController : Script
{
    /// <summary>
    /// 3射击框
    /// </summary>
    private UIGeneralsDragDropSurface[] mCells;

    /// <summary>
    /// 当前将士列表排列
    /// </summary>
    private List<UIGeneralsDesignCardRenderer> mRenderers;
    private GlobalModel mGlobalModel;
    private GeneralsModel mGeneralsModel;
    
    private UIPanel mTextPanel;

    private UIListContent mListContent;
    /// <summary>
    /// lastNum is the bonus that slot lastPos showed before a change. lastPos is 1 to 3, or 0 when
    /// no gain label should follow the next refresh.
    /// </summary>
    private int lastNum = 0;
    private int lastPos = 0;
    /// <summary>
    /// Holds three entries in slot order after SetJunShiFormData, and is reused across refreshes.
    /// </summary>
    private ListCollection mListData;

    protected override void Start()
    {
        mRenderers = new List<UIGeneralsDesignCardRenderer>();
        mCells = GetComponentsInChildren<UIGeneralsDragDropSurface>();


        #region 事件处理
        for (int i = 0; i < mCells.Length; i++)
        {
            // Tapping a cell opens the picker, and the cell's GameObject name decides the slot.
            UIEventListener.Get(mCells[i].gameObject).onClick = ClickChooseOnJun;
        }
        #endregion

        mTextPanel = UnityHelper.Get<UIPanel>(transform, "TextPanel");
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
        // Removed again in OnDestroy.
        mGeneralsModel.AddObserver("JunshiOn", JuShiFormData);

        mListContent = UnityHelper.Get<UIListContent>(transform, "JunShiScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsJunShiItemRender", "Generals");

        mListData = new ListCollection();
        UpdateCell(mGlobalModel.JunshiList);

        base.Start();
    }

    /// <summary>
    /// 改变
    /// </summary>
    private void OnChangePosition(object data)
    {
        ASObject vo = data as ASObject;
        // Records the target slot's shown bonus before the request, so an entry num of "123" gives
        // lastNum 123. An empty slot, an entry without num, or pos 0 gives 0.
        lastPos = (int)vo["pos"];
        lastNum = lastPos <= 0 || mListData[lastPos - 1] == null || (mListData[lastPos - 1] as GeneralsJunShiData).num == null ? 0 : int.Parse((mListData[lastPos - 1] as GeneralsJunShiData).num);
        mGeneralsModel.RequestCounsellor((int)vo["hero_id"], (int)vo["pos"]);
    }

    /// <summary>
    /// 删除
    /// </summary>
    private void OnDeletePosition(object data)
    {
        ASObject vo = data as ASObject;
        // Clearing lastPos means the next refresh shows no gain label; the request sends pos 0 for
        // the hero.
        lastPos = 0;
        mGeneralsModel.RequestCounsellor((int)vo["hero_id"], 0);
    }

    /// <summary>
    /// 接受军师阵型信息后刷新数据
    /// </summary>
    private void JuShiFormData(object data)
    {
        // Rebuilds from the full hero list, keeping heroes whose slot number is above 0.
        List<HeroValue> mList = new List<HeroValue>();
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            if (mGlobalModel.Heros[i].is_counsellor > 0)
            {
                mList.Add(mGlobalModel.Heros[i]);
            }
        }
        UpdateCell(mList);
        if (lastPos <= 0)
        {
            return;
        }
        
        // lastPos is set by a slot tap or a drag; while it is 0 no gain is shown. A negative
        // difference is shown without a plus sign.
        int addCapcacity = (mListData[lastPos - 1] == null || (mListData[lastPos - 1] as GeneralsJunShiData).num == null ? 0 : int.Parse((mListData[lastPos - 1] as GeneralsJunShiData).num)) - lastNum;

        // For example, lastNum 100 and a new num of 123 give the slot label followed by ":+23"; a
        // zero difference shows ":0".
        string num = XmlModel.GetLanguage("generalsHeroPopu_type" + lastPos) + ":" + (addCapcacity <= 0 ? string.Empty : "+") + addCapcacity;
        // The label is green and placed 350 units left of the slot's cell, inside the text panel.
        UINewBattleLabel.Show(num, new Color(0f, 176f / 255f, 80f / 255f), mTextPanel.transform, new Vector3(mCells[lastPos - 1].transform.localPosition.x - 350f, mCells[lastPos - 1].transform.localPosition.y), 45, 2f);
    }

    #region 军师arrayCollection
    private ListCollection SetJunShiFormData(List<HeroValue> value)
    {
        // Clears and refills the shared collection, so the same object is returned each time.
        mListData.Clear();
        GeneralsJunShiData[] value2 = new GeneralsJunShiData[3];
        for (int i = 0; i < value.Count; i++)
        {
            GeneralsJunShiData mGeneralsJunShiData = new GeneralsJunShiData();
            XmlHero mXmlHeroModel = XmlModel.Get<XmlHero>(value[i].hero_id);
            mGeneralsJunShiData.isNum = value[i].is_counsellor;
            mGeneralsJunShiData.attribute = mXmlHeroModel.att_typeid == (int)GeneralsOutfitType.PhysicalAttack ? XmlModel.GetLanguage("generalsHeroPopu_physicalAttack") : XmlModel.GetLanguage("generalsHeroPopu_spellAttack");
            mGeneralsJunShiData.proportion = "5%";
            List<float> attribute = mGlobalModel.GetAllDataTypeNum(value[i]);
            switch (mGeneralsJunShiData.isNum)
            {
                case 1:
                    // The bonus is 5% of a floored attribute, floored again. Slot 1 reads
                    // attribute index 0, slot 2 index 2, slot 3 index 4. For example, 2471.6
                    // floors to 2471, times 0.05 is 123.55, stored as "123". Any other slot number
                    // leaves num null.
                    mGeneralsJunShiData.num = Mathf.FloorToInt(Mathf.FloorToInt(attribute[0]) * 0.05f).ToString();
                    break;
                case 2:
                    mGeneralsJunShiData.num = Mathf.FloorToInt(Mathf.FloorToInt(attribute[2]) * 0.05f).ToString();
                    break;
                case 3:
                    mGeneralsJunShiData.num = Mathf.FloorToInt(Mathf.FloorToInt(attribute[4]) * 0.05f).ToString();
                    break;
            }
            mGeneralsJunShiData.title = i + 1;
            mGeneralsJunShiData.hasData = true;
            // Entries land at their slot index, so input order does not matter. A later hero with
            // the same slot replaces an earlier one.
            if (mGeneralsJunShiData.isNum > 0)
            {
                value2[mGeneralsJunShiData.isNum - 1] = mGeneralsJunShiData;
            }
        }
        // Empty slots get placeholder entries with hasData false, so the loop adds three entries.
        for (int i = 0; i < 3; i++)
        {
            if (value2[i] == null)
            {
                GeneralsJunShiData mGeneralsJunShiData = new GeneralsJunShiData();
                mGeneralsJunShiData.hasData = false;
                mGeneralsJunShiData.isNum = i + 1;
                mGeneralsJunShiData.title = i + 1;
                value2[i] = mGeneralsJunShiData;
            }
            mListData.Add(value2[i]);
        }
        return mListData;
    }
    #endregion

    /// <summary>
    /// 更新/初始化卡牌
    /// </summary>
    /// <param name="heros"></param>
    public void UpdateCell(List<HeroValue> heros)
    {
        mListContent.DataProvider = SetJunShiFormData(heros);
        int heroCount = heros.Count;
        #region 创建实例并加到mRenderers
        // The pool grows or shrinks to one renderer per hero, and surplus renderers are destroyed
        // from the end.
        int rendererCount = mRenderers.Count;
        if (rendererCount > heroCount)
        {
            for (int i = rendererCount - 1; i >= heroCount; i--)
            {
                UIGeneralsDesignCardRenderer item = mRenderers[i];
                UnityEngine.Object.Destroy(item.gameObject);
                mRenderers.RemoveAt(i);
            }
        }
        else
        {
            GameObject original = AssetManager.LoadAtModule("GeneralsDesignCardItemRenderer", "Generals");
            for (int i = rendererCount; i < heroCount; i++)
            {
                GameObject mGameObject = GameObject.Instantiate(original);
                UIGeneralsDesignCardRenderer item = mGameObject.GetComponent<UIGeneralsDesignCardRenderer>();
                item.transform.localPosition = new Vector3(-5, 5, 0);
                // New cards report moves to OnChangePosition and removals to OnDeletePosition.
                item.eventHandler = OnChangePosition;
                item.deleteEventHandler = OnDeletePosition;
                mRenderers.Add(item);
            }
        }
        #endregion

        // Cells are cleared first so that a slot left empty holds no stale card reference.
        for (int i = 0; i < mCells.Length; i++)
        {
            mCells[i].itemRenderer = null;
        }

        #region 为射击位置依次填入当前军师
        for (int i = 0; i < heros.Count; i++)
        {
            // Each hero's is_counsellor picks its cell, so every hero passed in needs a value from
            // 1 to the cell count. Renderer i is rebound to hero i.
            UIGeneralsDragDropSurface mDragSurface = mCells[heros[i].is_counsellor - 1];
            mRenderers[i].transform.parent = mDragSurface.transform;
            mRenderers[i].transform.localPosition = Vector3.zero;
            mRenderers[i].transform.localScale = Vector3.one;
            mRenderers[i].dataId = heros[i].hero_id;
            mRenderers[i].CommitData();
            mDragSurface.itemRenderer = mRenderers[i].gameObject;
        }
        #endregion
    }

    /// <summary>
    /// 未装配点击跳转研发
    /// </summary>
    /// <param name="go"></param>
    private void ClickChooseOnJun(GameObject go)
    {
        if (go != null)
        {
            switch (go.name)
            {
                // Each case records the slot and its shown bonus the same way OnChangePosition
                // does, then opens the picker with that slot's current hero, or null. Other names
                // do nothing.
                case "Cell1":
                    lastPos = 1;
                    lastNum = mListData[0] == null || (mListData[0] as GeneralsJunShiData).num == null ? 0 : int.Parse((mListData[0] as GeneralsJunShiData).num);
                    GeneralsJunShiHeroPopup.Show(1, GetHeroData(1));
                    break;
                case "Cell2":
                    lastPos = 2;
                    lastNum = mListData[1] == null || (mListData[1] as GeneralsJunShiData).num == null ? 0 : int.Parse((mListData[1] as GeneralsJunShiData).num);
                    GeneralsJunShiHeroPopup.Show(2, GetHeroData(2));
                    break;
                case "Cell3":
                    lastPos = 3;
                    lastNum = mListData[2] == null || (mListData[2] as GeneralsJunShiData).num == null ? 0 : int.Parse((mListData[2] as GeneralsJunShiData).num);
                    GeneralsJunShiHeroPopup.Show(3, GetHeroData(3));
                    break;
            }
        }
    }

    private GeneralsItemValue GetHeroData(int pos)
    {
        // Returns the first collection entry in that slot, or null when the slot is empty.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
        {
            if ((mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.is_counsellor == pos)
            {
                return mGlobalModel.mHeroCollection[i] as GeneralsItemValue;
            }
        }
        return null;
    }

    private void OnDestroy()
    {
        // Clears the static drag reference so it does not keep pointing at a card from this
        // destroyed view.
        UIGeneralsDesignCardRenderer.LastDragItem = null;
        if (mGeneralsModel != null)
        {
            mGeneralsModel.RemoveObserver("JunshiOn", JuShiFormData);
        }
    }
}
