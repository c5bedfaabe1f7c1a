/*
 * Switches music when the local player's exploration character enters or leaves this trigger
 * volume. The parent ExplorationRespawnManagerScript supplies the warning audio ID, the fade time
 * and the warning state. On entry during a warning, the background track stops and the warning
 * track starts from the same playback time. On exit, the warning track stops and the background
 * track resumes at the warning track's time. The global crossfade time is overridden around each
 * play call and then restored.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
	public class ExplorationAudioScript : MonoBehaviour 
	{
		private AudioObject m_audioObject;
		private PlayMusicOnEnable m_playMusicOnEnable;
		private ExplorationRespawnManagerScript m_manager;
		
		void Awake()
		{
			m_playMusicOnEnable = FindObjectOfType<PlayMusicOnEnable>();
			m_manager = GetComponentInParent<ExplorationRespawnManagerScript>();
		}
		
		void OnTriggerEnter(Collider other)
		{
			// Only entry checks the warning state; exit does not.
			if(m_manager.WarningState == false)
			{
				return;
			}

			// CharacterController colliders are skipped, so only the player's other colliders lead
			// to the creature lookup.
			if(other is CharacterController)
			{
				return;
			}

			Engine.CreatureScript creature = Util.GetExplorationPcFromCollider(other);
			if(creature == null)
			{
				return;
			}

			if(!creature.IsMySelf)
			{
				return;
			}

			PlayWarning();
		}
		
		void OnTriggerExit(Collider other)
		{
			if(other is CharacterController)
			{
				return;
			}

			Engine.CreatureScript creature = Util.GetExplorationPcFromCollider(other);
			if(creature == null)
			{
				return;
			}
			
			if(!creature.IsMySelf)
			{
				return;
			}

			PlayBGM();
		}
		
		public void PlayWarning()
		{
			if(Util.IsNullOrEmpty(m_manager.m_audioID))
			{
				return;
			}

			float playTime = 0f;
			if(m_playMusicOnEnable != null)
			{
				playTime = Engine.Engine.Instance.GetMusicTime();
				Engine.Engine.Instance.StopMusic(m_manager.m_audioFadeTime);
			}

			// While a warning track is held, a second entry does not start another one.
			if(m_audioObject == null)
			{
				float originFadeTime = AudioController.Instance.musicCrossFadeTime;
				AudioController.Instance.musicCrossFadeTime = m_manager.m_audioFadeTime;
				m_audioObject = AudioController.PlayMusic(m_manager.m_audioID, 1f, 0f, playTime);
				AudioController.Instance.musicCrossFadeTime = originFadeTime;
			}
		}
		
		public void PlayBGM()
		{
			float playTime = 0f;
			// The background track resumes where the warning stopped. For example, a warning at
			// 12.5 s restarts the background music at 12.5 s.
			if(m_audioObject != null)
			{
				playTime = m_audioObject.audioTime;
				m_audioObject.Stop(m_manager.m_audioFadeTime);
				m_audioObject = null;
			}
			if(m_playMusicOnEnable != null)
			{
				float originFadeTime = AudioController.Instance.musicCrossFadeTime;
				AudioController.Instance.musicCrossFadeTime = m_manager.m_audioFadeTime;
				Engine.Engine.Instance.PlayMusic(m_playMusicOnEnable.audioID, playTime);
				AudioController.Instance.musicCrossFadeTime = originFadeTime;
			}
		}
	}
}
