/*
 * Tracks the tutorial guide: the build entries unlocked at the user's level, the entry being
 * played and the current step number. CheckUserLevel refills the queue from CityModel and calls
 * ExecuteNext, which takes entries in order, skips any whose guide_step is zero or less, and runs
 * the rest through Execute. An empty queue clears the current entry, turns off GlobalModel's
 * isInGuide flag and notifies "Close". DoSaveStep sends the step on protocol (1, 4), the same pair
 * the constructor registers with its callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideModel : Model
{
    private Queue<XmlBuild> mOpens;
    private XmlBuild mOpen;
    private XmlMissionInterface mMission;
    private SocketManager mSocketManager;
    private int mStep = 100;

	public GuideModel()
	{
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(1, 4, typeof(ActionResult));
        mSocketManager.RegisterCallback(1, 4, SavePointCallback, false);

        mOpens = new Queue<XmlBuild>();
	}

    private void SavePointCallback(ASObject response, ASObject request)
    {
        
    }

    public int Step
    {
        get { return mStep; }
        set { mStep = value; }
    }

    public XmlBuild open
    {
        get { return mOpen; }
    }

    public XmlMissionInterface mission
    {
        get { return mMission; }
        set { mMission = value; }
    }

    public void Execute(int step)
    {
        mStep = step;
        GlobalModel.GetInstance().isInGuide = true;

        if(HasObserver("ExecuteAction"))
            NotifyAnObserver("ExecuteAction", mStep);
        else
            ModuleManager.Show("Guide", null, false, false);
    }
        
    public void ExecuteNext()
    {
        if (mOpens.Count > 0)
        {
            mOpen = mOpens.Dequeue();

            // Steps are the entry's guide_step times 100, so guide_step 3 runs step 300.
            if (mOpen.guide_step > 0)
                Execute(mOpen.guide_step * 100);
            else
                ExecuteNext();
        }
        else
        {
            mOpen = null;
            GlobalModel.GetInstance().isInGuide = false;
            NotifyAnObserver("Close", null);
        }
    }

    public void CheckUserLevel()
    {
        mOpens = ModelManager.GetModel<CityModel>().GetXmlByPoint(GlobalModel.GetUser().level);
        ExecuteNext();
    }

    public void DoSaveStep(int step)
    {
        ASObject request = new ASObject();
        request["step_id"] = step;

        mSocketManager.PushMessage(1, 4, request);
    }
}
