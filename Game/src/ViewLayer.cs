/// <summary>
/// Panel depths of the popup layers; dialogs sit at the alerts' depth.
/// </summary>
public class ViewLayer
{
    public const int DIALOG_LAYER = 888;
}
