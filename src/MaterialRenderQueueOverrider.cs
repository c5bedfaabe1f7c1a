/*
 * At Start, sets the render queue of every material on child renderers to the chosen queue plus
 * m_queueOffset. E.g. Transparent with offset 5 gives 3005.
 */
using UnityEngine;
using System.Collections;

public class MaterialRenderQueueOverrider : MonoBehaviour {
	public enum Queue {
		BackGround = 1000,
		Geometry = 2000,
		AlphaTest = 2450,	
		Transparent = 3000,
		Overlay = 4000,
	}
	
	public Queue m_queue = Queue.Transparent;
	public int m_queueOffset = 0;

	private void Start () {
		var renderers = gameObject.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renderers.Length; i++){
			for(int j = 0; j < renderers[i].materials.Length; j++){
				renderers[i].materials[j].renderQueue = (int)m_queue + m_queueOffset;
			}
		}
	}
}
