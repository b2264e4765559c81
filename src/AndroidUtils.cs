/* Stand-in for the Android native focus query: the headless host has no window to lose, so the
 * app always has focus.
 */
public class AndroidUtils
{
	public static bool HasFocus()
	{
		return true;
	}
}
