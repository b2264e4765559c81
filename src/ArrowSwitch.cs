/*
 * Fires SwitchEvent and spawns a short-lived hit effect when a collider whose GameObject name
 * contains "Arrow" enters this trigger.
 */
using UnityEngine;
using SBS.Core;

public class ArrowSwitch : MonoBehaviour
{
    public Signal SwitchEvent;
    public GameObject HitEffect;
    public Transform HitEffectPos;

    private void OnTriggerEnter(Collider kCollider)
    {
        if (kCollider.gameObject.name.Contains("Arrow"))
        {
            if (SwitchEvent != null)
            {
                SwitchEvent.Invoke();
            }

            if(HitEffect != null)
            {
                // HitEffectPos must be set whenever HitEffect is; the copy is destroyed after 2
                // seconds.
                GameObject kHitEffect = Instantiate(HitEffect, HitEffectPos.position, HitEffectPos.rotation) as GameObject;
                Destroy(kHitEffect, 2);
            }
        }

    }
}
