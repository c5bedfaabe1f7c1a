/*
 * Shows one buff icon. SetSprite records the buff type, issues a fresh Handle, and picks either
 * the given icon or a shared stacked icon with a count label. SetState plays the start or end
 * animation. Press and release input is passed to subscribers with that handle, and a press also
 * passes the stored tooltip, so listeners can match the icon to its packet-side buff.
 */
using System;
using UnityEngine;

namespace Assets.Script.UIComponent
{
    public class BuffComponent : MonoBehaviour
    {
        public UISprite m_iconSprite;
        public Animator m_animator;
        public UILabel m_countLabel = null;

        public BuffTypeID m_buffTypeID; // 버프 아이콘의 종류
        public Handle m_uniqueHandle; // 패킷과 매칭될 고유 핸들
        public Action <Handle, string> OnPressdEvent; // 이벤트 받기
        public Action <Handle> OnReleasedEvent; // 이벤트 받기

        private string m_toolTip;

        public enum BuffIconAnimation
        {
            Start = 0,
            End = 1
        }
        
        public void SetState(BuffIconAnimation animationState)
        {
            // 맞는 애니메이션을 셋팅해서 준다.
            if (animationState == BuffIconAnimation.Start)
                m_animator.Play("buffStartAnimation");
            else
                m_animator.Play("buffEndAnimation");
        }

        public void SetSprite(BuffTypeID id, string iconURL, int count = 0, string toolTip = "")
        {
            m_buffTypeID = id;
            // A new Handle is issued on every SetSprite call, so after a refresh this icon no
            // longer matches handles that press listeners received earlier.
            m_uniqueHandle = new Handle();

            // A count of 0 shows the supplied icon. Any other count, for example 3, shows the
            // fixed "buff_000" sprite and sets the label text to "x3".
            if (count == 0)
                m_iconSprite.spriteName = iconURL;
            else
            {
                m_iconSprite.spriteName = "buff_000";
                m_countLabel.text = "x" + count;
            }

            m_toolTip = toolTip;
        }

        public void OnPressed()
        {
            if (OnPressdEvent != null)
                OnPressdEvent(m_uniqueHandle, m_toolTip);
        }

        public void OnReleased()
        {
            if (OnReleasedEvent != null)
                OnReleasedEvent(m_uniqueHandle);
        }
    }
}
