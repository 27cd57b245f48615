/// <summary>
/// Config row for a city buff effect.
/// </summary>
public class XmlCityBuff
{

    public int effect_id; //编号
    public string icon; //图标
    public string effect_name; //增益效果名称
    public string effect_explain; //增益效果说明

}
