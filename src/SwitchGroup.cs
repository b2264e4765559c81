/*
 * Checks that a set of Switch levers is pulled in the order of Combination. Each correct lever
 * advances m_iCurrentIndex and stays down. A wrong lever plays a failure sound and resets the
 * group, raising every lever. When the whole order is done, light effects play on each lever in
 * turn and OnCombinationComplete fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SBS.Core;

public class SwitchGroup : MonoBehaviour
{
    public Switch[] Combination;
    public bool RandomizeCombination;
    public Signal OnCombinationComplete;

    private int m_iCurrentIndex;
    private bool m_bCompleted;


	private void Start () 
    {
        ResetGroup();	
	}

    /// <summary>
    /// Called from Start and after each mistake, so a randomized order is shuffled again after
    /// every failure.
    /// </summary>
    public void ResetGroup()
    {
        m_bCompleted     = false;
        m_iCurrentIndex  = 0;

        foreach (Switch pSwitch in Combination)
        {
            pSwitch.ResetIfDown();
        }

        // Make sure we are resetting if needed.
        if (RandomizeCombination)
        {
            GameUtils.Shuffle(Combination);
        }
    }

    public void SwitchDown(Switch pSwitch)
    {
        if (m_bCompleted)
        {
            return;
        }

        // Is the switch correct?
        if (Combination[m_iCurrentIndex] == pSwitch)
        {
            m_iCurrentIndex++;
            pSwitch.Triggered = true;
        }
        else
        {
            GameAudioManager.Instance.PlaySound("enigma_failed");
            ResetGroup();
            return;
        }

        // Did we complete the combination?
        if (m_iCurrentIndex >= Combination.Length)
        {
            AddCompleteEffects();
            m_bCompleted = true;
        }
    }

    private void AddCompleteEffects()
    {
        GameAudioManager.Instance.PlaySound("enigma_unlocked");
        StartCoroutine(AddEffects());
    }

    /// <summary>
    /// After 0.4 s, one effect plays per lever, 0.1 s apart, so three levers fire the signal about
    /// 0.7 s after completion.
    /// </summary>
    private IEnumerator AddEffects()
    {
        yield return new WaitForSeconds(0.4f);

        foreach (Switch kSwitch in Combination)
        {
            EffectsManager.Instance.AddLightPofEffect(kSwitch.transform.position);
            yield return new WaitForSeconds(0.1f);
        }
        OnCombinationComplete.Invoke();
    }
}
