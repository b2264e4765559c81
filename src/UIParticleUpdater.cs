/*
 * Advances this object's particle system and its children by real elapsed time each frame, so the
 * effect moves independently of Time.timeScale. Update does nothing if there is no particle
 * system.
 */
using UnityEngine;
public class UIParticleUpdater : MonoBehaviour
{
	private double m_fLastTime;

	private ParticleSystem m_pParticles;

	private void Start()
	{
		this.m_fLastTime = (double)Time.realtimeSinceStartup;
		this.m_pParticles = base.GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		if (this.m_pParticles == null)
		{
			return;
		}
		float deltaTime = Time.realtimeSinceStartup - (float)this.m_fLastTime;
		this.m_pParticles.Simulate(deltaTime, true, false);
		this.m_fLastTime = (double)Time.realtimeSinceStartup;
	}
}
