/*
 * Each frame, passes one weapon bone's start point, exactly as the parent creature reports it, to
 * every material on this renderer that has the stretch start property. Unlike
 * StretchUVFromBoneScript, no space conversion is applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class StretchUVScript : MonoBehaviour
{
    public WeaponBoneType m_startBone;

    private Assets.Script.Engine.CreatureScript m_creature;
    private readonly List<Material> m_stretchMaterials = new List<Material>();

    private void Awake()
    {
        m_creature = gameObject.GetComponentInParent<Assets.Script.Engine.CreatureScript>();
        Renderer renderer = gameObject.GetComponent<Renderer>();
        for (int i = 0; i < renderer.materials.Length; i++)
        {
            Material material = renderer.materials[i];
            if (material.HasProperty(ShaderProperties.StretchStartProperty) == false)
            {
                continue;
            }
            m_stretchMaterials.Add(material);
        }
    }

    private void Update()
    {
        if (m_creature == null)
        {
            return;
        }
        // Any bone type other than Weapon1 uses the second weapon's point.
        Vector3 point = m_startBone == WeaponBoneType.Weapon1 ? m_creature.Weapon1StartPoint : m_creature.Weapon2StartPoint;
        for (int i = 0; i < m_stretchMaterials.Count; ++i)
        {
            m_stretchMaterials[i].SetVector(ShaderProperties.StretchStartProperty, point);
        }
    }
}
