/// <summary>
/// Names the task events as string keys and maps an ETaskType to the view, fast-task and reward
/// keys for that type.
/// </summary>
public class TaskEventType
{
    public const string GET_VIEW_INFO = "GetViewInfo";
    public const string GET_REWARD = "GetReward";
    public const string OPEN_REWARD = "OpenReward";
    public const string OPEN_COM_REWARD = "OpenComReward";
    public const string INIT_COMPLETED = "InitComplete";
    public const string GET_VIEW_INTERIOR = "GetViewInterior";
    public const string GET_VIEW_FAMILY = "GetViewFamily";
    /// <summary>
    /// No mapper below returns the chest keys.
    /// </summary>
    public const string GET_VIEW_CHEST = "GetViewChest";
    public const string OPEN_FAST_INTERIOR = "OpenFastInterior";
    public const string FAST_INTERIOR_TASK = "FastInteriorTask";
    public const string FAST_FAMILY_TASK = "FastFamilyTask";
    public const string FAST_CHEST_TASK = "FastChestTask";
    public const string START_INTERIOR_TASK = "StartInteriorTask";
    public const string GET_INTERIOR_REWARD = "GetInteriorReward";
    public const string GET_FAMILY_REWARD = "GetFamilyReward";
    public const string GET_CHEST_REWARD = "GetChestReward";

    /// <summary>
    /// Interior gets GET_VIEW_INTERIOR and Family gets GET_VIEW_FAMILY. Any other type returns an
    /// empty string.
    /// </summary>
    public static string OPEN_TYPE(ETaskType type)
    {
        switch (type)
        {
            case ETaskType.Interior:
                return GET_VIEW_INTERIOR;
            case ETaskType.Family:
                return GET_VIEW_FAMILY;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same mapping as OPEN_TYPE, for the fast-task keys.
    /// </summary>
    public static string GET_FAST_TYPE(ETaskType type)
    {
        switch (type)
        {
            case ETaskType.Interior:
                return FAST_INTERIOR_TASK;
            case ETaskType.Family:
                return FAST_FAMILY_TASK;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same mapping again, for the reward keys.
    /// </summary>
    public static string GET_REWARD_TYPE(ETaskType type)
    {
        switch (type)
        {
            case ETaskType.Interior:
                return GET_INTERIOR_REWARD;
            case ETaskType.Family:
                return GET_FAMILY_REWARD;
            default:
                return string.Empty;
        }
    }
}
