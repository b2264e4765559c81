/*
 * Shows one of three shield state icons chosen from the player's shield percentage, refreshed on
 * enable and on each UpdateShieldUI call.
 */
using UnityEngine;

public class UIShieldStateButton : MonoBehaviour
{
    public GameObject goodIcon;
    public GameObject yellowIcon;
    public GameObject redIcon;

    // Player reference
    protected Character playerRef;

    void OnEnable()
    {
        // Search player reference
        playerRef = GameManager.Instance.playerGO.GetComponent<Character>();
        // Update shield ui info
        UpdateShieldUI();
    }

    public void UpdateShieldUI()
    {
        if (playerRef != null)
        {
            float shieldPercent = playerRef.GetShieldPercent();
            // The bands do not overlap, so exactly one icon is active: up to 25 is red, above 25
            // up to 75 is yellow, above 75 is good; 50 shows only yellow.
            redIcon.SetActive(shieldPercent <= 25);
            yellowIcon.SetActive((shieldPercent <= 75) && (shieldPercent > 25));            
            goodIcon.SetActive(shieldPercent > 75);
           
        }
    }
}
