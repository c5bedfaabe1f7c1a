/*
 * Plays a list of keyframes over time and hands the value for the current moment to a subclass on
 * each LateUpdate. Each frame's Interval is the time from that frame to the next, so the frames
 * are laid end to end on a timeline of length m_totalTime. UpdateFunc moves the time cursor, wraps
 * it by the wrap mode, finds the segment and fraction under it, and asks the subclass for a value
 * through GetCurrent, Lerp or Curve before passing it to ApplyValue. Reset, run from OnEnable,
 * must come first, since until then the total is 0 and the first frame is held.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public abstract class AbstractAnimator<T,F> : EffectAnimatorSpeedControl where F : AbstractAnimator<T,F>.AbstractFrame
{
    public AnimatorInterpolate m_interpolate = AnimatorInterpolate.Linear;
    public AnimatorWrapMode m_wrapMode;
    public bool m_randomStartTime;
    public F[] m_frames = new F[0];
    protected abstract T GetCurrent(int frame);
    protected abstract T Lerp(int leftFrame, int rightFrame, float fraction);
    protected abstract T Curve(int leftLeftFrame, int leftFrame, int rightFrame, int rightRightFrame, float fraction);
    protected abstract void ApplyValue(T current );

    private float m_timeCursor;
    private float m_totalTime;
    /// <summary>
    /// 1 while a pass runs backwards in a mode other than Loop or Clamp, otherwise 0; FrameTime
    /// mirrors the cursor while it is 1.
    /// </summary>
    private int m_reverseSwitch = 0;

    /// <summary>
    /// The time used for the lookup: with a total of 4 and a cursor of 1, a forward pass reads 1
    /// and a reversed pass reads 3.
    /// </summary>
    float FrameTime
    {
        get
        {
            if (m_reverseSwitch == 1)
            {
                return m_totalTime - m_timeCursor;
            }
            return m_timeCursor;
        }
    }

    void OnEnable()
    {
        Reset();
    }

    protected void Reset()
    {
        // Speed goes back to 1 on every enable, so a speed set before enabling does not last.
        Speed = 1.0f;
        // This is the only place the total is computed, so changes to m_frames or m_wrapMode take
        // effect at the next Reset.
        m_totalTime = GetTotalTime();
        // This value comes from the cursor as it stands before it is reset below, so a random
        // start time first shows on the next update.
        UpdateFunc(0);
        m_timeCursor = 0;
        if( m_randomStartTime ) {
            m_timeCursor = UnityEngine.Random.Range(0,m_totalTime);
        }
    }

    void LateUpdate()
    {
        OnLateUpdate();
    }

    protected virtual void OnLateUpdate()
    {
        UpdateFunc(Time.deltaTime * Speed);
    }

    protected void UpdateFunc(float elapsedTime)
    {
        // With no frames, nothing is applied and the cursor does not move.
        if (m_frames == null || m_frames.Length == 0)
        {
            return;
        }
        UpdateTimeCursor(elapsedTime);

        int leftIndex, rightIndex;
        float fraction;

        GetFrameIndexAndFraction(out leftIndex, out rightIndex, out fraction);

        T current;
        // The indices are equal with a single frame, at or past the end of the timeline, or on the
        // last frame outside Loop, where GetRightFrameIndex clamps.
        if (leftIndex == rightIndex)
        {
            current = GetCurrent(leftIndex);
        }
        else if (m_interpolate == AnimatorInterpolate.Discrete)
        {
            current = GetCurrent(leftIndex);
        }
        else if (m_interpolate == AnimatorInterpolate.Linear)
        {
            current = Lerp(leftIndex, rightIndex, fraction);
        }
        else
        {
            // The outer neighbours are clamped to the ends of the array and do not wrap, even in
            // Loop mode.
            var leftLeftIndex = GetLeftLeftFrameIndex(leftIndex);
            var rightRightIndex = GetRightRightFrameIndex(rightIndex);
            current = Curve(leftLeftIndex, leftIndex, rightIndex, rightRightIndex, fraction);
        } 

        ApplyValue(current);
    }

    float GetTotalTime()
    {
        if (m_frames == null || m_frames.Length == 0)
        {
            return 0;
        }
        float total = 0;
        // Adds the intervals of every frame but the last; for example, intervals 1, 2, 1 give 3
        // here.
        for (int i = 0; i < m_frames.Length - 1; i++)
        {
            total += m_frames[i].Interval;
        }
        // ここで、関節ごとのパーティクルの出る時間ズレが生じていたのを
        // m_wrapModeがPingPong以外の時のみ足すように変更
        if( m_wrapMode != AnimatorWrapMode.PingPong ) {
            // The last interval is the span after the final frame: Loop blends back to frame 0
            // over it and Clamp holds the last value. A ping-pong pass turns at the last frame, so
            // the span is left out: intervals 1, 2, 1 give 4, or 3 for PingPong.
            total += m_frames[ m_frames.Length - 1 ].Interval;
        }
        return total;
    }

    void UpdateTimeCursor(float elapsedTime)
    {
        // 時間経過によって値を変更する必要はない場合は、抜ける
        if (m_frames.Length == 1 || m_totalTime == 0)
        {
            // A single frame or a zero total pins the cursor, so the same value is applied every
            // update.
            m_timeCursor = 0;
            m_reverseSwitch = 0;
            return;
        }

        // In modes other than Loop and Clamp, each whole pass counted flips m_reverseSwitch. With
        // a total of 4, a cursor of 3.5 plus 1 is one pass: the switch goes from 0 to 1, the
        // cursor becomes 0.5 and FrameTime 3.5. Two passes in one step leave the switch unchanged.
        m_timeCursor += elapsedTime;
        // 現在の再生時間が、全パーティクルの再生時間よりも長い場合は
        // AnimeterのWrapModeに合わせて調整を行います。
        if (IsPlayLoop())
        {
            // ループなので切捨てる
            m_reverseSwitch = 0;
            m_timeCursor = Mathf.Repeat(m_timeCursor, m_totalTime);
        }
        else if (IsPlayClamp())
        {
            // total_timeのタイムで固定
            m_reverseSwitch = 0;
            // Once the cursor stops at the total, GetFrameIndexAndFraction returns the last frame.
            m_timeCursor = Mathf.Min(m_timeCursor, m_totalTime);
        }
        else
        {
            // 回数カウント
            int val = (int)((m_timeCursor) / m_totalTime);
            // 0 -> 1 -> 0
            m_reverseSwitch = (m_reverseSwitch + val) % 2;
            // Timeを切捨てる
            m_timeCursor = Mathf.Repeat(m_timeCursor, m_totalTime);
        }
    }

    bool IsPlayClamp()
    {
        return (m_wrapMode == AnimatorWrapMode.Clamp);
    }

    bool IsPlayLoop()
    {
        return (m_wrapMode == AnimatorWrapMode.Loop);
    }

    void GetFrameIndexAndFraction(out int leftFrameIndex, out int rightFrameIndex, out float fraction)
    {
        if (m_frames.Length == 1)
        {
            leftFrameIndex = 0;
            rightFrameIndex = 0;
            fraction = 0;
            return;
        }

        // Reached when Clamp pins the cursor at the total, or on a reversed pass whose cursor is
        // 0.
        if (FrameTime >= m_totalTime)
        {
            leftFrameIndex = m_frames.Length - 1;
            rightFrameIndex = m_frames.Length - 1;
            fraction = 0;
            return;
        }

        // 経過時間の計算
        float time_pos = m_frames[0].Interval;
        // time_pos holds the end time of segment i. With intervals 1, 2, 1 and FrameTime 1.5,
        // segment 0 ends at 1 and segment 1 ends at 3, so frames 1 and 2 are picked with fraction
        // 1 - (3 - 1.5) / 2 = 0.25.
        leftFrameIndex = 0;
        rightFrameIndex = 1;
        fraction = 0;

        for (int i = 0; i < m_frames.Length; i++ )
        {
            leftFrameIndex = i;
            rightFrameIndex = GetRightFrameIndex(i);

            // 経過時間 >= 現在のインターバルだったら、現在のインデックスに
            // 経過時間 < 現在のインターバル　だっらたら、次のインデックスに
            //  が入る、という判定が行われている。

            if (time_pos >= FrameTime)
            {
                // A zero interval gives fraction 0 rather than a division by zero.
                if (m_frames[leftFrameIndex].Interval == 0)
                {
                    fraction = 0;
                }
                else
                {
                    // time_pos : 経過時間　＋１回前の経過時間 (1)
                    // current_inter : 現在のインターバル
                    // FrameTime: 現在の経過時間
                    // fraction = 1 - ((1) - 現在の経過時間) / 現在のインターバル
                    fraction = 1.0f - ((time_pos - FrameTime) / m_frames[leftFrameIndex].Interval);
                }
                break;
            }
            // If no segment matches, the last iteration's indices remain, with fraction 0.
            time_pos += m_frames[rightFrameIndex].Interval;
        }
    }

    /// <summary>
    /// Past the last frame, Loop wraps to 0 and every other mode stays on the last index.
    /// </summary>
    private int GetRightFrameIndex(int cur)
    {
        int index = cur + 1;
        if (index >= m_frames.Length)
        {
            if (IsPlayLoop())
            {
                index %= m_frames.Length;
            }
            else
            {
                index = m_frames.Length - 1;
            }
        }
        return index;
    }

    int GetLeftLeftFrameIndex(int leftIndex)
    {
        return Mathf.Max(leftIndex - 1, 0);
    }

    int GetRightRightFrameIndex(int rightIndex)
    {
        return Mathf.Min(rightIndex + 1, m_frames.Length - 1);
    }

    [Serializable]
    public abstract class AbstractFrame
    {
        /// <summary>
        /// Time from this frame to the next one on the timeline.
        /// </summary>
        public float Interval = 1;
        public abstract T Value
        {
            get;
        }
        public abstract F Clone();
        /// <summary>
        /// Compares the interval exactly and the values through T's Equals.
        /// </summary>
        public bool IsEqual(F other)
        {
            return (Interval == other.Interval && Value.Equals(other.Value));
        }
    }
}
