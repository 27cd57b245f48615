//  =============================================
//  描述:章列表数据
//  创建时间:2017-08-04
//  =============================================
public class ExpeditionChapterData
{
    /// <summary>
    /// The map name renderer shows its name with every '|' turned into ':'.
    /// </summary>
    public XmlExpeditionChapter xml;
    public bool isSelected;
}
