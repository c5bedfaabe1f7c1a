using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script
{
    /// <summary>
    ///  터치감지
    /// </summary>
    public interface IColliderPicker
    {
        /// <summary>
        /// 터치 이벤트 얻기
        /// </summary>
        TouchEvent GetTouchEvent();

        /// <summary>
        /// 터치 지점 스크린좌표 얻기
        /// </summary>
        Vector3 GetScreenPos();
        
        /// <summary>
        /// 터치 지점 Ray
        /// </summary>
        Ray GetRay();

        /// <summary>
        /// 터치 다운
        /// </summary>
        Collider GetDownTouchCollider(params string[] maskLayers);

        /// <summary>
        /// 터치 눌림
        /// </summary>
        Collider GetPressedTouchCollider(params string[] maskLayers);

        /// <summary>
        /// 터치 업
        /// </summary>
        Collider GetUpTouchCollider(params string[] maskLayers);

        /// <summary>
        /// 클릭
        /// </summary>
        Collider GetClickTouchCollider(params string[] maskLayers);
    }
}
