/// <summary>
/// 字体配置
/// </summary>
public class FontConfig {
	/// <summary>
	/// 微软雅黑字体
	/// </summary>
	public const string FONT_MSYH = "msyh";
	
	/// <summary>
	/// 拼音字体
	/// </summary>
	public const string FONT_PY = "py";
}
