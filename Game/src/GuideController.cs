using UnityEngine;

/// <summary>
/// The guide module (ModuleManager.Show("Guide")): runs GuideModel's steps. A step shows its XmlGuide
/// row, as a story (a row with no speaker) or a talk; a step with a target also points at it and waits
/// for the guide event the screen it opens sends, then tells the server the step point. A guide goes on
/// at the next step, or at the next hundred when its own rows end; a hundred with no row ends it.
/// </summary>
public class GuideController : Controller
{
    private GuideModel mModel;
    private GuideStory mStory;
    private GuideTalker mTalker;
    private GuideArrow mArrow;
    private GuideOverlay mOverlay;
    private int mStep;
    private string mWaitEvent;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<GuideModel>();
        mModel.AddObserver(GuideEventType.EXECUTE_ACTION, OnExecuteAction);
        mModel.AddObserver(GuideEventType.CLOSE, OnCloseGuide);

        mStory = UnityHelper.Get<GuideStory>(transform, "Story");
        mTalker = UnityHelper.Get<GuideTalker>(transform, "Talker");
        mArrow = UnityHelper.Get<GuideArrow>(transform, "Arrow");
        mOverlay = UnityHelper.Get<GuideOverlay>(transform, "Overlay");
        mStory.Hide();
        mTalker.Hide();
        mArrow.Hide();
        mOverlay.Hide();

        Execute(mModel.Step);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(GuideEventType.EXECUTE_ACTION, OnExecuteAction);
            mModel.RemoveObserver(GuideEventType.CLOSE, OnCloseGuide);
            if (mWaitEvent != null)
            {
                mModel.RemoveObserver(mWaitEvent, OnTargetOpened);
            }
        }
        base.OnDestroy();
    }

    private void OnExecuteAction(object data)
    {
        Execute((int)data);
    }

    private void Execute(int step)
    {
        mStep = step;
        XmlGuide xml = GetRow(step);
        if (xml == null)
        {
            // the guide's rows have ended: the opened builds' guides follow, or the guide closes
            mModel.ExecuteNext();
            return;
        }

        Transform target = GetTarget(step);
        if (string.IsNullOrEmpty(xml.name))
        {
            mTalker.Hide();
            mStory.Show(xml.desc, OnStepDone);
        }
        else
        {
            mStory.Hide();
            mTalker.Show(step, target == null ? (EventDelegate.Callback)OnStepDone : null);
        }

        if (target != null)
        {
            Point(target, GetTargetEvent(step));
        }
        else
        {
            mArrow.Hide();
            mOverlay.Hide();
        }
    }

    /// <summary>
    /// The object a step points at: a navigation button of the city or a building of the home city.
    /// </summary>
    private Transform GetTarget(int step)
    {
        switch (step)
        {
            case 201:
                return UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorBottomRight/RNavigations/Task").transform;
            case 300:
                UIHomeBuild smithy = HomeController.GetBuildByName("Smithy");
                return smithy != null ? smithy.transform : null;
        }
        return null;
    }

    /// <summary>
    /// The guide event the target's screen sends when it opens.
    /// </summary>
    private string GetTargetEvent(int step)
    {
        switch (step)
        {
            case 201:
                return GuideEventType.OPEN_TASK;
            case 300:
                return GuideEventType.OPEN_SMITHY;
        }
        return null;
    }

    private void Point(Transform target, string openEvent)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(target);
        Vector3 pos = transform.InverseTransformPoint(target.position);
        mArrow.Show(new Rect(pos.x, pos.y, bounds.size.x, bounds.size.y));
        mOverlay.Show(target);

        mWaitEvent = openEvent;
        mModel.AddObserver(mWaitEvent, OnTargetOpened);
    }

    private void OnTargetOpened(object data)
    {
        mModel.RemoveObserver(mWaitEvent, OnTargetOpened);
        mWaitEvent = null;
        OnStepDone();
    }

    /// <summary>
    /// The next step is the next row of this guide, else the next hundred; the server keeps the
    /// hundred the guide goes on at as the player's step point.
    /// </summary>
    private void OnStepDone()
    {
        int next = GetRow(mStep + 1) != null ? mStep + 1 : (mStep / 100 + 1) * 100;
        if (GetTarget(mStep) != null)
        {
            GlobalModel.GetUser().step_point = next / 100;
            mModel.DoSaveStep(next / 100);
        }
        mModel.Execute(next);
    }

    // The step's row, or null where the guide has none
    private XmlGuide GetRow(int step)
    {
        return XmlModel.GetAll<XmlGuide>().Find(x => x.id == step);
    }

    private void OnCloseGuide(object data)
    {
        PopupManager.RemovePopup(gameObject);
    }
}
