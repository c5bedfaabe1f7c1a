/*
 * Shows one exploration mission entry. SetData stores the server condition data, looks up its
 * table row, picks sprites by mission kind and splits the table text into type, title and
 * description labels. When one of the three condition slots is a time condition, a coroutine
 * counts its value down once per second and writes it into the description placeholder. A click
 * either shows a notice or calls the move callback. Completing or failing the mission freezes the
 * entry against further refreshes.
 */
using System;
using System.Collections;
using UnityEngine;

public class ExplorationInGameMissionRenderer : MonoBehaviour
{
    public UILabel typeLabel;

    public UILabel titleLabel;
    public UILabel descLabel;
    public UISprite bgSprite;
    public UISprite eventTypeSprite;
    public GameObject completeEffectObject;
    public GameObject failEffectObject;
    public GameObject blackObject;
    public UITweener startTween;
    public UILabel missionStateLebel;

    [HideInInspector]
    public bool IsShowMissionChangeEffect = false;

    /// <summary>
    /// -1 means no time condition. Otherwise it is an index from 0 to 2 into
    /// ExplorationConditionValue.
    /// </summary>
    private int m_timeConditionValueIndex = -1;
    /// <summary>
    /// The description template, still holding the time placeholder, which the timer fills again on
    /// every tick.
    /// </summary>
    private string m_descStringFormat;
    private float m_remainSec;
    private Action<int, int, bool> m_onMoveToMission;

    /// <summary>
    /// OnCompleteMission and OnFailMission clear this flag, after which SetData returns at once and
    /// the shown state stays fixed.
    /// </summary>
    private bool m_isCanRefresh = true;

    public ServerLibrary.Packets.ExplorationConditionData conditionData { get; private set; }

    public ExploreConditionTable exploreConditionTableInfo { get; private set; }

    /// <summary>
    /// True while the shared state label is shown by SetMovingEffectState or SetCombatEffectState.
    /// </summary>
    public bool IsSelectedMission
    {
        get { return missionStateLebel.gameObject.activeSelf; }
    }

    void Awake()
    {
        AudioController.Play("UI_Effect_Exploration_Occurr");
    }

    /// <summary>
    /// The first call must pass isRefresh false, because the table row, callback and sprites are
    /// set only then. A refresh call before that finds exploreConditionTableInfo null.
    /// </summary>
    public void SetData(ServerLibrary.Packets.ExplorationConditionData explorationConditionData, Action<int, int,bool> onMoveToMission,
        bool isRefresh, float delaySecond = 0)
    {
        if(m_isCanRefresh == false)
        {
            return;
        }

        this.conditionData = explorationConditionData;

        if(isRefresh == false)
        {
            exploreConditionTableInfo = ExploreConditionTable.Get(conditionData.ConditionID);
            this.m_onMoveToMission = onMoveToMission;

            // The grand-mission style wins over the solo-mission types 51 and 52.
            bool isGrandMission = (exploreConditionTableInfo.IsGrandMission() || exploreConditionTableInfo.IsNextGrandMissionType());
            string typeBgspriteName = string.Empty;
            if (isGrandMission)
            {
                typeBgspriteName = "Exploration_MissionTitleBG02";
            }
            else if (exploreConditionTableInfo.EventType == ExploreConditionTable.ExploreEventType.SoloMission_51 ||
                exploreConditionTableInfo.EventType == ExploreConditionTable.ExploreEventType.SoloMission_52)
            {
                typeBgspriteName = "Exploration_MissionTitleBG03";
            }
            else
            {
                typeBgspriteName = "Exploration_MissionTitleBG01";
            }
            
            eventTypeSprite.spriteName = typeBgspriteName;
            bgSprite.spriteName = isGrandMission ? "Exploration_MissionBar02" : "Exploration_MissionBar01";
            titleLabel.gradientBottom = isGrandMission ? NGUIMath.HexToColor(0xFFCD00FF) : NGUIMath.HexToColor(0x74AEFFFF);
        }

        string str = exploreConditionTableInfo.GetText(conditionData.ExplorationConditionValue);

        // When the text is empty, the method returns after conditionData has already been
        // replaced, and the labels keep their old text.
        if(string.IsNullOrEmpty(str) == true)
        {
            return;
        }
        
        // Expects "type,title,description". For example, "A,B,C" fills the three labels, while
        // text with any other number of commas takes the ERROR branch, which shows the ConditionID
        // as the title and the raw text as the description.
        string[] splitText = str.Split(new char[] { ',' });

        if(splitText.Length == 3)
        {
            typeLabel.text = splitText[0];
            titleLabel.text = splitText[1];

            // A description that contains the time placeholder is left for SetMissionTimer to
            // write.
            if (splitText[2].Contains(ExploreConditionTable.TimeConditionString) == false)
            {
                descLabel.text = splitText[2];
            }
        }
        else
        {
            typeLabel.text = "ERROR";
            titleLabel.text = conditionData.ConditionID.ToString();
            descLabel.text = str;
        }

        // With three or more parts the third part becomes the template. Otherwise the whole string
        // does.
        m_descStringFormat = splitText.Length > 2 ? splitText[2] : str;

        m_timeConditionValueIndex = GetTimeConditionIndex();

        if(m_timeConditionValueIndex != -1)
        {
            // Remaining seconds are taken from the condition value at the time slot and reduced by
            // delaySecond.
            m_remainSec = conditionData.ExplorationConditionValue[m_timeConditionValueIndex];
            m_remainSec -= delaySecond;

            // A refresh only resets m_remainSec. The coroutine already running reads the new value
            // on its next pass.
            if(isRefresh == false)
            {
                StartCoroutine(SetMissionTimer());
            }
        }
    }

