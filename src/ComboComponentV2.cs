using UnityEngine;
using System.Collections;
using Assets.Script;
using Assets.Script.Engine;


/// <summary>
/// Shows a combo count split across four digit labels, a draining time bar and a kill count; it
/// hides itself once the time runs out, so callers must keep feeding SetData while a combo lasts.
/// </summary>
public class ComboComponentV2 : MonoBehaviour
{
    //인스펙터에 공개될 UILabel
    //comboCountLabel0 은 4자리 콤보일 경우에 사용
    //comboCountLabel1 은 3자리 콤보일 경우에 사용
    //comboCountLabel2 은 2자리 콤보일 경우에 사용
    //comboCountLabel3 은 1자리 콤보일 경우에 사용
    public UILabel comboCountLabel0;
    public UILabel comboCountLabel1;
    public UILabel comboCountLabel2;
    public UILabel comboCountLabel3;

    public UILabel hitLabel;
    public UIProgressBar comboTimeLimitProgressBar;
    public UILabel killCountLabel;
    public UILabel executionCountLabel;
    public UILabel flurryCountLabel;
                   
    public UIAnimationEventTrigger m_AniFinish;

    //UITween 효과들을 가진 배열
    //showTweeners는 이 콤포넌트가 켜질때 사용
    //comboTweeners0~3 은 각 컴보콤포넌트의 텍스트가 변화할때 사용
    //hitTweeners는 히트효과
    //killTweeners는 킬효과
    private UITweener[] showTweeners;
    UITweener[] comboTweeners0;
    UITweener[] comboTweeners1;
    UITweener[] comboTweeners2;
    UITweener[] comboTweeners3;
    UITweener[] hitTweeners;
    UITweener[] killTweeners;

    int lastKillCount;

    float comboLimitDuration; //콤보가 몇초 동안 진행되는지
    float comboRemainTime; //콤보가 몇초 남았는지

    bool isShowing;

    //DelayActivate 코루틴에서 사용
    Coroutine activeCoroutine;

    //애니메이터
    private Animator m_animator;
    bool animChk = false;

    void Awake()
    {
        //자기 오브젝트의 UITween 검색
        showTweeners = GetComponents<UITweener>();
        // Each digit label animates with its own tweens, so SetData can stagger them from the
        // leftmost digit to the rightmost.
        comboTweeners0 = comboCountLabel0.GetComponents<UITweener>();
        comboTweeners1 = comboCountLabel1.GetComponents<UITweener>();
        comboTweeners2 = comboCountLabel2.GetComponents<UITweener>();
        comboTweeners3 = comboCountLabel3.GetComponents<UITweener>();
        hitTweeners = hitLabel.GetComponents<UITweener>();
        killTweeners = killCountLabel.GetComponents<UITweener>();
        
        m_animator = this.gameObject.GetComponent<Animator>();
        isShowing = false;


        // Clears animChk when the open animation ends, so later updates use the per-digit tweens
        // instead of replaying the whole animation.
        m_AniFinish.onFinishedEvent = OnFinishedAnimation;
    }

    void Update()
    {
        // A negative duration means no combo is running; Hide sets -1 so this stops once the bar
        // empties.
        if (comboLimitDuration < 0)
        {
            return;
        }

        //콤보시간을 매프레임 현재의 DeltaTime으로 갱신
        comboRemainTime -= Engine.Instance.DeltaTime;
        //남은 시간을 바에 나타냄
        comboTimeLimitProgressBar.value = comboRemainTime / comboLimitDuration;

        //남은시간이 0이하가 되면 콤보카운트는 set되지 않고 Hide 시작
        if (comboRemainTime <= 0)
        {
            // Set before Hide so the countdown and the Hide call happen only once per combo.
            comboLimitDuration = -1;
            Hide();
        }
    }

    // 컴포넌트가 보일때 - 실행완료
    void Show()
    {
        // Returns while already visible so the show tweens don't restart on every combo update,
        // unless a pending hide is cancelled here.
        if (activeCoroutine != null)
        {
            StopCoroutine(activeCoroutine);
            activeCoroutine = null;
        }
        else if (gameObject.activeSelf)
        {
            return;
        }
        //게임오브젝트를 보이게 함
        gameObject.SetActive(true);

        //등록된 UITween을 자유롭게 실행만 시키면 됨
        foreach (var showTween in showTweeners)
        {
            showTween.ResetToBeginning();
            showTween.PlayForward();
        }

        // Clears all digits, because a shorter count writes only the rightmost labels and would
        // otherwise leave old leading digits.
        comboCountLabel0.text = comboCountLabel1.text = comboCountLabel2.text = comboCountLabel3.text = string.Empty;
    }


