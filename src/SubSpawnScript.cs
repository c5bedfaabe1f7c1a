/*
 * Empty MonoBehaviour component with no fields, callbacks or methods.
 */
using UnityEngine;

public class SubSpawnScript : MonoBehaviour {
}
