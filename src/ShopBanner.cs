/*
 * A two-slot carousel cycles shop banner sprites through a list of texture names, with one toggle
 * indicator per entry. SetData resets the state and, for two or more entries, starts the OnUpdate
 * coroutine. OnUpdate moves the carousel on its own after an idle period, and OnPress changes the
 * target index when the user swipes. Whenever the shown index and the target index differ,
 * OnMoveBanner slides the visible sprite out and the other one in, then swaps the two array slots.
 * After the swap, slot 0 is always the banner on screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShopBanner : MonoBehaviour
{
    [SerializeField]
    UISprite[] m_bannerList;

    [SerializeField]
    string m_defaultTextureName = string.Empty;

    // Toggle
    [SerializeField]
    [Header("Toggle")]
    UIToggle m_toggleOrigin;

    // Option
    [Header("Option")]
    [SerializeField]
    float m_moveTime = 1f;
    [SerializeField]
    float m_maxIdleTime = 3f;
    [SerializeField]
    float m_sensitive = 100f;
    

    /// <summary>
    /// Texture names passed to SetData, indexed by both m_nIndex and m_nTargetIndex.
    /// </summary>
    string[] m_urlList;

    /// <summary>
    /// m_nIndex is the banner currently shown and m_nTargetIndex is the one requested. OnUpdate
    /// starts a slide whenever the two differ, then copies the target into m_nIndex.
    /// </summary>
    int m_nIndex;
    int m_nTargetIndex;

    /// <summary>
    /// Set by OnUpdate for the length of a slide so that OnPress ignores swipes until the animation
    /// ends.
    /// </summary>
    bool m_bBlockInput;

    Vector3 m_lastPosition = new Vector3();

    List<UIToggle> m_toggleList = new List<UIToggle>();
    MoveDirection m_moveDirection;
    enum MoveDirection
    {
        Left,
        Right
    }

    /// <summary>
    /// Runs only when there are at least two entries. It polls once per frame, counts the idle time
    /// in tick, and sends every index change through OnMoveBanner.
    /// </summary>
    IEnumerator OnUpdate()
    {
        SetBannerTexture(0, m_urlList[0]);

        float tick = 0f;
        while (true)
        {
            // After m_maxIdleTime seconds with no slide (3 by default), the carousel advances one
            // entry to the left. A swipe that changed the target is picked up the same way on the
            // next frame.
            if (tick >= m_maxIdleTime)
            {
                // 일정 시간 넘어가면 왼쪽으로 이동
                m_moveDirection = MoveDirection.Left;
                IncreaseTargetIndex();
            }

            if (m_nIndex != m_nTargetIndex)
            {
                m_bBlockInput = true;

                SetToggle(m_nTargetIndex);
                // Yielding the nested coroutine pauses this loop until the whole slide has
                // finished.
                yield return OnMoveBanner(m_moveDirection);

                m_bBlockInput = false;

                m_nIndex = m_nTargetIndex;
                // The idle timer restarts only after a slide, so a swipe also pushes back the next
                // automatic advance.
                tick = 0f;
            }
            yield return null;
            tick += Time.deltaTime;
        }
    }

    /// <summary>
    /// Places slot 1 off-screen on the side the motion comes from, loads the target texture into
    /// it, and moves both slots by the same offset over m_moveTime seconds. For Right the new
    /// banner starts at x = -1060 and the old one heads to +1060; for Left the signs are reversed.
    /// </summary>
    IEnumerator OnMoveBanner(MoveDirection direction)
    {
        Vector3 nextBannerPosition;
        if (direction == MoveDirection.Right)
            nextBannerPosition = new Vector3(-1060f, 0f, 0f);
        else
            nextBannerPosition = new Vector3(1060f, 0f, 0f);

        m_bannerList[1].transform.localPosition = nextBannerPosition;
        SetBannerTexture(1, m_urlList[m_nTargetIndex]);

        // 버너 움직이기
        float rate = 1f / m_moveTime;
        Vector3 vDest;
        if (direction == MoveDirection.Right)
            vDest = new Vector3(1060f, 0f, 0f);
        else
            vDest = new Vector3(-1060f, 0f, 0f);

        // The offset is measured from slot 0's current position, which is zero because the
        // previous slide ended by placing it there.
        Vector3 vVelocity = vDest - m_bannerList[0].transform.localPosition;

        float tick = 0f;
        while (tick < m_moveTime)
        {
            // The fraction tick * rate grows from 0 toward 1. For example, with m_moveTime 1 and
            // tick 0.5, slot 0 sits halfway to vDest.
            m_bannerList[0].transform.localPosition = vVelocity * tick * rate;
            m_bannerList[1].transform.localPosition = nextBannerPosition + (vVelocity * tick * rate);
            yield return null;

            tick += Time.deltaTime;
        }

        // Snaps both slots to their exact end positions, since the frame-based tick rarely lands
        // exactly on m_moveTime.
        m_bannerList[0].transform.localPosition = vDest;
        m_bannerList[1].transform.localPosition = Vector3.zero;

        // Swap
        UISprite temp = m_bannerList[0];
        // Swapping the slots makes the banner that just arrived slot 0 again, which the next slide
        // depends on.
        m_bannerList[0] = m_bannerList[1];
        m_bannerList[1] = temp;

        yield return null;
    }

    /// <summary>
    /// Resets both indices, puts slot 0 at the origin and slot 1 at the right, and stops any
    /// running slide before choosing the new mode.
    /// </summary>
    public void SetData(string[] urlList)
    {
        m_urlList = urlList;
        m_nIndex = 0;
        m_nTargetIndex = 0;
        m_bBlockInput = false;

        m_bannerList[0].transform.localPosition = Vector3.zero;
        m_bannerList[1].transform.localPosition = new Vector3(1060f, 0f, 0f);

        StopAllCoroutines();

        // With one entry only that texture is shown, and with none the default texture is shown.
        // Neither case runs the loop, so a single banner never slides.
        if (urlList.Length > 1)
        {
            StartCoroutine("OnUpdate");
        }
        else
        {
            string textureName = urlList.Length == 0 ? m_defaultTextureName : urlList[0];
            SetBannerTexture(0, textureName);
        }
        InitToggle();
        SetToggle(m_nIndex);
    }

    public void StopShopBanner()
    {
        StopAllCoroutines();
    }

    #region ToggleSetting

    /// <summary>
    /// Creates toggle copies until there are at least as many as entries and never destroys any. It
    /// hides the extras, lays the visible ones out 25 units apart, and then moves their shared
    /// parent to centre the row.
    /// </summary>
    void InitToggle()
    {
        if (m_toggleList.Count < m_urlList.Length)
        {
            int count = m_urlList.Length - m_toggleList.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject tempObj = Instantiate(m_toggleOrigin.gameObject) as GameObject;
                UIToggle tempToggle = tempObj.GetComponent<UIToggle>();

                if (tempToggle != null)
                {
                    tempToggle.transform.parent = m_toggleOrigin.transform.parent;
                    tempToggle.transform.localScale = Vector3.one;
                    m_toggleList.Add(tempToggle);
                }
            }
        }

        int urlCount = (m_urlList == null || m_urlList.Length == 0) ? 1 : m_urlList.Length;

        float intervalUnit = 25;

        // For example, four entries place toggles at x = 0, 25, 50 and 75, and with totalSize 100
        // the parent moves to x = -50.
        float totalSize = urlCount * intervalUnit;
        for (int i = 0; i < m_toggleList.Count; i++)
        {
            if (i >= urlCount)
            {
                m_toggleList[i].gameObject.SetActive(false);
                continue;
            }

            m_toggleList[i].gameObject.SetActive(true);

            float xPos = i * intervalUnit;
            m_toggleList[i].transform.localPosition = new Vector3(xPos, 0f);
        }

        // 토글 중앙정렬
        Vector3 togglePos = m_toggleOrigin.transform.parent.transform.localPosition;
        togglePos.x = totalSize * -0.5f;
        m_toggleOrigin.transform.parent.transform.localPosition = togglePos;
    }

    void SetToggle(int index)
    {
        for (int i = 0; i < m_toggleList.Count; i++)
        {
            // Exactly one toggle is on: the one at index. An index beyond the list turns them all
            // off.
            m_toggleList[i].value = i == index;
        }
    }
    #endregion

    void SetBannerTexture(int index, string textureName)
    {
        UISprite sprite = m_bannerList[index];
        // If the atlas has no sprite with that name, the sprite keeps its current image instead of
        // going blank.
        if (sprite.atlas.GetSprite(textureName) != null)
        {
            sprite.spriteName = textureName;
        }
    }

    public void OnPress(bool isDown)
    {
        if (m_bBlockInput)
        {
            return;
        }

        if (isDown)
        {
            m_lastPosition = UICamera.lastTouchPosition;
        }
        else
        {
            float distance = Vector3.Distance(UICamera.lastTouchPosition, m_lastPosition);

            float deltaX = UICamera.lastTouchPosition.x - m_lastPosition.x;
            // A release counts as a swipe only if the total drag is at least m_sensitive and the
            // horizontal part is more than half of it. With the default 100, that means at least
            // 100 in total and more than 50 along x.
            if (distance >= m_sensitive && Mathf.Abs(deltaX) > m_sensitive * 0.5f)
            {
                // Dragging to the right goes back to the previous entry and slides Right; dragging
                // to the left goes forward and slides Left.
                if (deltaX > 0f)
                {
                    DecreaseTargetIndex();
                    m_moveDirection = MoveDirection.Right;
                }
                else
                {
                    IncreaseTargetIndex();
                    m_moveDirection = MoveDirection.Left;
                }
            }
        }
    }

    /// <summary>
    /// Wraps past the end. With three entries, 2 goes to 0.
    /// </summary>
    void IncreaseTargetIndex()
    {
        m_nTargetIndex++;

        if (m_nTargetIndex >= m_urlList.Length)
        {
            m_nTargetIndex = 0;
        }
    }

    /// <summary>
    /// Wraps below zero. With three entries, 0 goes to 2.
    /// </summary>
    void DecreaseTargetIndex()
    {
        m_nTargetIndex--;
        if (m_nTargetIndex < 0)
        {
            m_nTargetIndex = m_urlList.Length - 1;
        }
    }
}
