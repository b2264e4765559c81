/*
 * Ensures WorldGame's AnimatedMolds table holds one inactive MoldPrefab instance per Item ID; only
 * the first object with an unseen ID creates it, later ones find the key and do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Item))]
public class AnimatedMold : MonoBehaviour
{
    #region Globals

    public GameObject MoldPrefab;

    #endregion

    #region Unity Functions

    void Start()
    {
        if (!WorldGame.Instance.AnimatedMolds.ContainsKey(GetComponent<Item>().ID))
        {
            GameObject instantiated = Instantiate(MoldPrefab) as GameObject;
            WorldGame.Instance.AnimatedMolds.Add(GetComponent<Item>().ID, instantiated);

            instantiated.SetActive(false);
        }
    }

    #endregion
}
