/*
 * Holds a Speed multiplier that derived animators apply to time.
 */
using UnityEngine;

public abstract class EffectAnimatorSpeedControl : MonoBehaviour
{
    public float Speed
    {
        get;
        set;
    }
}
