/*
 * Drives the task list window opened from a TaskController. Start requests the main task view, and
 * TaskModel answers through "GetViewInfo" with a task array. That array is split so tasks with
 * status 2 or 4 come first, each group ordered by mission_order. A "RequstGetReward" event from a
 * row stores that row and its task, then asks the model for the reward. The "GetReward" answer
 * slides the row away, rebuilds the list from the reply and shows the task's drop as a reward
 * popup.
 */
namespace SLGLibrary
{
    using System.Collections.Generic;

    using UnityEngine;

    internal class LTaskController : LSharpBehaviour
    {
        private TaskModel mModel;

        private UIListContent mScrollView;

        private ListCollection listValue;

        private TaskListValue taskValue;

        private UITaskItemRenderer mCurTask;

        private TaskController mMain;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // data must be the owning TaskController, since Start dereferences mMain directly.
            this.mMain = data as TaskController;
        }

        protected override void Start()
        {
            this.mMain.HideTab();
            this.mModel = ModelManager.GetModel<TaskModel>();
            // Results arrive through the "GetViewInfo" observer registered next and are removed in
            // OnDestroy.
            this.mModel.OpenMainTaskView();
            this.mModel.AddObserver("GetViewInfo", this.OpenViewCallBack);
            this.mModel.AddObserver("GetReward", this.GetRewardCallBack);
            this.mScrollView = UnityHelper.Get<UIListContent>(this.transform, "ScrollView/ListContent");
            this.mScrollView.ItemRenderer = AssetManager.LoadAtModule("TaskItemRenderer", "Task");
            this.mScrollView.eventHandler = this.taskHandler;
            (this.mMain as Window).title = XmlModel.GetLanguage("task_title");
            CityController.RemoveFlag("Task");
        }

        protected override void OnDestroy()
        {
            if (this.mModel != null)
            {
                this.mModel.RemoveObserver("GetViewInfo", this.OpenViewCallBack);
                this.mModel.RemoveObserver("GetReward", this.GetRewardCallBack);
            }

            base.OnDestroy();
        }

        private void OpenViewCallBack(object data)
        {
            // Payloads other than a task array are ignored. Each accepted array rebuilds the
            // collection from scratch.
            if (data is TaskListValue[])
            {
                this.listValue = new ListCollection();
                var listseek = new List<TaskListValue>();
                var listEnd = new List<TaskListValue>();
                for (int i = 0; i < (data as TaskListValue[]).Length; i++)
                {
                    // Status 2 or 4 goes to listEnd, which is shown above all other tasks.
                    if ((data as TaskListValue[])[i].task_status == 2
                        || (data as TaskListValue[])[i].task_status == 4)
                    {
                        listEnd.Add((data as TaskListValue[])[i]);
                    }
                    else
                    {
                        listseek.Add((data as TaskListValue[])[i]);
                    }
                }

                // When either task has no XmlMission record, the comparer returns 0 and treats the
                // pair as equal.
                listEnd.Sort(
                    delegate(TaskListValue left, TaskListValue right)
                    {
                        if (XmlModel.Get("XmlMission", left.task_id) is XmlMission
                            && XmlModel.Get("XmlMission", right.task_id) is XmlMission)
                        {
                            return this.comPareNums(left, right);
                        }

                        return 0;
                    });
                listseek.Sort(
                    delegate(TaskListValue left, TaskListValue right)
                    {
                        if (XmlModel.Get("XmlMission", left.task_id) is XmlMission
                            && XmlModel.Get("XmlMission", right.task_id) is XmlMission)
                        {
                            return this.comPareNums(left, right);
                        }

                        return 0;
                    });

                for (int i = 0; i < listEnd.Count; i++)
                {
                    this.listValue.Add(listEnd[i]);
                }

                for (int i = 0; i < listseek.Count; i++)
                {
                    this.listValue.Add(listseek[i]);
                }

                this.mScrollView.DataProvider = this.listValue;
                this.mScrollView.InvalidAnimateNow(1);
                if (GlobalModel.GetInstance().isInGuide)
                {
                    ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenTask", null);
                }
            }
        }

        /// <summary>
        /// Orders by mission_order ascending, so orders 3 and 5 put the left task first.
        /// </summary>
        private int comPareNums(TaskListValue left, TaskListValue right)
        {
            var xmlRankLeft = XmlModel.Get("XmlMission", left.task_id) as XmlMission;
            var xmlRankRight = XmlModel.Get("XmlMission", right.task_id) as XmlMission;
            return xmlRankLeft.mission_order.CompareTo(xmlRankRight.mission_order);
        }

        private void GetRewardCallBack(object data)
        {
            // Slides the claimed row left by Config.RealWidth over 0.2 s. It relies on mCurTask
            // having been set by taskHandler.
            TweenPosition ani = TweenPosition.Begin(mCurTask.gameObject, 
                                                    0.2f, 
                                                    new Vector3(mCurTask.transform.localPosition.x - Config.RealWidth, 
                                                                mCurTask.transform.localPosition.y, 
                                                                mCurTask.transform.localPosition.z));

            // Once the slide ends, the reply data is passed to OpenViewCallBack, which rebuilds
            // the list only if it is a task array. The stored task's drop_1 is split on '|' for
            // the popup, and the raw string also goes to UpdataCrystalNum.
            EventDelegate.Add(ani.onFinished, delegate
            {
                this.OpenViewCallBack(data);
                string[] Rewardinfo = (XmlModel.Get("XmlMission", this.taskValue.task_id) as XmlMission).drop_1.Split(
                    '|');
                RewardPopup.Show(Rewardinfo, XmlModel.GetLanguage("com_getreward"), true);
                TavernHolyWaterController.UpdataCrystalNum(
                    (XmlModel.Get("XmlMission", this.taskValue.task_id) as XmlMission).drop_1);
            }, 
                true);
        }

        private void taskHandler(string type, object data)
        {
            switch (type)
            {
                case "CloseView":
                    // Calls OnDestroy directly, which removes both model observers.
                    this.OnDestroy();
                    break;
                case "RequstGetReward":
                    this.mCurTask = data as UITaskItemRenderer;
                    this.taskValue = (this.mCurTask.Data as TaskListValue);
                    ASObject ao = new ASObject();
                    ao["task_id"] = this.taskValue.task_id;
                    this.mModel.GetReward(this.taskValue.task_id);
                    break;
                case "DeleteNull":
                    // Removes the given task value from the displayed collection.
                    this.mScrollView.DataProvider.Remove(data as TaskListValue);
                    break;
            }
        }
    }
}
