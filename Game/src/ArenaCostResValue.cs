/// <summary>
/// One resource line of the training cost: its label, the top-up button and the amount needed.
/// </summary>
public class ArenaCostResValue
{
    public UILabel label;

    public UIButton button;

    public int needRes;

    public ArenaCostResValue(UILabel label)
    {
        this.label = label;
    }
}
