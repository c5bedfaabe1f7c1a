/*
 * Plays a boss introduction banner as a small state machine advanced by Update. It stays idle in
 * Ready until SetData fills the labels and delays. It then counts down the fade-in delay and plays
 * "start", waits for that to finish, counts down the fade-out delay and plays "end". Once that
 * finishes it destroys its own GameObject.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class BossDirectionDialog : MonoBehaviour
{
    public UITextureLoaderFromAssetBundle m_textBackground;

    public UILabel classLabel;
    public UILabel nameLabel;

    public Animator animator;

    /// <summary>
    /// States advance only forward in declaration order from FadeInDelay; nothing sets Ready again.
    /// </summary>
    enum State : int
    {
        Ready,
        FadeInDelay,
        FadeIn,
        FadeOutDelay,
        FadeOut
    }

    float m_fadeInDelayTime;
    float m_fadeOutDelayTime;

    [SerializeField]
    string m_backgroundURL;

    State m_state = State.Ready;

    private void Start()
    {
        m_textBackground.SetTextureName(m_backgroundURL);
    }

    void Update()
    {
        if (m_state == State.Ready)
            return;

        switch (m_state)
        {
            case State.FadeInDelay:
                UpdateFadeInDelay();
                break;
            case State.FadeIn:
                UpdateFadeIn();
                break;
            case State.FadeOutDelay:
                UpdateFadeOutDelay();
                break;
            case State.FadeOut:
                UpdateFadeOut();
                break;
            default:
                break;
        }
    }
    
    void UpdateFadeInDelay()
    {
        // Counts down by the engine's DeltaTime, so a delay of 1.5 fires once the summed DeltaTime
        // reaches 1.5; a zero or negative delay fires on the first update.
        m_fadeInDelayTime -= Engine.Instance.DeltaTime;

        if (m_fadeInDelayTime <= 0f)
        {
            animator.Play("start");
            m_state = State.FadeIn;
        }
    }

    void UpdateFadeIn()
    {
        // normalizedTime reaches 1 once layer 0's current state has played through one full cycle.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            m_state = State.FadeOutDelay;
        }
    }
    
    void UpdateFadeOutDelay()
    {
        m_fadeOutDelayTime -= Engine.Instance.DeltaTime;

        if (m_fadeOutDelayTime <= 0f)
        {
            animator.Play("end");
            m_state = State.FadeOut;
        }
    }

    void UpdateFadeOut()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            // Destroying the GameObject ends the banner; nothing else is notified.
            Destroy(gameObject);
        }
    }

    public void SetData(int nameID, string nameString, float fadeInDelay, float fadeOutDelay)
    {
        classLabel.text = NameTable.GetNickName(nameID);
        nameLabel.text = nameString;

        m_fadeInDelayTime = fadeInDelay;
        m_fadeOutDelayTime = fadeOutDelay;

        // Setting the state last is what starts the sequence; before this Update returns at once.
        m_state = State.FadeInDelay;
    }
}
