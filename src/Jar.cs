/*
 * Breaks the jar when OnHit reaches it: it adds an achievement step, shows a coin effect, adds one
 * gold, then replaces itself with the broken prefab.
 */
using UnityEngine;

/// <summary>
/// Class Jar
/// </summary>
public class Jar : MonoBehaviour 
{
    #region Variables
    public GameObject DestroyedJarPrefab;
    #endregion

    #region Unity Methods

    #endregion

    #region Generic Methods
    void DestroyJar()
    {
        
        AchievementsManager.Instance.AddStep("DestroyWithBow", 1);
        EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
        GameData.AddGold(1);

		// The broken jar appears at the same position with identity rotation, then the whole jar
		// is destroyed.
		Instantiate(DestroyedJarPrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);
    }

    void OnHit()
    {
        DestroyJar();
    }

    #endregion
}
