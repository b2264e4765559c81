/*
 * Spawns a light puff effect at the object's position when it is disabled, unless the effects
 * placeholder is missing.
 */
using UnityEngine;

	public class OnDisableAddAduroEffect : MonoBehaviour {
		
		void OnDisable() {
			
			if(Effects.Instance.EffectsPlaceholder == null) {
				return;
			}
			
			EffectsManager.Instance.AddLightPofEffect(transform.position);
		}
	}
