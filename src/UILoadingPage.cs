/*
 * Exposes the loading page's text field as a public field.
 */
using UnityEngine;

public class UILoadingPage : MonoBehaviour
{
    public UITextField LoadingText;
}
