/*
 * Base for components that attach to and detach from owner transforms.
 */
using UnityEngine;

public abstract class AbstractEffectLinkScript : MonoBehaviour
{
    public abstract void Link(Transform thisTransformOwner, Transform otherTransformOwner);
    public abstract void Unlink();
}
