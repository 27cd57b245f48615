/*
 * Hero card that sits in a UIGeneralsDragDropSurface slot and can be dragged to another slot or
 * onto a hero head. On release it moves into the target slot, swapping with any occupant, tweens
 * cards to their slot origin and reports an ASObject of hero_id, pos and isAdd through
 * eventHandler; a drop on a UIGeneralsHeadRenderer reports through deleteEventHandler instead.
 * Slot numbers above 20 form a second group addressed as the number minus 20. Initialize is shared
 * by Start and CommitData, so data may be committed before Start runs.
 */
using UnityEngine;
using System;

public class UIGeneralsDesignCardRenderer : UIDragDropItem
{
    /// <summary>
    /// Set at every drag start; static, so it names the latest card dragged by any instance.
    /// </summary>
    public static UIGeneralsDesignCardRenderer LastDragItem;

    GlobalModel mModel;
    GeneralsModel mGeneralsModel;
    private UISprite body;
    private UILabel mName;

    public EventHandler eventHandler;
    public EventHandler deleteEventHandler;
    public VoidEventHandler startDrag;
	public VoidEventHandler endDrag;

	/// <summary>
	/// Hero id shown by this card; CommitData and the click and drop handlers all read it.
	/// </summary>
	public int dataId;
    private bool mIsInitialize;
    private UISprite mSpBorder;
    protected override void Start ()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
    }

    protected virtual void Initialize()
    {
        // The base Start runs here, once, because both callers check mIsInitialize first.
        base.Start();
       
        mModel = ModelManager.GetModel<GlobalModel> ();
        mGeneralsModel = ModelManager.GetModel<GeneralsModel> ();
        body = UnityHelper.GetSprite (transform,"Body");
        mName = UnityHelper.GetLabel(transform, "Name");
        UIEventListener.Get(gameObject).onClick = ClickItem;
        mIsInitialize = true;
        mSpBorder = UnityHelper.GetSprite(transform, "Border/Sprite");
    }

    protected override void OnDragDropStart ()
    {
        LastDragItem = this;
        if (startDrag != null) {
            startDrag ();
        }
        base.OnDragDropStart ();
    }
    protected override void OnDragDropRelease (GameObject surface)
    {
        // mParent is the slot the card was dragged from. The target is the surface hit or, failing
        // that, its parent, since the hit may be a child of a slot.
        UIGeneralsDragDropSurface positionC = mParent.GetComponent<UIGeneralsDragDropSurface> ();
      
        UIGeneralsDragDropSurface positionE = null;
        UIGeneralsHeadRenderer headE = null;
        if (surface != null) {
            positionE = surface.GetComponent<UIGeneralsDragDropSurface> ();
            if (positionE == null && surface.transform.parent != null) {
                positionE = surface.transform.parent.GetComponent<UIGeneralsDragDropSurface> ();
            }
        }

        if (positionE != null) {
            // Occupied target: the two cards trade parents, both tween to their new slot origin,
            // and the slots' itemRenderer references are swapped. Empty target: the card moves
            // over and the source slot is cleared.
            if (positionE.itemRenderer != null) {
                transform.parent = positionE.transform;
                positionE.itemRenderer.transform.parent = positionC.transform;

                AdjustPosition (positionC.itemRenderer);
                AdjustPosition (positionE.itemRenderer);

                GameObject temp = positionC.itemRenderer;
                positionC.itemRenderer = positionE.itemRenderer;
                positionE.itemRenderer = temp;
            } else {
                transform.parent = positionE.transform;
                AdjustPosition (positionC.itemRenderer);
                positionE.itemRenderer = positionC.itemRenderer;
                positionC.itemRenderer = null;
            }
            // Only a change of slot is reported. Example: slot 23 sends pos 3 with isAdd -1, slot
            // 5 sends pos 5 with isAdd 1; slot 20 falls in the second case.
            if (eventHandler != null && positionC.position != positionE.position) {
                ASObject obj = new ASObject ();
                if (positionE.position > 20){
                    obj ["hero_id"] =dataId ;
                    obj ["pos"] = positionE.position -20 ;
                    obj ["isAdd"] = -1 ;
                }else{
                    obj ["hero_id"] = dataId ;
                    obj ["pos"] = positionE.position ;
                    obj ["isAdd"] = 1 ;
                }
                  eventHandler (obj);
                   
            }

        } else {
            if (surface != null) {
                headE = surface.GetComponent<UIGeneralsHeadRenderer>();
            }
            // Dropped on a head: a card from a slot below 20 sends its pos with isAdd 0, any other
            // sends pos 0 with isAdd -1. In every non-slot case the card tweens back to its own
            // slot.
            if (headE != null) {
                ASObject obj = new ASObject ();
                obj["hero_id"] = dataId;
                if (positionC.position < 20) {
                    obj["pos"] = positionC.position;
                    obj ["isAdd"] = 0;
                }else{
                    obj["pos"] = 0;
                    obj ["isAdd"] = -1;
                }      
                deleteEventHandler(obj);
            }
            AdjustPosition(positionC.itemRenderer);
        }

        // The library's cached collider is turned back on after the drag.
        if (mCollider != null) {
            mCollider.enabled = true;
        }
        if (endDrag != null) {
			endDrag ();
		}

    }
    private void AdjustPosition(GameObject go)
    {
        if (go != null)
        {

            // Reuses or adds a TweenPosition and replays it from the current local position to the
            // slot origin over 0.2 seconds.
            TweenPosition tp = go.GetComponent<TweenPosition>();
            if (tp == null)
            {
                tp = go.AddComponent<TweenPosition>();
            }
            tp.from = go.transform.localPosition;
            tp.to=Vector3.zero;
            tp.duration = 0.2f;
            tp.ResetToBeginning ();
            tp.enabled = true;
        }
    }

    public void CommitData()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
        XmlHero xml = XmlModel.Get<XmlHero>(dataId);
        body.spriteName = "h"+dataId.ToString();
        mName.text = xml.name;
        // Border follows the matching hero's star in the collection: 3 or less gives item_slot3, 7
        // gives item_slot6, others use the star, so 5 gives item_slot5. There is no break, so a
        // later match overrides; with none the border is unchanged.
        for (int i = 0; i < mModel.mHeroCollection.Count; i++) {
            if((mModel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id==dataId)
            {
                if((mModel.mHeroCollection[i] as GeneralsItemValue).hero.star<=3)
                {
                    mSpBorder.spriteName = "item_slot3";
                }else if((mModel.mHeroCollection[i] as GeneralsItemValue).hero.star==7)
                {
                    mSpBorder.spriteName ="item_slot6";
                }else
                {
                    mSpBorder.spriteName = "item_slot"+(mModel.mHeroCollection[i] as GeneralsItemValue).hero.star;
                }
            }
        }
    }

    void ClickItem (GameObject go)
    {
        // Starts as an empty value, kept if no hero in the collection matches dataId.
        GeneralsItemValue itemData = new GeneralsItemValue ();
        for (int i = 0; i < mModel.mHeroCollection.Count; i++) {
            if((mModel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id==dataId)
            {
                itemData = mModel.mHeroCollection[i] as GeneralsItemValue;
                break;
            }
        }
        // The enclosing slot picks the popup: above 20 opens GeneralsJunShiHeroPopup with the slot
        // number minus 20, otherwise GeneralsHeroPopup with the model's current hero item.
        if(go.GetComponentInParent<UIGeneralsDragDropSurface>().position >20)
        {
            GeneralsJunShiHeroPopup.Show(go.GetComponentInParent<UIGeneralsDragDropSurface>().position-20,itemData);
        }else{
            GeneralsHeroPopup.Show (mGeneralsModel.mCurHeroItem, itemData);
        }
    }
}
