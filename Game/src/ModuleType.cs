/// <summary>
/// Module names for ModuleManager.Show.
/// </summary>
public class ModuleType
{
    public const string SIEGE_MODULE = "Siege";
}
