/*
 * Formats an int for display: below 10000 with group separators, below a million as thousands with
 * "K", otherwise millions with "M".
 */
using UnityEngine;

public class StringHelper
{
	public static string FormatNumber(int value)
	{
		if(value<10000){
			return value.ToString("N0");
		}else if(value<1000000){
			// Integer division truncates to one decimal place: 12345 gives 12.3 and "12.3K", while
			// 12000 gives 12 and "12K", because the decimal is shown only when it is non-zero.
			float va=(value/100)/10f;
			float va2 = va - (int)va;
			string ve=(va2!=0?"1":"0");
			return va.ToString("N"+ve)+"K";
		}
		
		float va3=(value/100000)/10f;
		float va4 = va3 - (int)va3;
		string ve2=(va4!=0?"1":"0");
		return va3.ToString("N"+ve2)+"M";

	}
}
