/// <summary>
/// Sends quest-view and quest requests over the shared socket and turns the replies into observer
/// notifications. The constructor binds each pair of codes to a reply type and a callback before
/// any request can go out. RequestOpenQuestView and QuestArena push requests whose replies come
/// back in GetQuestViewInfo and GetQuestArena, which publish results that pass ActionResult.Check.
/// </summary>
public class QuestModel : Model {
    public SocketManager mSocketManager;

    public QuestModel() {
        mSocketManager = SocketManager.GetInstance();
        // The same two codes must be used in PushMessage, or replies never reach this callback.
        mSocketManager.RegisterProtocol(0x05, 0x10, typeof(PresultOpenDiscoveryProbaValue));
        mSocketManager.RegisterCallback(0x05, 0x10, GetQuestViewInfo);

        mSocketManager.RegisterProtocol(0x05, 0x11, typeof(PresultOpenDiscoveryProbaValue));
        mSocketManager.RegisterCallback(0x05, 0x11, GetQuestArena);
    }

    //筛选冒险页面
    public void RequestOpenQuestView(int arenaId) {
        ASObject request = new ASObject();
        request["probe_id"] = arenaId;
        mSocketManager.PushMessage(0x05, 0x10, request);
    }

    //筛选冒险页面
    void GetQuestViewInfo(ASObject response, ASObject request) {
        PresultOpenDiscoveryProbaValue result = response["data"] as PresultOpenDiscoveryProbaValue;
        // A failed check sends nothing, so listeners of open_Quest_View hear nothing at all.
        if (ActionResult.Check(result.actionResult)) {
            this.NotifyAnObserver("open_Quest_View", result);
        }
    }

    //冒险
    public void QuestArena(int arenaId, int questNum) {
        ASObject request = new ASObject();
        request["probe_id"] = arenaId;
        request["num"] = questNum;
        mSocketManager.PushMessage(0x05, 0x11, request);
    }

    //冒险
    void GetQuestArena(ASObject response, ASObject request) {
        PresultOpenDiscoveryProbaValue result = response["data"] as PresultOpenDiscoveryProbaValue;
        if (ActionResult.Check(result.actionResult)) {
            this.NotifyAnObserver("Quest_Arena", result);
        }
        else {
            this.NotifyAnObserver("QuestFailed", null);
        }
    }
}
