/// <summary>
/// The mission boards; the value is the "type" sent with their requests.
/// </summary>
public enum ETaskType
{
    Interior = 1,
    Family = 2,
    Oders = 3,
}
