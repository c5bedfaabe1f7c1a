/*
 * Drives a treasure box in the scene. Start spawns an idle effect. While the local player is
 * within m_searchDistance, Update asks players to walk to the box once a second. A trigger hit
 * from the local player's character opens the box. Opening plays the box animation, winds down the
 * idle effect, spawns an open effect, may spawn a golden toad creature, and reports the opening to
 * CombatRecorder. m_opened and m_completed make this one-way: after opening, the next Update stops
 * the walk request once, and after that Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class GoldBoxScript : NetIDScript
{
    public GameObject m_goldenToad;
    public GameObject m_effect;
    public GameObject m_openEffect;
    public float m_searchDistance = 20.0f;
    /// <summary>
    /// When set, the box never requests or stops auto-walking, but touching it still opens it.
    /// </summary>
    public bool m_dontAutoFind = false;

    bool m_opened = false;
    /// <summary>
    /// Seconds since the last distance check. The check runs once this passes 1.0, so with 0.3 s
    /// frames it runs on the fourth frame (1.2 s) and the count then restarts from 0.
    /// </summary>
    float m_checkElapsedTime = 0.0f;

    GameObject m_effectHandle = null;

    bool m_completed = false;

    void OnTriggerEnter(Collider other)
    {
        if (m_opened)
        {
            return;
        }

        // Hits from CharacterController colliders are ignored, so only the character's other
        // colliders can open the box.
        var otherType = other as CharacterController;
        if (otherType != null)
        {
            return;
        }

        var pc = Util.GetPcFromCollider(other, false);
        if (pc == null)
        {
            return;
        }

        // Only the local player's character opens the box; other players' characters pass through
        // without effect.
        if (!pc.IsMySelf)
        {
            return;
        }

        Open();
    }

    void Update()
    {
        if(Engine.Instance.Player == null)
        {
            return;
        }

        if (m_dontAutoFind)
        {
            return;
        }

        if (m_completed)
        {
            return;
        }
        
        // The stop request is sent once, on the first frame after Open, and m_completed then skips
        // every later frame.
        if (m_opened)
        {
            CallPlayerStopGoto();
            m_completed = true;
            return;
        }

        m_checkElapsedTime += Engine.Instance.DeltaTime;
        if (m_checkElapsedTime > 1.0f)
        {
            m_checkElapsedTime = 0.0f;
            var distance = CommonMath.GetDistance(transform.position, Engine.Instance.Player.Position);
            if (distance < m_searchDistance)
            {
                CallPlayerAutoGoto();
            }
        }
    }

    void CallPlayerAutoGoto()
    {
        if(m_dontAutoFind)
        {
            return;
        }

        if(Engine.Instance.Player == null)
        {
            return;
        }

        // Both auto-walk calls identify the box by its NetID, so an unset NetID is logged and the
        // request is dropped.
        if (NetID == NetID.Invalid)
        {
            Debug.LogError("Auto Go To NetID is invalid : " + name);
            return;
        }

        Util.AutoGoToPlayers(NetID, transform.position, false);
    }

    void CallPlayerStopGoto()
    {
        if (m_dontAutoFind)
        {
            return;
        }

        if (Engine.Instance.Player == null)
        {
            return;
        }

        if (NetID == NetID.Invalid)
        {
            Debug.LogError("Auto Go To NetID is invalid : " + name);
            return;
        }

        Util.StopGoToPlayers(NetID);
    }

    void Open()
    {
        GetComponent<Animation>().Play();
        m_opened = true;

        DisposeEffect();

        if (m_openEffect != null)
        {
            GameObjectPool.Instantiate(m_openEffect, transform.position, transform.rotation);
        }


        InstantiateGoldenToad();

        Engine.Instance.CombatRecorder.BoxOpened();
    }
    
    void DisposeEffect()
    {
        if (m_effectHandle == null)
        {
            return;
        }

        // With no particle systems, the handle is destroyed at once. Otherwise emission stops and
        // the object is destroyed 3 seconds later, which lets the particles already alive finish.
        var effect = m_effectHandle.GetComponentsInChildren<ParticleSystem>();
        if (effect == null || effect.Length == 0)
        {
            GameObjectPool.Destroy(m_effectHandle);
            m_effectHandle = null;
        }
        else
        {
            foreach (var eff in effect)
            {
                eff.Stop();
            }

            StartCoroutine(DisposeEffectCoroutine());
        }        
    }

    IEnumerator DisposeEffectCoroutine()
    {
        yield return new WaitForSeconds(3.0f);

        GameObjectPool.Destroy(m_effectHandle);
        m_effectHandle = null;
    }

    void Start()
    {
        if (m_effect != null)
        {
            m_effectHandle = GameObjectPool.Instantiate(m_effect, transform.position, transform.rotation);
        }
    }

    void InstantiateGoldenToad()
    {
        // The toad spawns only when CombatRecorder reports a golden toad for this combat and a
        // prefab is assigned.
        if(!Engine.Instance.CombatRecorder.GoldenToad)
        {
            return;
        }

        if (m_goldenToad == null)
        {
            return;
        }

        var handle = (GameObject)Instantiate(m_goldenToad, transform.position, transform.rotation);
        var target = handle.GetComponent<CreatureScript>();

        var netID = new NetID(5000000);

        CreatureInfo info = new CreatureInfo(
            CreatureType.GoldenToad,
            string.Empty,
            NameTable.GetFullName(target.NameID),
            target.ClassID,
            netID,
            target.Stat.m_maxHp,
            Level.Invalid,
            new Exp(0),
            null, 
            new SkillGrownID[0],
            new TimeOptionInfo[0],
            ElementalType.None,
            new ElementalInfo[0]);

        target.InitCreature(
            info,
            Engine.Instance.IsHost,
            false,
            false,
            true,
            CreatureShaderUtil.LightQuality.OnePixelLight,
            true,
            false,
            false,
            -1,
            null,
            true,
            KillChildrenOption.None,
            false);
        target.InitAI(SystemAIType.GoldenToad, Vector3.zero, 0);
        // Runs after InitCreature and InitAI, and places the toad at the box with the box's yaw.
        target.Spawn(transform.position, transform.rotation.eulerAngles.y, null, null, false, false);
    }
}
