/*
 * Final tutorial screen. It shows either a one-shot custom message or the localized completion
 * text, labels the continue button, and advances when continue is pressed or the back action hits
 * an enabled button.
 */
using UnityEngine;

public class UITutorialComplete : Tutorial
{
    public UITextField Text;
    public UITextField ButtonText;

    public static string CompleteText = string.Empty;

    private void Start()
    {
        if (string.IsNullOrEmpty(CompleteText) == false)
        {
            Text.text = CompleteText;
            // The custom text is cleared after use, so later screens fall back to the localized
            // text unless it is set again.
            CompleteText = string.Empty;
        }
        else
        {
            Text.text = LocalizationsManager.GetLocaleString("tutorial_complete");
        }

        ButtonText.text = LocalizationsManager.GetLocaleString("continue");
    }

    private void OnContinue(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click", false);
        Next();
    }

    private void OnBackButtonAction()
    {
        UIButton endButton = transform.FindChild("CenterAnchor/ContinueButton").GetComponent<UIButton>();
        // Back only counts as continue when the button is active in the hierarchy and in its
        // Normal state.
        if (endButton != null && endButton.gameObject.activeInHierarchy && endButton.State == UIButton.StateType.Normal)
        {
            OnContinue(endButton);
        }
    }

}
