/*
 * Two bullet modes: Single at 0 and Double at 1.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public enum RandomBulletType
    {
        Single,
        Double,
    }
}
