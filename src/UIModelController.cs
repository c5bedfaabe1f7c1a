using UnityEngine;

/// <summary>
/// UI 창에 띄운 3D 모델을 담는 자리. 모델은 m_container 아래에 붙고, 이 개체를 끌면 모델이
/// 제자리에서 좌우로 돈다.
/// </summary>
public class UIModelController : MonoBehaviour
{
    /// <summary>
    /// 모델을 담는 개체. 비어 있으면 이 개체에 담는다.
    /// </summary>
    public Transform m_container;

    /// <summary>
    /// 끈 거리 1픽셀당 도는 각도.
    /// </summary>
    public float m_rotateSpeed = 0.5f;

    private Transform Container
    {
        get { return (m_container != null) ? m_container : transform; }
    }

    /// <summary>
    /// 담는 개체의 위치 (모델마다 보기 좋은 자리가 다르다).
    /// </summary>
    public Vector3 ContainerPosition
    {
        get { return Container.localPosition; }
        set { Container.localPosition = value; }
    }

    /// <summary>
    /// 모델을 담는다. 모델의 회전과 크기는 그대로 두고 담는 개체의 원점에 놓는다.
    /// </summary>
    public void Attach(GameObject model)
    {
        if (model == null)
        {
            return;
        }

        // 새 모델은 돌리지 않은 방향으로 보인다.
        if (m_container != null)
        {
            m_container.localRotation = Quaternion.identity;
        }

        model.transform.parent = Container;
        model.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// NGUI가 끌 때 보내는 메시지.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        Container.Rotate(0f, -delta.x * m_rotateSpeed, 0f);
    }
}
