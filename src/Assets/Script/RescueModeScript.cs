/*
 * Game mode that fails the stage once enough hostages have died. It clears the stage when the
 * boss, if there is one, is dead and every living hostage is rescued. Update polls both conditions
 * each frame. Failure sets m_failed, and a clear sets m_hostages to null, so either outcome is
 * reported only once.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Script
{
    public class RescueModeScript : MonoBehaviour, IGameMode
    {
        public CreatureScript[] m_hostages;
        public int m_gameOverHostageDeadCount;
        public RescuePointScript m_rescuePoint;
        public string m_failMsg;
        public bool m_enableClearSound = true;

        public CreatureScript m_boss;

        public RescueMode m_rescueMode;

        private readonly HashSet<NetID> m_deadBodies = new HashSet<NetID>();

        private bool m_failed;

        private void Start()
        {
            // Without a hostage array the recorder's remaining count is left untouched.
            if (m_hostages != null)
                Engine.Engine.Instance.CombatRecorder.RemainHostageCount = m_hostages.Length;
        }

        public bool IsFailed()
        {
            return m_failed;
        }

        public void SetCore(bool isHost)
        {
        }

        private void Update()
        {
            if (m_failed)
                return;

            if(m_hostages == null) return;

            foreach (CreatureScript hostage in m_hostages)
            {
                if (Util.IsNull(hostage))
                    continue;

                // The NetID set keeps one dead hostage from being counted on every frame.
                if (hostage.IsDead && !m_deadBodies.Contains(hostage.NetID))
                    m_deadBodies.Add(hostage.NetID);

                // The threshold is checked inside the loop, so failure fires during the scan that
                // reaches it. With a threshold of 0 or less, the first non-null hostage ends the
                // stage.
                if (m_deadBodies.Count >= m_gameOverHostageDeadCount)
                {
                    m_failed = true;

                    UIContainer uiContainer = Engine.Engine.Instance.UIContainer;
                    if (!string.IsNullOrEmpty(m_failMsg))
                    {
                        uiContainer.CreateNotice(true, m_failMsg, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
                    }

                    return;
                }
            }

            // A missing boss counts as a dead one.
            if (m_boss == null || m_boss.IsDead)
            {
                if (CheckAllRescued())
                {
                    Engine.Engine.Instance.StageClearScript.ForceStageClear();

                    // Play Clear sound
                    PlayClearSound();

                    // Setting this to null makes the next Update return early, so the stage clear
                    // and the sound happen only once.
                    m_hostages = null;
                }
            }
        }

        /// <summary>
        /// Does nothing if clear sounds are disabled or finish music already played. Otherwise it
        /// stops the music and plays each configured clear sound that is not empty.
        /// </summary>
        private void PlayClearSound()
        {
            if (!m_enableClearSound) return;

            // Check duplicated play
            if (Engine.Engine.Instance.FinishMusicPlayed)
                return;

            // Total stop
            Engine.Engine.Instance.StopMusic(-1.0f);

            if (!string.IsNullOrEmpty(Engine.Engine.Instance.DataManager.m_bossClearSound1))
            {
                AudioController.Play(Engine.Engine.Instance.DataManager.m_bossClearSound1);
            }
            if (!string.IsNullOrEmpty(Engine.Engine.Instance.DataManager.m_bossClearSound2))
            {
                Engine.Engine.Instance.PlayFinishMusic(Engine.Engine.Instance.DataManager.m_bossClearSound2);
            }
        }

        /// <summary>
        /// Dead or destroyed hostages are skipped, so a set with no living hostages counts as all
        /// rescued.
        /// </summary>
        private bool CheckAllRescued()
        {
            foreach (CreatureScript hostage in m_hostages)
            {
                if (Util.IsNull(hostage) || hostage.IsDead)// 죽은 사람은 체크하지 않음
                    continue;

                if (hostage.RescueCompleted == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
