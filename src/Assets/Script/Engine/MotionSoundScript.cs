/*
 * Plays the sounds set up for a character's animations. SetOwner stores the owner and groups the
 * inspector items by animation name, so it must run before Play finds anything. Play stops the
 * previous animation's sounds and creates one AudioHandle per item of the new animation.
 * UpdateSoundPlaySpeed must then be called each frame so that each handle advances its own clock
 * and starts its audio once its delay is reached. Volume is scaled by the owner's
 * AudioVolumeForCreature.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Script.Engine
{
	/// <summary>
	/// MotionSoundLibrary와 연계해 다양한 환경에서(거리, 칩, 등) 소리가 나는 캐릭터가 사용한다.
	/// </summary>
	public class MotionSoundScript : MonoBehaviour
	{
        /// <summary>
        /// One sound cue: Delay is measured on the handle's clock, which advances by frame time
        /// times the speed given to UpdateSoundPlaySpeed; with m_loop the cue replays every
        /// m_loopTime at the same offset.
        /// </summary>
        [System.Serializable]
        public class Item
        {
            [HideInInspector] public string Name;
            public string Animation;
            public string AudioID;
            public float Delay;
            public bool m_killOnEnd;    // 끝나면 소리를 멈춘다.

            // 루프
            public bool m_loop;
            [When("m_loop", true)] public float m_loopTime = 1.0f;
        }
        public Item[] m_soundItems;

        private readonly Dictionary<string, List<Item>> m_soundDic = new Dictionary<string, List<Item>>();

		/// <summary>
		/// 외부의 변화에 따라 재생속도조정등 작업을 하고 있는 AudioObject 에 대한 핸들
		/// </summary>
		private List<AudioHandle> m_currentHandles;
        private List<Item> m_items;

        private IMotionSoundOwner m_owner;
        public void SetOwner(IMotionSoundOwner owner)
        {
            m_owner = owner;
            
            Init();
        }

        public void Destroy()
        {
            StopPreviewsAudioHandles();
        }

        private void Init()
        {
            // Entries with a null Animation, or a null or empty AudioID, are skipped; an empty
            // Animation string is still grouped.
            foreach (var item in m_soundItems)
            {
                if (item.Animation == null) continue;
                if (string.IsNullOrEmpty(item.AudioID)) continue;

                List<Item> items;
                if (false == m_soundDic.TryGetValue(item.Animation, out items))
                {
                    items = new List<Item>();
                    m_soundDic.Add(item.Animation, items);
                }

                items.Add(item);
            }
        }

		public void Play(string animationName)
		{
			StopPreviewsAudioHandles();
            
            if (m_soundDic.ContainsKey(animationName))
            {
				InstantiateAudio(animationName);
            }
            else
            {
                m_currentHandles = null;
            }
		}

		public void UpdateSoundPlaySpeed(float elapsedTime)
		{
			// The argument acts as a speed multiplier: each handle adds engine DeltaTime times
			// this value to its clock, so 0.5 reaches each delay half as fast.
			if( null == m_currentHandles ) return;

			for( int i = 0; i < m_currentHandles.Count; ++i )
			{
				AudioHandle handle = m_currentHandles[i];
				handle.Update(m_owner, elapsedTime);
			}
		}

		public void StopPreviewsAudioHandles()
		{
			if( null == m_currentHandles ) return;

			// Only cues marked m_killOnEnd are stopped with Stop(0.2f); other audio is left
			// playing, but its handle is dropped and no longer updated.
			foreach( AudioHandle handle in m_currentHandles )
			{
				handle.TryKillOnEnd();
			}

			m_currentHandles = null;
            m_items = null;
		}

		private void InstantiateAudio(string animationName)
		{
            m_items = m_soundDic[animationName];
            
			m_currentHandles = new List<AudioHandle>();
			foreach( Item item in m_items )
			{
				if( !string.IsNullOrEmpty(item.AudioID) )
				{
					AudioHandle handle = new AudioHandle(m_owner, transform, item);
					m_currentHandles.Add(handle);
				}
			}
		}
		
		private class AudioHandle
		{
			private AudioObject m_audioObject;
			private float m_elapsedTime;

		    private readonly Transform m_parent;
		    private readonly Item m_item;
            private bool m_played;

		    public AudioHandle(IMotionSoundOwner owner, Transform parent, Item item)
			{
				m_parent = parent;
				m_item = item;

				Init(owner);
			}

			public void TryKillOnEnd()
			{
				if( m_audioObject == null ) return;

				if( m_item.m_killOnEnd )
				{
					m_audioObject.Stop(0.2f);
				}
			}

		    void Init(IMotionSoundOwner owner)
			{
				m_elapsedTime = 0f;
			    // A previous time just below zero makes a zero delay count as reached at time 0:
			    // for a loop with Delay 0 and m_loopTime 1, the base is -1 and check -1 is already
			    // passed, so it becomes 0 and 0 >= 0 plays; a previous time of exactly 0 would
			    // give 1.
			    UpdatePlayAudio(owner, -0.0001f);
			}

			public void Update(IMotionSoundOwner owner, float animationSpeed )
			{
			    if( !m_item.m_loop && m_played ) return;

			    var prevElapsedTime = m_elapsedTime;
                m_elapsedTime += Engine.Instance.DeltaTime * animationSpeed;

			    UpdatePlayAudio(owner, prevElapsedTime);
            }
			
            void UpdatePlayAudio(IMotionSoundOwner owner, float prevElapsedTime)
			{
                // 지연시간 체크
			    float checkDelay = GetCheckDelay(prevElapsedTime);
			    if( m_elapsedTime >= checkDelay )
			    {
                    // A new trigger replaces this cue's earlier audio object rather than adding a
                    // second one.
                    if (m_audioObject != null)
                    {
                        m_audioObject.Stop(0.2f);
                    }
                    // 볼륨변경
                    float audioVolumeForCreature = owner.AudioVolumeForCreature;
			        m_audioObject = AudioController.Play(m_item.AudioID, m_parent);
			        if (m_audioObject != null)
			        {
			            m_audioObject.volume *= audioVolumeForCreature;
			        }
                    
                    m_played = true;
                }
			}

            float GetCheckDelay(float prevElapsedTime)
			{
			    if (!m_item.m_loop)
			    {
			        return m_item.Delay;
			    }

			    // For loops this returns the first trigger time strictly after prevElapsedTime:
			    // with m_loopTime 1 and Delay 0.3, prev 1.2 gives 1.3, while prev 1.5 is already
			    // past 1.3 and gives 2.3. A frame that skips several periods still triggers only
			    // once.
			    float checkDelayBase = Mathf.FloorToInt(prevElapsedTime / m_item.m_loopTime) * m_item.m_loopTime;
			    float checkDelay = checkDelayBase + m_item.Delay;

			    if (prevElapsedTime >= checkDelay)
			    {
			        checkDelay += m_item.m_loopTime;
                }

                return checkDelay;
			}
        }
	}
}
