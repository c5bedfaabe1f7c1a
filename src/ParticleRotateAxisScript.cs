/*
 * Each frame, including in edit mode, sets the rotation axis of every live particle in this
 * object's particle system. It reads the particles into a reusable buffer, sets axisOfRotation on
 * each, and writes them back.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ParticleRotateAxisScript : MonoBehaviour {
	public Vector3 m_particleAxis = Vector3.forward;
	
	private ParticleSystem m_particlesystem = null;
	private ParticleSystem.Particle[] m_particleCache = new ParticleSystem.Particle[0];

	private void Start () {
		m_particlesystem = gameObject.GetComponent<ParticleSystem>();
		if(m_particlesystem == null){
			return;
		}
		RefreshParticleCache();
	}
	
	private void RefreshParticleCache(){
		// Reallocates only when maxParticles changes, so the buffer can hold every particle that
		// GetParticles returns.
		if(m_particleCache.Length != m_particlesystem.maxParticles){
			m_particleCache = new ParticleSystem.Particle[m_particlesystem.maxParticles];
		}
	}

	private void Update(){
		if(m_particlesystem == null){
			return;
		}
		
		RefreshParticleCache();
		
		int count = m_particlesystem.GetParticles(m_particleCache);
		for (int i = 0; i < count; i++ ){
			m_particleCache[i].axisOfRotation = m_particleAxis;
		}
		
		// Writes back only as many particles as were read.
		m_particlesystem.SetParticles(m_particleCache, count);
	}
}
