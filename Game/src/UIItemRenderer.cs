/// <summary>
/// Base of the renderers a list makes, one per item: the list sets Data (drawn in CommitData, see
/// UIScriptBehaviour) and eventHandler, through which the renderer raises its events, e.g.
/// eventHandler("Select", mData).
/// </summary>
public class UIItemRenderer : UIScriptBehaviour
{
    public TypeEventHandler eventHandler;
}
