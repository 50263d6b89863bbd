/*
 * Particle-system effect that plays on show and, when not looping, hides itself after its start
 * lifetime plus its duration. For example, a 1 s duration with a 0.5 s lifetime hides it after 1.5
 * s. Hiding stops and clears the particles.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 粒子效果
/// </summary>
public class ParticleEffect : EffectObject
{
	private ParticleSystem m_particle;
	
	private void Awake()
	{
		m_particle = GetComponent<ParticleSystem>();
		// Adds a ParticleSystem when the prefab has none, so later calls always have one to use.
		if(m_particle == null)
		{
			m_particle = gameObject.AddComponent<ParticleSystem>();
		}
	}
	
	public override void ShowObject(object param = null, endEventListner eventTrigger = null)
	{
		base.ShowObject(param, eventTrigger);
		
		if(m_particle != null)
		{
			m_particle.Play();
			if(!m_particle.loop) StartCoroutine(delayHideObject(m_particle.startLifetime + m_particle.duration));
		}
	}
	
	IEnumerator delayHideObject(float time)
	{
		yield return new WaitForSeconds(time);
		HideObject();
	}
	
	public override void HideObject()
	{
		if(!m_isShow) return;
		base.HideObject();
		if(m_particle != null)
		{
			m_particle.Stop();
			m_particle.Clear();
			m_particle.IsAlive();
		}
	}

}
