/*
 * Lets a dragged head item be dropped onto a position slot, which sends a position-change request.
 * OnDragStart stores the dragged renderer's BattleTeamMemberListValue in a static field. The
 * release handler reads that field back and passes its User_id and the target position to
 * FamilyModel.
 */
using UnityEngine;

public class UIFamilyHeadDragRenderer : UIDragDropItem
{
    private FamilyModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();

        base.Start();
    }

    /// <summary>
    /// Static, so it is shared by every instance and holds the data of the most recent drag start.
    /// </summary>
    static BattleTeamMemberListValue val;
    protected override void OnDragStart()
    {
        UIFamilyTianxiaHeadItemRenderer ctrl = GetComponent<UIFamilyTianxiaHeadItemRenderer>();
        val = ctrl.Data as BattleTeamMemberListValue;
        base.OnDragStart();
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if (surface == null) return;
        UIGeneralsDragDropSurface target = surface.GetComponent<UIGeneralsDragDropSurface>();
        UIFamilyDesignCardRenderer target2 = surface.GetComponent<UIFamilyDesignCardRenderer>();
        // A drop on a card takes its position from the UIGeneralsDragDropSurface on the card's
        // parent. Drops on any other surface are ignored.
        if (target != null || target2 != null)
        {
            if (target == null)
            {
                int pos = target2.transform.parent.GetComponent<UIGeneralsDragDropSurface>().position;
                mModel.RequestTianxiaChangePos(val.User_id, pos, 3);
            }
            else
            {
                int pos = target.position;
                mModel.RequestTianxiaChangePos(val.User_id, pos, 3);
            }
        }
    }
}
