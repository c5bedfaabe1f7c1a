/*
 * Only holds an array of lightmap textures set from outside; it has no behaviour.
 */
using UnityEngine;

public class LightmapDummyLoader : MonoBehaviour {
	public Texture2D[] m_lightmaps;
}
