/// <summary>
/// 主城拖动: put on every home building so that a drag which starts on a building scrolls the
/// home map, as a drag on the map itself does.
/// </summary>
public class UIHomeDragScrollView : UIDragScrollView
{
}
