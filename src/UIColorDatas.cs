using UnityEngine;

/// <summary>
/// 알림 글의 색 쌍. 알림 종류 n마다 2n번이 테두리(effect) 색, 2n+1번이 글자 색이다.
/// 0: 보통 알림, 1: 경고 알림, 2: 좋은 소식.
/// </summary>
public static class UIColorDatas
{
    private static readonly Color[] m_colors =
    {
        new Color32(16, 32, 64, 255),    // 0 보통 알림 테두리
        new Color32(255, 255, 255, 255), // 0 보통 알림 글자
        new Color32(96, 0, 0, 255),      // 1 경고 테두리
        new Color32(255, 210, 60, 255),  // 1 경고 글자
        new Color32(0, 48, 16, 255),     // 2 좋은 소식 테두리
        new Color32(120, 255, 120, 255), // 2 좋은 소식 글자
    };

    /// <summary>
    /// 없는 번호는 흰색.
    /// </summary>
    public static Color GetColor(int index)
    {
        if (index < 0 || index >= m_colors.Length)
        {
            return Color.white;
        }
        return m_colors[index];
    }
}
