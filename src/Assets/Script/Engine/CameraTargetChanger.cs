/*
 * Lets clicks on the player or a party member in the combat HUD move the camera onto that
 * creature, but only while the changer is enabled. Turning it off puts the camera back on the
 * player.
 */
using ServerLibrary.Packets;
using Assets.Script.Common;

namespace Assets.Script.Engine
{
    public class CameraTargetChanger
    {
        bool m_enabled = false;
        /// <summary>
        /// Subscribes to the HUD events at construction, so the combat HUD scene must already exist
        /// when this object is built.
        /// </summary>
        public CameraTargetChanger()
        {
            CombatHUDScene scene = Engine.Instance.UIContainer.CombatHUDScene;
            scene.OnPlayerClick += OnPlayerClick;
            scene.OnPartyMemberClick += OnPartyMemberClick;
        }

        public bool Enabled => m_enabled;

        public void OnPlayerClick()
        {
            if (false == m_enabled)
                return;

            Engine.Instance.Camera.SetTarget(new CameraTarget(Engine.Instance.Player), false,
                string.Empty, 0.0f, -1.0f);
            Engine.Instance.UIContainer.KillNotice();
        }

        void OnPartyMemberClick(NetID netID)
        {
            if (false == m_enabled)
                return;

            // A NetID the repository cannot resolve leaves the camera and the notice unchanged.
            CreatureScript target = Engine.Instance.CreatureRepository.Get(netID);
            if (target == null)
                return;

            Engine.Instance.Camera.SetTarget(new CameraTarget(target), false,
                string.Empty, 0.0f, -1.0f);
            Engine.Instance.UIContainer.KillNotice();
        }

        public void SetEnabled(bool _enabled)
        {
            // Setting the same value again does nothing, so the camera returns to the player only
            // when the value changes from true to false.
            if (m_enabled == _enabled)
                return;

            m_enabled = _enabled;
            if (false == m_enabled)
            {
                Engine.Instance.Camera.SetTarget(new CameraTarget(Engine.Instance.Player), false
                    , string.Empty, 0.0f, -1.0f);
            }
        }
    }
}
