/*
 * Keeps two fixed pools per animated collectable type: animated instances that play the opening,
 * and plain objects that show the opened state. When an item is tapped, OnCollectableCollect moves
 * a free animated instance onto it and plays it. That instance later calls
 * OnPlaceOpenAnimatedCollectable, which places an opened object at the same spot and shrinks it
 * away after 30% of the item's respawn time. Any type other than typeB uses the typeA pools, and
 * Instance is only usable after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedCollectablesManager : MonoBehaviour
{
    #region Globals

    public AnimatedCollectable[] typeAPoolAnimated;
    public GameObject[] typeAPoolOpened;
    public AnimatedCollectable[] typeBPoolAnimated;
    public GameObject[] typeBPoolOpened;
    
    public static AnimatedCollectablesManager Instance;

    /// <summary>
    /// Game time at which the current ten-second pool-shortage window started; -1 lets the first
    /// shortage open a window.
    /// </summary>
    protected float lastNotFoundTime = -1.0f;

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
    }

    #endregion

    #region Main Functions

    public void OnCollectableCollect(Item item)
    {
        AnimatedCollectable[] pool;
        switch (item.animatedType)
        {
            case (Item.AnimatedCollectableType.typeB):
                {
                    pool = typeBPoolAnimated;
                    break;
                }
            default:
                {
                    pool = typeAPoolAnimated;
                    break;
                }
        }

        // Defaults to the first element, so when every instance is busy the first one is
        // force-deactivated and reused; an empty pool throws here.
        AnimatedCollectable InstantiatedObject = pool[0];
        bool bFound = false;
        for (int i = 0; i < pool.Length; i++)
        {
            AnimatedCollectable currentComponent = pool[i];
            if (!currentComponent.gameObject.activeInHierarchy)
            {
                InstantiatedObject = currentComponent;
                bFound = true;
                break;
            }
        }
        
        if (!bFound)
        {
            // This places the opened object for the interrupted item at once, so its earlier
            // opening still leaves an opened object behind.
            InstantiatedObject.ForceDeactivation();
        }

        // Copying the item's transform makes the animation play exactly where the tapped item
        // stands.
        InstantiatedObject.transform.position = item.transform.position;
        InstantiatedObject.transform.rotation = item.transform.rotation;
        InstantiatedObject.transform.localScale = item.transform.localScale;
        InstantiatedObject.gameObject.SetActive(true);
        InstantiatedObject.SetWorldItem(item);

        InstantiatedObject.PlayAnimation();
    }

    public void OnPlaceOpenAnimatedCollectable(Item item)
    {
        GameObject[] pool;
        switch (item.animatedType)
        {
            case (Item.AnimatedCollectableType.typeB):
                {
                    pool = typeBPoolOpened;
                    break;
                }
            default:
                {
                    pool = typeAPoolOpened;
                    break;
                }
        }

        // Starts as the first element, which is what a shortage reuses unless the ten-second rule
        // below picks the last one.
        GameObject InstantiatedObject = pool[0];
        bool bFound = false;
        foreach (GameObject currentComponent in pool)
        {
            if (!currentComponent.gameObject.activeInHierarchy)
            {
                InstantiatedObject = currentComponent;
                bFound = true;
                break;
            }
        }

        // With every opened object busy, a shortage inside ten seconds of the window start reuses
        // the last slot; otherwise the window restarts and the first slot is reused. Example:
        // shortages at 20 s, 25 s and 31 s reuse the first, last and first slot.
        if (!bFound)
        {
            float fCurrentTimer = TimeManager.Instance.MasterSource.TotalTime;
            if (fCurrentTimer - lastNotFoundTime < 10.0f)
            {
                InstantiatedObject = pool[pool.Length - 1];
            }
            else
            {
                lastNotFoundTime = fCurrentTimer;
            }
        }

        InstantiatedObject.transform.position = item.transform.position;
        InstantiatedObject.transform.rotation = item.transform.rotation;
		InstantiatedObject.transform.localScale = item.transform.localScale;
        InstantiatedObject.gameObject.SetActive(true);

		// Example: a RespawnTime of 20 keeps the opened object for 6 seconds before it shrinks;
		// the item must carry a Collectable.
		StartCoroutine(DeActivateAfter(InstantiatedObject, item.GetComponent<Collectable>().RespawnTime * 0.3f));
    }

    #region Coroutines

    /// <summary>
    /// Shrinks the scale vector toward zero by 1.5 units of length per second. The loop tests only
    /// x, then sets the scale to one on every axis and hides the object, ready for its next
    /// placement. Example: a (1,1,1) scale, length about 1.73, takes about 1.15 seconds.
    /// </summary>
    private IEnumerator DeActivateAfter(GameObject GO, float fTime)
	{
		yield return new WaitForSeconds(fTime);

		const float ANIMATION_SCALE_SPEED = 1.5f;

        while (GO.transform.localScale.x > 0.0f)
        {
			GO.transform.localScale = Vector3.MoveTowards(GO.transform.localScale, Vector3.zero, ANIMATION_SCALE_SPEED * Time.deltaTime);

            yield return new WaitForEndOfFrame();
        }
        
        GO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        GO.gameObject.SetActive(false);
	}

    #endregion

    #endregion
}