    private int GetTimeConditionIndex()
    {
        if(ExploreConditionTable.IsTimeCondition(exploreConditionTableInfo.ConditionType1) == true)
        {
            return 0;
        }
        else if (ExploreConditionTable.IsTimeCondition(exploreConditionTableInfo.ConditionType2) == true)
        {
            return 1;
        }
        else if (ExploreConditionTable.IsTimeCondition(exploreConditionTableInfo.ConditionType3) == true)
        {
            return 2;
        }

        return -1;
    }

    /// <summary>
    /// Ticks once per second while m_remainSec is not negative. Starting at 3.5, it shows 3, 2, 1
    /// and 0 (via the int cast) and stops when the value reaches -0.5. DestroyObject sets the value
    /// to -1 so the loop condition fails.
    /// </summary>
    IEnumerator SetMissionTimer()
    {
        while(m_remainSec >= 0f)
        {
            string descStr = m_descStringFormat;
            descStr = descStr.Replace(ExploreConditionTable.TimeConditionString, Util.GetTimeStringWithFormat((int)m_remainSec));

            descLabel.text = descStr;

            if(m_remainSec <= 0f)
            {
                descLabel.text = descStr.Replace(ExploreConditionTable.TimeConditionString, "0");
            }

            yield return new WaitForSeconds(1f);

            m_remainSec--;
        }
    }

    public void OnClickRenderer()
    {
        // A mission that cannot auto-move shows a notice naming its type label. Otherwise the
        // callback receives the ConditionID, the ZoneID and false.
        if(exploreConditionTableInfo.IsCanMoveAutoMission() == false)
        {
            AudioController.Play("UI_Click");

            string missionTypeString = typeLabel.text;
            Assets.Script.Engine.Engine.Instance.UIContainer.HudScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationNotAutoMoveNotice, missionTypeString), null);
        }
        else
        {
            if (m_onMoveToMission != null)
            {
                AudioController.Play("UI_Click");

                m_onMoveToMission(exploreConditionTableInfo.ConditionID, exploreConditionTableInfo.ZoneID, false);
            }
        }
    }

    public void OnCompleteMission()
    {
        m_isCanRefresh = false;
        blackObject.SetActive(true);
        completeEffectObject.SetActive(true);
    }

    public void OnFailMission()
    {
        m_isCanRefresh = false;
        blackObject.SetActive(true);
        failEffectObject.SetActive(true);
    }

    public void DestroyObject()
    {
        m_remainSec = -1f;

        Destroy(gameObject);
    }

    public void SetMovingEffectState(bool val)
    {
        // Moving and combat states share this one label, so the last call decides its text and
        // visibility.
        missionStateLebel.gameObject.SetActive(val);

        if (val == true)
        {
            missionStateLebel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationIngameMoving);
        }
    }
    public void SetCombatEffectState(bool val)
    {
        missionStateLebel.gameObject.SetActive(val);

        if (val == true)
        {
            missionStateLebel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationIngameCombat);
        }
    }
}
