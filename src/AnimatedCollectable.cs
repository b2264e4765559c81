/*
 * Plays the opening animation of an animated collectable that AnimatedCollectablesManager has
 * placed on a tapped item. Flower and shell openings are reported to the quest manager, going by
 * the object's name. After one second it hides the animator's parent and asks the manager to place
 * an opened-state object where the item stands. ForceDeactivation does that hand-off at once, so
 * SetWorldItem must be called before either path runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedCollectable : MonoBehaviour
{
    #region Globals

    public Animator animatorComp;
    protected Item myWorldItem;
    protected Vector3 startScale;

    #endregion

    #region Unity Functions

    private void Awake()
    {
        startScale = transform.localScale;
    }

    #endregion

    #region Main Functions

    public void SetWorldItem(Item _item)
    {
        myWorldItem = _item;
    }

    public void PlayAnimation()
    {
        animatorComp.Play("collectable_open", 0, 0.0f);

		// These are substring tests on the GameObject name, and a name that contains both words
		// counts only as a flower.
		if (transform.name.Contains("Flower"))
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.OpenFlowers);
		}
		else if (transform.name.Contains("Shell"))
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.OpenShell);
		}

        StartCoroutine(DeActivateAfter(1.0f));
    }

    public void ForceDeactivation()
    {
        AnimatedCollectablesManager.Instance.OnPlaceOpenAnimatedCollectable(myWorldItem);
        this.gameObject.SetActive(false);
    }

    #endregion

    #region Coroutines

    private IEnumerator DeActivateAfter(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        // The manager looks for free instances with activeInHierarchy, so hiding this parent is
        // what returns the instance to its pool.
        animatorComp.transform.parent.gameObject.SetActive(false);

        AnimatedCollectablesManager.Instance.OnPlaceOpenAnimatedCollectable(myWorldItem);
    }

    #endregion
}
