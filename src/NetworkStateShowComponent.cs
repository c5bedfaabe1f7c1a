/*
 * Turns a fraction into a number of active quality bars. For example, 0.5 with four bars shows
 * two, and any positive fraction shows at least one.
 */
using UnityEngine;

public class NetworkStateShowComponent : MonoBehaviour {

    [SerializeField]
    private GameObject[] m_qualityObjects;
    
	// Use this for initialization
	private void Start () {
	
	}
	
    public void SetData(float antenaRate) {
        int showCount = Mathf.CeilToInt(antenaRate * m_qualityObjects.Length);

        for (int i = 0; i < m_qualityObjects.Length; i++ ) {
            m_qualityObjects[i].SetActive(i < showCount);
        }
    }
}
