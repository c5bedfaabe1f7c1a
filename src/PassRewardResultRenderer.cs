/*
 * Totals panel shown after the per-stage rewards. SetData fills the title, player name, level
 * background and gold text right away, while experience is worked out only when StartAnimation
 * runs. The experience bar animates from the old level and exp held on the engine to the player's
 * current stats, and a level-up is detected by comparing the two levels. When the fill finishes,
 * or at once at a level cap, the panel reports the level-up flag through the callback given to
 * SetData.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class PassRewardResultRenderer : MonoBehaviour
{
    public UILabel m_titleLabel;

    public UILabel m_nameLabel;
    public UILabel m_getExpLabel;
    public UILabel m_getExpValueLabel;
    public UILabel m_getGoldLabel;
    public UILabel m_getGoldValueLabel;

    public UISprite expEventSprite;
    public UILabel expEvnetLabel;
    public UISprite goldEventSprite;
    public UILabel goldEvnetLabel;

    public UIProgressEx m_progressBar;
    public UILabel m_progressBarExpLabel;
    public UISprite m_progressBarEffect;

    public GameObject m_levelUpObject;

    public GameObject m_uiAnimationObject;

    public LevelBackground m_levelBackground;

    bool m_isLevelup = false;

    System.Action<bool> OnFinishedAnimationEvent;

    public void SetData(int rendererIndex, int getGold, System.Action<bool> onFinishedAni)
    {
        // rendererIndex here receives the count of stage renderers, so the title shows the number
        // of stages.
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PassRewardTotalResult,
                                                        rendererIndex);
        m_getExpLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetEXP);
        m_getGoldLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetGold);

        m_nameLabel.text = Engine.Instance.PlayerInfo.CreatureName;
        m_levelBackground.SetData(Engine.Instance.PlayerInfo.Level);
        OnFinishedAnimationEvent = onFinishedAni;
        SetRewardGold(getGold);
    }

    /// <summary>
    /// Reads both the stored old level and exp and the player's current stats, so what it shows
    /// depends on their values at the moment StartAnimation is called.
    /// </summary>
    void SetRewardExpData()
    {
        CreatureScript player = Engine.Instance.Player;

        float previousExp = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), Engine.Instance.PlayerOldLevel, Engine.Instance.PlayerOldExp);
        float currentExp = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), player.Stat.Level, player.Stat.Exp);

        // The label starts with the old level's text; OnCompleteProgressAni replaces it with the
        // current one.
        m_progressBarExpLabel.text = UIUnitConverter.GetLevelProgressTxt(new ClassID(Engine.Instance.Player.ClassID),
                                                                            Engine.Instance.PlayerOldLevel,
                                                                            Engine.Instance.PlayerOldExp);


        long diffExp = LevelTable.DiffExp(new ClassID(player.ClassID),
                                            Engine.Instance.Player.Stat.Level,
                                            player.Stat.Exp,
                                            Engine.Instance.PlayerOldLevel,
                                            Engine.Instance.PlayerOldExp);


        if (player.Stat.Level > Engine.Instance.PlayerOldLevel)
            m_isLevelup = true;

        // At the max class level or the guardian level cap there is no tween. The bar is set full
        // and the callback fires at once, so neither progress callback runs on this path.
        if (Engine.Instance.PlayerOldLevel.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value
            || Engine.Instance.PlayerOldLevel.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
        {
            m_progressBar.value = 1f;
            if (OnFinishedAnimationEvent != null)
                OnFinishedAnimationEvent(m_isLevelup);
        }
        else
        {
            // The bar starts at the fractional part of previousExp; for example, 12.4 gives 0.4.
            // PlayProgress then moves from previousExp to currentExp and calls
            // OnEveryFullExpProgress and OnCompleteProgressAni.
            m_progressBar.value = previousExp % 1f;
            m_progressBar.PlayProgress(0.1f, previousExp, currentExp, "#.#0%", null, OnEveryFullExpProgress, OnCompleteProgressAni);
        }

        // The bonus format is used only when the bonus is positive and some exp was gained. The
        // shown percent is the bonus plus 100, so a bonus of 20 shows 120.
        if (player.Stat.IncExpPercent.Int > 0 && diffExp > 0)
        {
            m_getExpValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExpExtra,
                                                Util.GetCurrencyFormat(diffExp, false), player.Stat.IncExpPercent.Int + 100);
        }
        else
        {
            m_getExpValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExp, Util.GetCurrencyFormat(diffExp, false));
        }
    }

    void SetRewardGold(int getGold)
    {
        CreatureScript player = Engine.Instance.Player;
        // Same rule as for exp. The "##,##0" format writes 1234567 as 1,234,567 and 0 as 0.
        if (player.Stat.IncGoldPercent.Int > 0 && getGold > 0)
        {
            m_getGoldValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGoldExtra,
											   getGold.ToString("##,##0"), player.Stat.IncGoldPercent.Int + 100);
        }
        else
        {
            m_getGoldValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGold, getGold.ToString("##,##0"));
        }


    }

    void OnEveryFullExpProgress()
    {
        // The level-up marker is shown only if the level rose.
        if (m_isLevelup)
            m_levelUpObject.SetActive(true);
    }

    void OnCompleteProgressAni()
    {

        // Restarts the bar effect's tween, then fades it to alpha 0 over 0.5 seconds.
        m_progressBarEffect.GetComponent<UITweener>().ResetToBeginning();
        TweenAlpha.Begin(m_progressBarEffect.gameObject, 0.5f, 0);

        CreatureStat stat = Engine.Instance.Player.Stat;

        m_progressBarExpLabel.text = UIUnitConverter.GetLevelProgressTxt(new ClassID(Engine.Instance.Player.ClassID),
                                                                            stat.Level,
                                                                            stat.Exp);

        if(OnFinishedAnimationEvent != null)
            OnFinishedAnimationEvent(m_isLevelup);
    }

    public void StartAnimation()
    {
        // The panel is activated and exp is computed in the same call, so the exp tween begins
        // together with the panel animation.
        m_uiAnimationObject.SetActive(true);
        SetRewardExpData();
    }
}
