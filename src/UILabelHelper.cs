using UnityEngine;

/// <summary>
/// 라벨 글을 형식 문자열로 채우는 도우미. 형식("{0}/{1}명")은 처음 라벨에 든 글에서 가져온다.
/// </summary>
public class UILabelHelper : MonoBehaviour
{
    public UILabel label;

    /// <summary>
    /// 비어 있으면 처음 SetFormat 때 라벨의 글을 형식으로 삼는다.
    /// </summary>
    public string format;

    public void SetFormat(params string[] args)
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
            if (label == null)
            {
                return;
            }
        }

        if (string.IsNullOrEmpty(format))
        {
            format = label.text;
        }

        // 형식이 없으면 값들을 "/"로 잇는다 (12/50).
        label.text = string.IsNullOrEmpty(format) ? string.Join("/", args) : string.Format(format, args);
    }
}
