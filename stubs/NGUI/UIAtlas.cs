// Stands in for NGUI's UIAtlas: the material that holds a set of sprites.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;

    public Material spriteMaterial
    {
        get { return material; }
        set { material = value; }
    }
}
