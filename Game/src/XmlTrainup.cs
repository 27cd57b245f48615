using UnityEngine;

/// <summary>
/// One row of the training table; cost is the experience cap for level lv.
/// </summary>
public class XmlTrainup
{
    public int lv;	//等级
    public int cost;    //等级对应人物经验上限

}
