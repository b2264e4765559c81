/* Stand-in for the publisher's web-portal API manager: with no portal to wait for, the API is ready
 * as soon as the component wakes, and the language counts as set when the Language setting is
 * filled in. The store links stay empty unless set on the component. */
using UnityEngine;

public class NorronorAPIManager : MonoBehaviour
{
	public string Language = "en";

	public string Url_store_Amazon = string.Empty;
	public string Url_store_Google = string.Empty;
	public string Url_store_Windows = string.Empty;
	public string Url_store_IOS = string.Empty;

	public bool ApiReady = false;
	public bool LanguageSet = false;

	private void Awake()
	{
		ApiReady = true;
		LanguageSet = !string.IsNullOrEmpty(Language);
	}
}
