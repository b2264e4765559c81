/*
 * Text formatting helpers. MillisecondsToTime formats a time given in seconds (the callers pass
 * seconds left) as minutes and seconds, "m:ss", with the milliseconds after a dot ("m:ss.mmm")
 * when asked; a negative time shows as 0:00.
 */
using UnityEngine;

public class StringUtils
{
	public static string MillisecondsToTime(float fSeconds, bool bShowMilliseconds)
	{
		int iMilliseconds = Mathf.Max(0, (int)(fSeconds * 1000f));
		string strTime = (iMilliseconds / 60000) + ":" + (iMilliseconds / 1000 % 60).ToString("00");
		if (bShowMilliseconds)
		{
			strTime += "." + (iMilliseconds % 1000).ToString("000");
		}
		return strTime;
	}
}
