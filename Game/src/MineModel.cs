
/// <summary>
/// Keeps the farmland plot lists for one area and sends the player's plot actions to the server
/// over the shared socket. The constructor registers four requests under one protocol group (list,
/// attack, give up and protect), each with its reply type and callback. Each Request method packs
/// its ids into an ASObject and pushes it, and the reply arrives in the matching callback, which
/// returns with no effect when ActionResult.Check fails. A successful list reply replaces both
/// stored arrays and notifies "GetFarmInfo". Successful give-up and protect replies fetch the list
/// again for curArea, so RequestFarmlandList must have run first to set that area.
/// </summary>
public class MineModel : Model
{
    /// <summary>
    /// Plots of the last listed area. Null until the first successful list reply, and left
    /// unchanged when a reply fails the check.
    /// </summary>
    public FarmlandValue[] farmList = null;                
    public SelfFarmlandRegionValue[] mySelfList = null;  
    /// <summary>
    /// Area of the latest list request, set before the reply arrives; starts at 0.
    /// </summary>
    public int curArea;                                     
    
    public const int MAX_FARM = 5;
    
    SocketManager mSocketManager = null;
    public MineModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterProtocol((int)PCSType.FarmlandList, (int)FarmlandList.GetFarmList, typeof(FarmlandListValue));
        mSocketManager.RegisterProtocol((int)PCSType.FarmlandList, (int)FarmlandList.AttackFarm, typeof(ActionResult));
        mSocketManager.RegisterProtocol((int)PCSType.FarmlandList, (int)FarmlandList.GiveupFarm, typeof(ActionResult));
        mSocketManager.RegisterProtocol((int)PCSType.FarmlandList, (int)FarmlandList.ProtectFarm, typeof(ActionResult));

        mSocketManager.RegisterCallback((int)PCSType.FarmlandList, (int)FarmlandList.GetFarmList, FarmlandListCallback, true);
        mSocketManager.RegisterCallback((int)PCSType.FarmlandList, (int)FarmlandList.AttackFarm, AttackFarmCallback, true);
        mSocketManager.RegisterCallback((int)PCSType.FarmlandList, (int)FarmlandList.GiveupFarm, GiveupFarmCallback, true);
        mSocketManager.RegisterCallback((int)PCSType.FarmlandList, (int)FarmlandList.ProtectFarm, ProtectFarmCallback, true);
    }

    public void RequestFarmlandList(int place_id, int area_id)
    {
        // Stored before sending so the give-up and protect callbacks can refresh the same area.
        curArea = area_id;
        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        mSocketManager.PushMessage((int)PCSType.FarmlandList, (int)FarmlandList.GetFarmList, request);
    }

    void FarmlandListCallback(ASObject response, ASObject request)
    {
        FarmlandListValue value = response["data"] as FarmlandListValue;
        if (!ActionResult.Check(value.actionResult, false, true))
        {
            return;
        }
        farmList = value.listvo;
        mySelfList = value.selfListVO;
        NotifyAnObserver("GetFarmInfo", value.listvo);
    }

    public void RequestAttackFarm(int place_id, int area_id, int pos)
    {
        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        request["pos"] = pos;
        mSocketManager.PushMessage((int)PCSType.FarmlandList, (int)FarmlandList.AttackFarm, request);
    }

    void AttackFarmCallback(ASObject response, ASObject request)
    {
        if (!ActionResult.Check(response, false, true))
        {
            return;
        }
        // Unlike give-up and protect, a successful attack does not request the list again, and
        // observers get no payload.
        NotifyAnObserver("GetAttackFarm", null);
    }

    public void RequestGiveupFarm(int place_id, int area_id, int pos)
    {
        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        request["pos"] = pos;
        mSocketManager.PushMessage((int)PCSType.FarmlandList, (int)FarmlandList.GiveupFarm, request);
    }

    void GiveupFarmCallback(ASObject response, ASObject request)
    {
        if (!ActionResult.Check(response, false, true))
        {
            return;
        }
        // Uses the current user's place_id, not the place_id the give-up request was sent with.
        RequestFarmlandList(GlobalModel.GetUser().place_id, curArea);

    }

    /// <summary>
    /// type is sent to the server as given, and is 1 when the caller omits it.
    /// </summary>
    public void RequestProtectFarm(int place_id, int area_id, int pos, int type = 1)
    {
        ASObject request = new ASObject();
        request["place_id"] = place_id;
        request["area_id"] = area_id;
        request["pos"] = pos;
        request["type"] = type;
        mSocketManager.PushMessage((int)PCSType.FarmlandList, (int)FarmlandList.ProtectFarm, request);
    }

    void ProtectFarmCallback(ASObject response, ASObject request)
    {
        if (!ActionResult.Check(response, false, true))
        {
            return;
        }
        RequestFarmlandList(GlobalModel.GetUser().place_id, curArea);
    }

}
