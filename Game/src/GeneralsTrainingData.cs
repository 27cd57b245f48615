/// <summary>
/// Plain holder wrapping a TraningValue with an enable flag, a cost, an open level and a boolean.
/// </summary>
public class GeneralsTrainingData
{
	public TraningValue value;

	public bool isEnable;

	public int cost;

	public bool isTenUp;

	public int openLevel;
}
