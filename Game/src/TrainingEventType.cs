/// <summary>
/// String keys for training, hospital, arena and soldier events, plus a mapper from arena type to
/// the view key.
/// </summary>
public class TrainingEventType
{
    public const string BUSINESS_VIEW = "BusinessView";
    public const string UPDATE_BUSY = "UpdateBusy";
    public const string UPDATE_MILITARY = "UpdateMilitary";
    public const string TECONOLOGY_VIEW = "TeconologyView";
    public const string ARENA_VIEW = "ArenaView";
    public const string TRAIN_POPUP = "TrainPopup";
    public const string TRAIN_SUCCESS = "TrainSuccess";
    public const string TREAT_SUCCESS = "TreatSuccess";
    public const string DELETE_SUCCESS = "DeleteSuccess";
    public const string HOSPITAL_VIEW = "HospitalView";
    public const string TREAT_POPUP = "TreatPopup";
    /// <summary>
    /// These keys use their own constant names as their values.
    /// </summary>
    public const string WORLD_SOLDIER_TECONOLOGY_VIEW = "WORLD_SOLDIER_TECONOLOGY_VIEW";
    public const string UPDATE_WORLD_SOLDIER_TECHNOLOGY = "UPDATE_WORLD_SOLDIER_TECHNOLOGY";
    public const string GET_INFO = "GetInfo";
    public const string ZHENG_BING = "ZhengBing";
    public const string RESCUIT_BING = "RescuitBing";
    public const string UPDATE_USER_OVER_POWER = "UPDATE_USER_OVER_POWER";

    /// <summary>
    /// City maps to ARENA_VIEW and Hospital to HOSPITAL_VIEW. Any other arena type returns an empty
    /// string.
    /// </summary>
    public static string OPEN_TYPE(EArenaType type)
    {
        switch (type)
        {
            case EArenaType.City:
                return ARENA_VIEW;
            case EArenaType.Hospital:
                return HOSPITAL_VIEW;
            default:
                return string.Empty;
        }
    }
}
