/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationCreaturePrefab : MonoBehaviour
    {
    }
}
