/*
 * Lets a hero head be dragged onto a formation slot, or onto a card in one, and turns the drop
 * into a GeneralsModel request. Drag start stores the head's data in val; release resolves the
 * target slot number and either calls RequestCounsellor or changes a formation position.
 */
using UnityEngine;
public class UIGeneralsHeadDragRenderer : UIDragDropItem
{
	/// <summary>
	/// Static, so it holds the data of whichever head last started a drag in any instance; release
	/// reads it.
	/// </summary>
	static GeneralsItemValue val;
	private GeneralsModel mModel;
    GlobalModel mGlobalModel;
    protected override void Start()
    {
        mModel = ModelManager.GetModel<GeneralsModel> ();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        base.Start();
    }

    protected override void OnDragStart ()
	{
        UIGeneralsHeadRenderer head = GetComponent<UIGeneralsHeadRenderer>();
        val = head.Data as GeneralsItemValue;
        base.OnDragStart();

	}

	protected override void OnDragDropRelease (GameObject surface)
	{
		// The base release runs first, whatever the target.
		base.OnDragDropRelease (surface);

        // surface is null when the head is released over empty space.
        if (surface == null) return;
        UIGeneralsDragDropSurface position = surface.GetComponent<UIGeneralsDragDropSurface>();
        UIGeneralsDesignCardRenderer itemData = surface.GetComponent<UIGeneralsDesignCardRenderer>();


        if (position != null || itemData != null) {
            // Dropped on a card, the slot number comes from the card's parent surface.
            if(position == null)
            {
                 int posiNow =itemData.transform.parent.GetComponent<UIGeneralsDragDropSurface>().position;
                // Above 20 goes to RequestCounsellor with the number minus 20, so 22 sends 2. At
                // 20 or below, a hero with is_counsellor set gets the 6_6 notice instead of a
                // move; others move into the slot under the current form id.
                if(posiNow >20){

                    mModel.RequestCounsellor(val.hero.hero_id,posiNow-20);
                }else{
                    if(val.hero.is_counsellor >0)
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("6_6"),null,1.5f,888);
                    }else{
                        mModel.DoChangePosition(val.hero.hero_id, posiNow , 1,mGlobalModel.currentFormId);
                    }
                }
            }else{
                int posi = position.position;
                if(posi >20)
                {
                    mModel.RequestCounsellor(val.hero.hero_id,posi-20);
                }else{
                    if(val.hero.is_counsellor >0)
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("6_6"),null,1.5f,888);
                    }else{
                        mModel.DoChangePosition(val.hero.hero_id, position.position, 1, mGlobalModel.currentFormId);
                    }
                }
            }

		}
	}
}
