/*
 * Drives an on-screen direction indicator. Awake picks boss or normal sprites from the combat
 * type, and SetRotation moves and turns the indicator. Visibility combines the Enabled flag with a
 * hide lock taken through LockHide and released through UnlockHide.
 */
using Assets.Script.Engine;
using UnityEngine;

public class MoveIndicator : MonoBehaviour
{
    public UISprite m_arrowImage;
    public UISprite m_goImage;
    public GameObject m_rotationTarget;

    private bool m_enabled;
    private Vector3 m_position;
    private readonly UserControlHalt m_hideLock = new UserControlHalt();

    private void Awake()
    {
        m_position = new Vector3();
        // Coop and EliteRaid use the boss arrow and mark; every other combat type uses the regular
        // ones.
        IsRaidType(Engine.Instance.CombatType == CombatType.Coop || Engine.Instance.CombatType == CombatType.EliteRaid);
    }

    void IsRaidType(bool type)
    {
        if (type)
        {
            m_arrowImage.spriteName = "ingame_bossAllow";
            m_goImage.spriteName = "ingame_BossMark";
        }
        else
        {
            m_arrowImage.spriteName = "ingame_goAllow";
            m_goImage.spriteName = "ingame_go_Mark";
        }
    }

    public bool Enabled
    {
        get
        {
            return m_enabled;
        }
        set
        {
            m_enabled = value;
            SetActive();
        }
    }

    public Handle LockHide()
    {
        Handle handle = m_hideLock.LockHalt();
        SetActive();
        return handle;
    }

    public void UnlockHide(Handle handle)
    {
        m_hideLock.UnlockHalt(handle);
        SetActive();
    }

    private bool CheckHide
    {
        get
        {
            // Hidden when disabled or while m_hideLock reports a halt; the Enabled setter and both
            // lock calls re-apply this through SetActive.
            return !m_enabled || m_hideLock.Halt;
        }
    }

    private void SetActive()
    {
        if (CheckHide)
        {
            m_arrowImage.gameObject.SetActive(false);
            m_goImage.gameObject.SetActive(false);
        }
        else
        {
            m_arrowImage.gameObject.SetActive(true);
            m_goImage.gameObject.SetActive(true);
        }
    }

    public void SetRotation(int xPosition, int yPosition, float rotation)
    {

        m_position.x = xPosition;
        m_position.y = yPosition;

        // m_position is reused, so its z stays 0 from Awake. The rotation turns only the child
        // target, around the z axis in degrees.
        transform.localPosition = m_position;
        m_rotationTarget.transform.localRotation = Quaternion.Euler(0, 0, rotation);
    }
}
