/*
 * Empty MonoBehaviour with no fields or methods, marked ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerSpawnScript : MonoBehaviour
{
}
