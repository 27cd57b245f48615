/// <summary>
/// 格式化数量
/// </summary>
public class FormatInt
{
    private const string K = "K";
    private const string M = "M";

    private const int TO_K = 1000;
    private const int TO_M = 1000000;

    /// <summary>
    /// 转换
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string Print(int num)
    {
        if (num >= TO_K && num < TO_M)
        {
            // Integer division truncates, so 1999 shows as "1K".
            return (num / TO_K).ToString() + K;
        }
        if (num >= TO_M)
        {
            var temp = num / 1000000f;
            // Rounds to two decimals and keeps the hundredths digit: 1,500,000 gives 150, which
            // ends in 0, so "1.5M"; 1,234,567 gives 123, so "1.23M".
            var temp2 = (int)(float.Parse(temp.ToString("0.00")) * 100);
            var format = temp2 % 10 != 0 ? "0.00" : "0.0";
            return temp.ToString(format) + M;
        }
        // Values below 1000, negatives included, print unchanged.
        return num.ToString();
    }
}