    // 컴포넌트가 안보일때 - 실행완료
    void Hide()
    {
        // Reset even when already inactive, so the next SetData always counts as a fresh show.
        isShowing = false;
        if (!gameObject.activeSelf)
        {
            return;
        }

        //hide에 해당하는 UITween을 실행시키면 됨
        foreach (var showTween in showTweeners)
        {
            showTween.ResetToBeginning();
            showTween.PlayReverse();
        }

        //중복코루틴 방지코딩
        if (activeCoroutine != null)
        {
            StopCoroutine(activeCoroutine);
        }

        //일정시간후 꺼짐
        activeCoroutine = StartCoroutine(DelayActivate(0.3f, false));
    }

    //0.3초후 컨퍼넌트의 오브젝트를 꺼버림
    IEnumerator DelayActivate(float delaySec, bool active)
    {
        yield return new WaitForSeconds(delaySec);

        gameObject.SetActive(active);

        activeCoroutine = null;
    }

    /// <summary>
    /// 콤보 및 킬 카운트를 셋팅
    /// 이 컴포넌트는 자동으로 꺼지기 때문에 콤보가 지속되고 있는 동안에 이 함수가 호출되고 있어야 한다.
    /// </summary>
    /// <param name="_comboCount">콤보 카운트</param>
    /// <param name="_effectType">이펙트 타입</param>
    /// <param name="killNumber">킬 수</param>
    /// <param name="executionNumber">처형 횟수</param>
    /// <param name="duration">콤보 지속시간</param>
    public void SetData(int _comboCount, bool _effectType, int killNumber, int executionNumber , int flurryKillNumber,float duration)
    {
        // Counts below one never show the component or refresh the timer.
        if (_comboCount < 1)
        {
            return;
        }

        // The active check also catches the object having been turned off by DelayActivate while
        // isShowing was still true.
        if (!isShowing || !NGUITools.GetActive(this.gameObject))
        {
            Show();
            animChk = true;
            isShowing = true;
        }

        float animDuration = 0.2f;

        // Always true after the guard above.
        if (_comboCount != 0)
        {
            string _num = _comboCount.ToString();

            // Digits are right-aligned: a 2-digit count like 57 writes "5" to label2 and "7" to
            // label3. Counts of five or more digits go to the else branch and show only their
            // first digit.
            if (_num.Length == 4)
            {
                comboCountLabel0.text = _num.Substring(0, 1);
                comboCountLabel1.text = _num.Substring(1, 1);
                comboCountLabel2.text = _num.Substring(2, 1);
                comboCountLabel3.text = _num.Substring(3, 1);
            }
            else if (_num.Length == 3)
            {
                comboCountLabel1.text = _num.Substring(0, 1);
                comboCountLabel2.text = _num.Substring(1, 1);
                comboCountLabel3.text = _num.Substring(2, 1);
            }
            else if (_num.Length == 2)
            {
                comboCountLabel2.text = _num.Substring(0, 1);
                comboCountLabel3.text = _num.Substring(1, 1);
            }
            else
            {
                comboCountLabel3.text = _num.Substring(0, 1);
            }

            // On a fresh show the animator plays the whole intro animation, and the digit tweens
            // are skipped until it finishes.
            if (animChk == true)
            {
                m_animator.Play("ComboAnimation");
            }
            else
            {
                if (_num.Length >= 4)
                {
                    foreach (var comboTween in comboTweeners0)
                    {
                        comboTween.duration = animDuration;
                        comboTween.ResetToBeginning();
                        comboTween.PlayForward();
                    }

                    // Each further digit to the right gets 0.1 seconds more, so for 1234 the
                    // tweens run 0.2, 0.3, 0.4 and 0.5 seconds.
                    animDuration += 0.1f;
                }

                if (_num.Length >= 3)
                {
                    foreach (var comboTween in comboTweeners1)
                    {
                        comboTween.duration = animDuration;
                        comboTween.ResetToBeginning();
                        comboTween.PlayForward();
                    }
                    animDuration += 0.1f;
                }

                if (_num.Length >= 2)
                {
                    foreach (var comboTween in comboTweeners2)
                    {
                        comboTween.duration = animDuration;
                        comboTween.ResetToBeginning();
                        comboTween.PlayForward();
                    }
                    animDuration += 0.1f;
                }

                foreach (var comboTween in comboTweeners3)
                {
                    comboTween.duration = animDuration;
                    comboTween.ResetToBeginning();
                    comboTween.PlayForward();
                }

                foreach (var comboTween in hitTweeners)
                {
                    comboTween.ResetToBeginning();
                    comboTween.PlayForward();
                }

            }
        }

        // Zero and an unchanged count are skipped so the kill label only pulses when kills
        // actually rise.
        if (killNumber != lastKillCount && killNumber != 0)
        {
            lastKillCount = killNumber;

            killCountLabel.text = killNumber + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Kill);

            foreach (var killTween in killTweeners)
            {
                killTween.ResetToBeginning();
                killTween.PlayForward();
            }
        }

        // Every call restarts the full countdown with the new duration.
        comboRemainTime = comboLimitDuration = duration;
    }


    void OnFinishedAnimation(GameObject obj)
    {
        m_animator.Stop();
        animChk = false;
    }

}
