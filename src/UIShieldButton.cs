/*
 * Shows the player's shield energy as a number next to a good or broken shield icon. Awake caches
 * the three child objects by name, OnEnable looks up the player's Character and refreshes, and
 * UpdateShieldUI can be called again whenever the energy changes.
 */
using UnityEngine;

public class UIShieldButton : MonoBehaviour
{
    // Reference to shield ui elements
    protected GameObject brokenShieldIco;
    protected GameObject goodShieldIco;
    protected UITextField tfShield;
    // Player reference
    protected Character playerRef;

    void Awake()
    {
        // Init ui references
        brokenShieldIco = transform.FindChild("BrokenShieldIco").gameObject;
        goodShieldIco = transform.FindChild("GoodShieldIco").gameObject;
        tfShield = transform.FindChild("tfShield").GetComponent<UITextField>();
    }

    void OnEnable()
    {
        // Search player reference
        playerRef = GameManager.Instance.playerGO.GetComponent<Character>();
        // Update shield ui info
        UpdateShieldUI();
    }

    public void UpdateShieldUI()
    {
        // Does nothing when the player object has no Character.
        if (playerRef != null)
        {
            tfShield.text = playerRef.ShieldEnergy.ToString();
            // At zero or below, the broken icon shows and the number is hidden; any positive
            // energy shows the good icon and the count.
            brokenShieldIco.SetActive(playerRef.ShieldEnergy <= 0);
            goodShieldIco.SetActive(playerRef.ShieldEnergy > 0);
            tfShield.gameObject.SetActive(playerRef.ShieldEnergy > 0);
        }
    }
}
