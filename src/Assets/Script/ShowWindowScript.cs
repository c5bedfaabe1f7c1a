using UnityEngine;

namespace Assets.Script
{
    /// <summary>
    /// 캐릭터를 UI 창 안에 보여 주는 카메라("쇼윈도")에 붙는 스크립트. 카메라 앞의 배경 판에 창마다
    /// 다른 배경 머티리얼을 입힌다.
    /// </summary>
    public class ShowWindowScript : MonoBehaviour
    {
        /// <summary>
        /// 카메라 뒤쪽에 깔린 배경 판.
        /// </summary>
        public Renderer m_background;

        public void SetBackgroundMaterial(Material material)
        {
            if (m_background == null || material == null)
            {
                return;
            }
            m_background.material = material;
        }
    }
}
