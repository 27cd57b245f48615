/// <summary>
/// A main task's task_status.
/// </summary>
public enum ETaskState
{
    NoCompleted = 0,
    Completed = 1,
}
