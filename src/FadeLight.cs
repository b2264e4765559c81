/*
 * Dims the light from StartIntensity each time it is enabled, by StartIntensity/Duration per
 * second while intensity is positive; e.g. 4 over 2 s drops by 2 per second.
 */
using UnityEngine;

public class FadeLight : MonoBehaviour 
{
        
        public float StartIntensity;
        public float Duration;
        
        private Light m_pLight;
        
        
        void OnEnable()
        {
                if( m_pLight == null )
                        m_pLight = GetComponent<Light>();
				m_pLight.intensity = StartIntensity;
	
        }
        
        void Update()
        {
                if( m_pLight.intensity > 0.0f)
						m_pLight.intensity -= (StartIntensity / Duration) * TimeManager.deltaTime;
	
        }   
}
