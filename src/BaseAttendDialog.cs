using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 보상 출석 UI.
/// </summary>
public class BaseAttendDialog : DialogComponent
{
  [SerializeField]
  UITextureLoaderFromAssetBundle m_backGroundTexture; ///< 배경 UI.
  [SerializeField]
  Transform[] m_rendererContainers; ///< 출석 정보 렌더러가 들어갈 공간.

  List<AttendRenderer> m_rendererList = new List<AttendRenderer>(); ///< 출석 정보 렌더러 리스트.

  /// <summary>
  /// 출석 정보 렌더러 갯수.
  /// </summary>
  protected int RendererCount { get { return m_rendererList.Count; } }

  /// <summary>
  /// 배경이 로드되었는지 확인합니다.
  /// </summary>
  protected bool IsLoadedBackGround { get { return m_backGroundTexture.IsDone; } }

  /// <summary>
  /// 배경 이미지.
  /// </summary>
  /// <param name="url"></param>
  protected void SetBackGround(string url)
  {
    m_backGroundTexture.SetTextureName(url);
  }

  /// <summary>
  /// 컨테이너 공간을 가져 옵니다.
  /// </summary>
  /// <param name="index">출석 정보 공간 인덱스.</param>
  /// <returns>Transform.</returns>
  protected Transform GetContainer(int index)
  {
    // Returns null for an out-of-range index instead of throwing.
    if (0 > index || m_rendererContainers.Length <= index)
      return null;

    return m_rendererContainers[index];
  }

  protected virtual AttendRenderer MakeInstance(int nIndex)
  {
    return null;
  }

  /// <summary>
  /// 출석 정보 렌더러 인스턴스를 가져 옵니다.
  /// </summary>
  /// <param name="nIndex"></param>
  /// <returns></returns>
  protected AttendRenderer GetRenderer(int nIndex)
  {
    if (0 > nIndex || m_rendererList.Count <= nIndex)
      return null;

    return m_rendererList[nIndex];
  }

  /// <summary>
  /// 출석 정보 배치.
  /// </summary>
  protected virtual void OnBuildIt()
  {
    // Creates one renderer per container, so the number of containers sets RendererCount.
    // MakeInstance must not return null here, because the base version does and clone is used
    // without a check.
    for (int i = 0; i < m_rendererContainers.Length; i++)
    {
      AttendRenderer clone = MakeInstance(i);
      clone.transform.parent = m_rendererContainers[i];
      // Resets scale and position after reparenting so each renderer sits at its container's
      // origin at unit scale.
      clone.transform.localScale = Vector3.one;
      clone.transform.localPosition = Vector3.zero;
      m_rendererList.Add(clone);
    }
  }
}
