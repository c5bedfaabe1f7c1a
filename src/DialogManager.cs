using System.Collections.Generic;

/// <summary>
/// 열려 있는 모달 개체의 목록. 모달이 입력을 잠글 때 등록되고 풀 때 빠지며, 뒤로 가기 키는
/// 가장 나중에 열린 모달부터 닫는다.
/// </summary>
public static class DialogManager
{
    private static readonly List<KeyValuePair<Handle, ModalComponent>> m_modalList = new List<KeyValuePair<Handle, ModalComponent>>();

    public static void AddList(Handle handle, ModalComponent modal)
    {
        RemoveList(handle);
        m_modalList.Add(new KeyValuePair<Handle, ModalComponent>(handle, modal));
    }

    public static void RemoveList(Handle handle)
    {
        for (int i = m_modalList.Count - 1; i >= 0; i--)
        {
            if (m_modalList[i].Key == handle)
            {
                m_modalList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 뒤로 가기 키: 맨 위의 모달을 닫는다. 닫은 모달이 있으면 false, 열린 모달이 없거나 맨 위의
    /// 모달이 ESC를 무시하면 true를 돌려주어 호출한 쪽이 종료 창 등을 띄우게 한다.
    /// </summary>
    public static bool PopList()
    {
        while (m_modalList.Count > 0)
        {
            ModalComponent top = m_modalList[m_modalList.Count - 1].Value;

            // 파괴된 개체는 목록에서 버린다.
            if (top == null)
            {
                m_modalList.RemoveAt(m_modalList.Count - 1);
                continue;
            }

            if (top.IgnoreESCEvent)
            {
                return true;
            }

            top.DisposeDialog();
            return false;
        }

        return true;
    }
}
