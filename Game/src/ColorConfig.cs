/*
 * Holds the shared colour palette both as Unity Color values and as bracketed hex tags such as
 * "[ff0000]", with helpers that wrap text in a tag and convert hex or HSL input to Color. The
 * quality arrays take an item or hero quality number as an index and return a tag or a colour;
 * FormatText closes each tag with "[-]".
 */
using UnityEngine;
using System.Text;

public class ColorConfig {
	public static Color White = new Color(1f,1f,1f);
	public static Color Minium = new Color(0.509f,0.235f,0.078f);
	public static Color DarkGreen = new Color(0.274f,0.568f,0.372f);
	public static Color Purple = new Color(1f,0f,1f);
	public static Color Gray = new Color(0.4f,0.4f,0.4f);
	public static Color Red = new Color(1f,0.157f,0.157f);
	public static Color Green = new Color(0f,1f,0f);
	public static Color Orange = new Color(1f,0.4f,0f);
	public const string BlackString = "[000000]";
	public const string WhiteString = "[ffffff]";
	public const string GrayString = "[666666]";
	public const string MiniumString = "[823c14]";
	public const string OrangeString = "[ff6600]";
	public const string GreenString = "[00ff00]";
	public const string PurpleString = "[ff00ff]";
	public const string BlueString = "[0088ff]";
	public const string RedString = "[ff0000]";
	public const string YellowString = "[ffff00]";
	public const string GoldString = "[fbd860]";
	
	public static string[] Star = {
		BlueString,PurpleString,OrangeString
	};
	
	/// <summary>
	/// Eight tags for quality 0 to 7; entries 0 and 1 are both white, so the two lowest qualities
	/// look alike.
	/// </summary>
	public static string[] QulityStr = {
		WhiteString,WhiteString,GreenString,BlueString,PurpleString,OrangeString,YellowString,RedString
	};
	
	// 英雄ICON文本颜色
	public static Color[] HeroColor = {
		Color.white,Color.white,Color.white,HexToRgb("3e7dff"),HexToRgb("9d4be7"),HexToRgb("ee8b2f"),HexToRgb("ef7a88"),HexToRgb("ef7a88")
	};
	/// <summary>
	/// Colour counterpart of QulityStr with the same eight slots, except that slot 0 is black, not
	/// white.
	/// </summary>
	public static Color[] QulityColor = {
		new Color(0f,0f,0f),
		new Color(1f,1f,1f),
		new Color(0f,1f,0f),
		new Color(0f,0.53f,1f),
		new Color(1f,0f,1f),
		new Color(1f,0.4f,0f),
		new Color(1f,1f,0f),
		new Color(1f,0f,0f),
	};
	
	/// <summary>
	/// A null or empty color returns text as is; FormatText("Win", RedString) gives
	/// "[ff0000]Win[-]".
	/// </summary>
	public static string FormatText(string text,string color){
		if(color == null || color == string.Empty)
			return text;
		return color + text + "[-]";
	}
	
	public static string GetColorStr(int quality){
		// quality must be 0 to 7; any other value throws IndexOutOfRangeException.
		return QulityStr[quality];
	}
	
	/// <summary>
	/// 将Hex颜色值转为Rgb，若传入代#号则去掉
	/// </summary>
	public static Color HexToRgb(string color) {
		// A '#' anywhere in the string counts as present, so "3e7dff" becomes "#3e7dff" while
		// "#3e7dff" passes unchanged; color must not be null.
		if(color.IndexOf("#") < 0){
			color = "#" + color;
		}
		Color _cl;
        ColorUtility.TryParseHtmlString(color, out _cl);
		return _cl;
	}
	
	/// <summary>
	/// 将hex颜色值转为旧表情颜色字符块
	/// </summary>
	public static string HexToStr(string color){
		StringBuilder _str = new StringBuilder();
		
		// Strips every '#', then left-pads with zeros to six digits: "#f60" becomes "f60", gets
		// three zeros and yields "[000f60]". Longer input is kept whole.
		color = color.Replace("#",string.Empty);
		if(color.Length < 6){
			var _length = 6 - color.Length;
			for(int i = 0;i < _length;i ++){
				_str.Append("0");
			}
		}
		return "["+ _str.ToString() + color + "]";
	}
	
    ///<summary>
    ///色相(Hue)  饱和度(Saturation)  亮度(Lightness)  转换为  RGB颜色
    ///h值设定函数支持如下2种写法:
    ///形式1:0.0至1.0的double类型数值
    ///形式2:0°至360°的数值
    ///<param>h,s,l参数值均介于0至1之间
    ///</summary>
    public static Color HslToRgb(double h, double s, double l) {
        double r = 0;
        double g = 0;
        double b = 0;
        double temp1 = 0;
        double temp2 = 0;
        double tempr = 0;
        double tempg = 0;
        double tempb = 0;
        // Values above 1 are read as degrees, so 240 becomes about 0.667; exactly 1 stays a
        // fraction.
        if (h > 1) { h /= 360; }
        if (s == 0) { r = l; g = l; b = l; return new Color((float)r, (float)g, (float)b); }
        else {
            if (l < 0.5) { temp2 = l * (1 + s); }
            if (l >= 0.5) { temp2 = l + s - l * s; }
        }
        // With s == 0 the grey values are returned above, so the branches below only run for
        // non-zero saturation.
        temp1 = 2 * l - temp2;
        // Each channel samples the hue shifted by about a third of the circle. Trace h 0, s 1, l
        // 0.5: temp2 is 1 and temp1 is 0; tempr 0.33 takes the second branch, so r is 1; tempg 0
        // gives g 0; tempb wraps to 0.67 and reaches the last branch, so b is 0, giving pure red.
        tempr = h + 0.33;
        tempg = h;
        tempb = h - 0.33;
        // Wraps each shifted hue back into 0 to 1 before the ramps below.
        if (tempr < 0) { tempr++; }
        if (tempr > 1) { tempr--; }
        if (tempg < 0) { tempg++; }
        if (tempg > 1) { tempg--; }
        if (tempb < 0) { tempb++; }
        if (tempb > 1) { tempb--; }
        if (6 * tempr < 1) { r = temp1 + (temp2 - temp1) * 6 * tempr; }
        else if (2 * tempr < 1) { r = temp2; }
        else if (3 * tempr < 2) { r = temp1 + (temp2 - temp1) * (2.0 / 3 - tempr) * 6; }
        else { r = temp1; }
        
        if (6 * tempg < 1) { g = temp1 + (temp2 - temp1) * 6 * tempg; }
        else if (2 * tempg < 1) { g = temp2; }
        else if (3 * tempg < 2) { g = temp1 + (temp2 - temp1) * (2.0 / 3 - tempg) * 6; }
        else { g = temp1; }
        
        if (6 * tempb < 1) { b = temp1 + (temp2 - temp1) * 6 * tempb; }
        else if (2 * tempb < 1) { b = temp2; }
        else if (3 * tempb < 2) { b = temp1 + (temp2 - temp1) * (2.0 / 3 - tempb) * 6; }
       	else { b = temp1; }
       	
        // Unity Color expects channels in 0 to 1, so the components are passed unscaled.
        return new Color((float)r,(float)g,(float)b);
    }
}
