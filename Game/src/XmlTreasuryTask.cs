using UnityEngine;

/// <summary>
/// One row of the treasury task table; the meaning of date_1 to date_3 depends on task_type.
/// </summary>
public class XmlTreasuryTask
{
    public int task_id;  //	任务库ID
    public int task_type;    //	任务类型
    public int date_1;   //	参数1
    public int date_2;   //	参数2
    public int date_3;   //	参数3
    public int reward_id;    //	奖励ID
    public string start_dialogue;    //	任务描述（开始对话）
    public string finish_dialogue;   //	交付任务对话
}
