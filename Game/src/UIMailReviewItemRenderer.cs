/// <summary>
/// 邮件查看 Item Render Class
/// </summary>
public class UIMailReviewItemRenderer : UIItemRenderer
{
    /// <summary>
    /// 名字
    /// </summary>
    private UILabel mLblName;
    /// <summary>
    /// 时间
    /// </summary>
    private UILabel mLblTime;
    /// <summary>
    /// 标题
    /// </summary>
    private UILabel mLblTitle;
    /// <summary>
    /// 内容描述
    /// </summary>
    private UILabel mLblDesc;

    protected override void Start ()
    {
        mLblName = UnityHelper.GetLabel( transform, "nameBg/text" );
        mLblTime = UnityHelper.GetLabel( transform, "timeBg/text" );
        mLblTitle = UnityHelper.GetLabel( transform, "titleBg/text" );
        mLblDesc = UnityHelper.GetLabel( transform, "decsBg/Desc/Label" );
        base.Start();
    }
    protected override void CommitData ()
    {
        if (mData != null)
        {
            EmailValue userData = mData as EmailValue;
            mLblName.text=userData .to_user;
            XmlLetterDay xmlLetterDay;
            // The server time is converted once here, but the lines below convert it again for
            // month, hour and minute.
            var timedate = TimeHelper.GetServerTime(userData.time);
            // The letter-day table is keyed by the day of the month, so a time on the 31st needs
            // an entry with id 31.
            xmlLetterDay = XmlModel.Get<XmlLetterDay>(timedate.Day);
            // The month picks a language key such as "mail_day3" for March; minutes under 10 get a
            // leading zero, so 9:05 shows as "9 : 05".
            mLblTime.text =(XmlModel .GetLanguage("mail_day"+TimeHelper.GetServerTime(userData.time).Month))+" "+ xmlLetterDay.name+" "+ TimeHelper.GetServerTime(userData.time).Hour+" : "+(TimeHelper.GetServerTime(userData.time).Minute>=10? TimeHelper.GetServerTime(userData.time).Minute.ToString():("0"+TimeHelper.GetServerTime(userData.time).Minute)   );
            mLblTitle.text=userData.title;
            mLblDesc.text=userData.content;
        }
    }

   

   

}

/// <summary>
/// 士兵信息数据项
/// </summary>
public class MailBigMapBattleSoldierInfoItemValue
{
    /// <summary>
    /// 兵
    /// </summary>
    public SoldierValue soldierValue;
    /// <summary>
    /// 是否是最后一项
    /// </summary>
    public bool isLast;
}

/// <summary>
/// 军情详情数据项
/// </summary>
public class MailBigMapDetailTextItemValue
{
    /// <summary>
    /// 标题，没有的话就不用设置
    /// </summary>
    public string title;
    /// <summary>
    /// 数值
    /// </summary>
    public string value;
    /// <summary>
    /// 是否是最后一项
    /// </summary>
    public bool isLast;
    /// <summary>
    /// 是否是词条
    /// </summary>
    public bool isTitle;

    /// <summary>
    /// 类型
    /// 1为绿色，2为黄色，3为红色
    /// </summary>
    public int type;
}
