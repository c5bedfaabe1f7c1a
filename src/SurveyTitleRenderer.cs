using UnityEngine;

/// <summary>
/// The drag component lets the title row scroll its parent view when dragged.
/// </summary>
[RequireComponent(typeof(UIDragScrollView), typeof(BoxCollider))]
public class SurveyTitleRenderer : MonoBehaviour 
{
    [SerializeField]
    private UILabel m_numbericLabel;
    [SerializeField]
    private UILabel m_titleLabel;

    /// <summary> 설문 조사 질문 번호 표시 </summary>
    public void SetNumber(int number)
    {
        m_numbericLabel.text = number.ToString();
    }

    /// <summary> 설문 조사 질문 타이틀 표시 </summary>
    public void SetTitle(string title)
    {
        m_titleLabel.text = title;
    }
}
