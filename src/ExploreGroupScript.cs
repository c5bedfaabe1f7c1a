/*
 * Component that only carries an exploration group ID set in the inspector.
 */
using UnityEngine;

public class ExploreGroupScript : MonoBehaviour {
	public int		G_ID;
}
