/*
 * Reuses the interior task tab for family missions, and swaps in a join panel for players without
 * a family. With family_id 0, the task panels are hidden, a join button is wired, and base.Start
 * is never called, so no data is requested. Otherwise the protected settings are replaced with
 * family values before base.Start runs. The family mission table is also loaded from
 * XmlGuildMission instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskFamilyView : TaskInteriorView
{
    protected override void Start()
    {
        var objList = new List<GameObject>();
        objList.Add(UnityHelper.GetObject(transform, "RefreshInfo"));
        objList.Add(UnityHelper.GetObject(transform, "MissionView"));
        objList.Add(UnityHelper.GetObject(transform, "RewardView"));
        var objAdd = UnityHelper.GetObject(transform, "JoinView");

        //  加入家族和任务相斥
        if (GlobalModel.GetUser().family_id == 0)
        {
            foreach (var obj in objList)
            {
                obj.SetActive(false);
            }

            objAdd.SetActive(true);
            var lbTitle = UnityHelper.GetLabel(objAdd, "lbTitle");
            lbTitle.text = XmlModel.GetLanguage("task_family_tips");
            var btnJoin = UnityHelper.GetButton(objAdd, "btnJoin");
            // family_id is checked again on click because the player may have joined after this
            // view started. A family opens the Family window, and none opens the join tips.
            EventDelegate.Add(btnJoin.onClick, delegate()
            {
                if (GlobalModel.GetUser().family_id > 0)
                {
                    Window.Show("Family");
                }
                else
                {
                    FamilyJoinTipsPopup.Show();
                }
            });
            var lbName = UnityHelper.GetLabel(btnJoin, "lbName");
            lbName.text = XmlModel.GetLanguage("family_join");
        }
        else
        {
            foreach (var obj in objList)
            {
                obj.SetActive(true);
            }
            objAdd.SetActive(false);


            // These must be set before base.Start, which builds observer event names from ViewType
            // and requests data for it.
            ViewType = ETaskType.Family;
            ITEM_ID = 12030317;
            FAST_ITEM_TYPE = 5;
            XML_REFRESH_TIPS = "task_family_refresh";
            base.Start();
        }
    }

    /// <summary>
    /// Called from base.Start. Add throws if two entries share an id.
    /// </summary>
    protected override void LoadXmlData()
    {
        var xmlPan = XmlModel.GetAll<XmlGuildMission>();
        mDicXmlMission = new Dictionary<int, XmlAdminMission>();
        foreach (var v in xmlPan)
        {
            mDicXmlMission.Add(v.id, (XmlAdminMission)v);
        }
    }
}
