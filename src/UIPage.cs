/*
 * Marks a screen that UIManager can switch to with GoToPage. The page is the object of that name
 * under the UI; one page is shown at a time, and the shown page gets OnShow(UIPage).
 */
using UnityEngine;

public class UIPage : MonoBehaviour
{
}
