/// <summary>
/// What a speed-up popup speeds up: a build queue or a training.
/// </summary>
public enum EFastType
{
    Normal,
    Traning,
}
