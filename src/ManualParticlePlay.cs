/*
 * On every enable, stops all child particle systems and then restarts them together after m_delay
 * seconds through a coroutine.
 */
using System.Collections;
using UnityEngine;

public class ManualParticlePlay : MonoBehaviour {
	public float m_delay = 0.0f;

	public void OnEnable(){
		ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < particleSystems.Length; i++){
			// Stopping first holds back systems that would otherwise already be playing before the
			// delay ends.
			particleSystems[i].Stop(withChildren: true);
		}
		StartCoroutine(DelayAndPlay(particleSystems));
	}
	
	private IEnumerator DelayAndPlay(ParticleSystem[] ps){
		yield return new WaitForSeconds(m_delay);
		for(int i = 0; i < ps.Length; i++){
			ps[i].Play(withChildren: true);
		}
	}
}
