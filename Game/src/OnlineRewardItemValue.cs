/// <summary>
/// Pairs a reward with an isFive flag that defaults to false.
/// </summary>
public class OnlineRewardItemValue
{
    public CommonRewardValue reward;
    public bool isFive = false;

    public OnlineRewardItemValue()
    {

    }
}
