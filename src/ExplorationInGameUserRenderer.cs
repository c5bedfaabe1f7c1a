/*
 * Fills one participant row of the exploration in-game list from a CreatureScript: the shortened
 * name, level, HP bar, contribution percentage, optional rank, help and dead markers, elemental
 * icon and target markers. A click on another player's row passes the creature to OnMoveToTarget
 * and turns on the moving effect.
 */
using System;
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class ExplorationInGameUserRenderer : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel rankLabel;
    public UILabel contributionRateLabel;
    public LevelBackground m_levelBackground;
    public UIProgressBar hpProgressBar;
    public GameObject needHelpEffectObject;
    public GameObject deadObject;
    public GameObject myInfoObject;
    public GameObject partyMarkObject;
    public GameObject movingEffectObect;
    public GameObject targetIcon;
    public UISprite m_elementalSprite;

    public Action<CreatureScript> OnMoveToTarget;

    private bool m_isMyInfo;
    private CreatureScript m_cretureScript;

    public void SetData(CreatureScript creatureScript, int contributionRate, int rank, bool isMovigTarget, bool isTargetting)
    {
        m_cretureScript = creatureScript;

        string name = GetReducedNameString(m_cretureScript.Name);
        nameLabel.text = name;

        m_levelBackground.SetData(m_cretureScript.Stat.Level);

        m_isMyInfo = m_cretureScript.IsMySelf;
        myInfoObject.SetActive(m_isMyInfo);

        movingEffectObect.SetActive(isMovigTarget);
        targetIcon.SetActive(isTargetting);

        partyMarkObject.SetActive(false);       //미구현

        float rate = m_cretureScript.HpRate;

        hpProgressBar.value = rate;

        contributionRateLabel.text = contributionRate + "%";

        // A rank of -1 hides the rank label.
        rankLabel.gameObject.SetActive(rank != -1);
        if (rank != -1)
        {
            rankLabel.text = rank.ToString();
        }

        // The help effect is shown only for other players with HP above 0 and at most 10%. At 0.05
        // it shows; at 0 the dead marker shows instead.
        needHelpEffectObject.SetActive(rate <= 0.1 && rate > 0f && m_isMyInfo == false);
        deadObject.SetActive(rate <= 0f);
        
        if (creatureScript.ElementalType != ElementalType.None)
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)creatureScript.ElementalType);
        }
        else
        {
            // -1 is passed for ElementalType.None.
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
        }
    }

    //일정 글자 수 이상일 경우 짜름
    private string GetReducedNameString(string str)
    {
        string convertString = str;

        // Names longer than 7 characters keep their first 6 plus "...". For example, "Adventurer"
        // becomes "Advent...", and a 7-character name stays whole.
        if(convertString.Length > 7)
        {
            convertString = convertString.Substring(0, 6) + "...";
        }

        return convertString;
    }

    public void OnClickRenderer()
    {
        // Clicks on the player's own row are ignored, as are clicks when no callback is set.
        if (m_isMyInfo == true)
        {
            return;
        }

        if (OnMoveToTarget == null)
        {
            return;
        }

        AudioController.Play("UI_Click");
        
        OnMoveToTarget(m_cretureScript);

        SetMovingEffect(true);
    }

    public void SetMovingEffect(bool val)
    {
        movingEffectObect.SetActive(val);
    }
}
