/*
 * Fills a waiting screen for a player-versus-opponent match: names, class images, frames, level
 * badges and elemental icons. Depending on the engine's CombatType, it adds either friendly-match
 * stats or league rank and win-streak labels. SetData may start a countdown that Update ticks down
 * with unscaled time, spawning a countdown prefab each time the whole-second value changes.
 * SetCreatureInfo adds attack and defence figures only in AsyncBattle mode. The exit button
 * reserves the League dialog for the village before invoking OnExit.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary;
using UnityEngine;

public class PVPWaitingDialog : DialogComponent
{
    public Action OnReady = null;
    public Action OnChangePlayer = null;
    public Action OnExit = null;
    public UILabel m_titleLabel;
    public UILabel m_pcNameLabel;
    public UILabel m_enemyNameLabel;
    public UILabel m_timeLabel;
    public UILabel m_waitingLabel;
    public GameObject m_friendlyMatchDataContainer;
    public UILabel m_friendlyMatchInfoLabel;
    public UILabel m_friendlyMatchMyPlayerOffence;
    public UILabel m_friendlyMatchMyPlayerDefence;
    public UILabel m_friendlyMatchMyEnemyOffence;
    public UILabel m_friendlyMatchMyEnemyDefence;

    public UITextureLoaderFromAssetBundle m_playerLeagueRankLoader;
    public UITextureLoaderFromAssetBundle m_playerClassImageLoader;
    public UITextureLoaderFromAssetBundle m_enemyLeagueRankLoader;
    public UITextureLoaderFromAssetBundle m_enemyClassImageLoader;
    public UITextureLoaderFromAssetBundle m_playerFrameLodader;
    public UITextureLoaderFromAssetBundle m_enemyFrameLoader;
    public UISprite m_playerElementalSprite;
    public UISprite m_enemyElementalSprite;

    public UILabel m_pcRankLabel;
    public UILabel m_pcSuccessiveWinLabel;
    public UILabel m_enemyRankLabel;
    public UILabel m_enemySuccessiveWinLabel;

    public LevelBackground m_pcLevelBackground;
    public LevelBackground m_enemyLevelBackground;

    public UIButton m_exitButton;

    public GameObject m_startGameObject;

    public CountDownComponent m_countDownComponent = null;
    public string m_countDownSound = "start_count"; 
    /// <summary>
    /// Time left on the countdown; 0 means none is running, and Update clamps it to 0 when it runs
    /// out.
    /// </summary>
    float m_countDown = 0;
    /// <summary>
    /// Last whole-second value shown, compared against the ceiling of m_countDown so each number
    /// spawns once.
    /// </summary>
    int m_countSec = 0;

    protected override void Awake()
    {
        // Hidden until SetData receives enemy info and switches it back on.
        if (m_enemyLevelBackground != null)
            m_enemyLevelBackground.gameObject.SetActive(false);

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void SetData(int myPVPLeague, int myRank, int mySuccessiveWin, CreatureInfo myInfo,
                        int enemyPVPLeague, int enemyRank, int enemySuccessiveWin, CreatureInfo enemyInfo,
                        string waitingStr, int countDown)
    {
        // AsyncBattle shows the friendly-match panel and skips every rank, win-streak and
        // league-icon label; all other combat types take the league branch.
        if (Assets.Script.Engine.Engine.Instance.CombatType == CombatType.AsyncBattle)
        {
            m_friendlyMatchInfoLabel.gameObject.SetActive(true);
            m_friendlyMatchInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendlyMatchInfo);
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendlyMatching);
            this.m_friendlyMatchDataContainer.SetActive(true);

            string frameLoaderName = myInfo.Level.IsGuardianLevel() ? "cha_thumb_frame_Guardian" : "cha_thumb_frame";
            m_playerFrameLodader.SetTextureName(frameLoaderName);
        }
		else
		{
		    m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattle);
		    this.m_friendlyMatchDataContainer.SetActive(false);
            // League 0 reuses the friendly-match info label to show the guardian notice.
            m_friendlyMatchInfoLabel.gameObject.SetActive(myPVPLeague == 0);
            if (myPVPLeague == 0)
                m_friendlyMatchInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattleGuardianNotice);

            // Values of -1 or 0 display as "-". A rank of 0 gives "-" followed by the Ranking
            // text, and a rank of 12 gives "12" followed by it.
            string myRankStr = myRank != -1 && myRank != 0 ? myRank.ToString() : "-";
            string mySuccessiveWinStr = mySuccessiveWin != -1 && mySuccessiveWin != 0 ? mySuccessiveWin.ToString() : "-";
            string enemyRankStr = enemyRank != -1 && enemyRank != 0 ? enemyRank.ToString() : "-";
            string enemySuccessiveWinStr = enemySuccessiveWin != -1 && enemySuccessiveWin != 0 ? enemySuccessiveWin.ToString() : "-";
            m_pcRankLabel.text = myRankStr + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
            m_pcSuccessiveWinLabel.text = mySuccessiveWinStr + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictory);
            m_enemyRankLabel.text = enemyRankStr + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
            m_enemySuccessiveWinLabel.text = enemySuccessiveWinStr + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictory);

            m_playerLeagueRankLoader.SetTextureName(UIDefines.GetPVPLeagueIcon(myPVPLeague, myRank));
            m_enemyLeagueRankLoader.SetTextureName(UIDefines.GetPVPLeagueIcon(enemyPVPLeague, enemyRank));

            string frameLoaderName = myInfo.Level.IsGuardianLevel() ? "cha_thumb_frame_Guardian" : "cha_thumb_frame";
            m_playerFrameLodader.SetTextureName(frameLoaderName);

            // Only PvPLeague reserves the League dialog to reopen in the village.
            if(Assets.Script.Engine.Engine.Instance.CombatType == CombatType.PvPLeague)
                Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.League);
        }

        m_pcNameLabel.text = myInfo.CreatureName;        
        m_playerClassImageLoader.SetTextureName(UIDefines.ClassIDToSpriteName(myInfo.ClassID));
        m_pcLevelBackground.SetData(myInfo.Level);

        // With no enemy, the enemy name, images and frame keep their previous state, and the level
        // badge stays hidden from Awake.
        if (enemyInfo != null)
        {
            m_enemyNameLabel.text = enemyInfo.CreatureName;
            m_enemyClassImageLoader.SetTextureName(UIDefines.ClassIDToSpriteName(enemyInfo.ClassID));

            string frameLoaderName = enemyInfo.Level.IsGuardianLevel() ? "cha_thumb_frame_Guardian" : "cha_thumb_frame";
            m_enemyFrameLoader.SetTextureName(frameLoaderName);

            m_enemyLevelBackground.gameObject.SetActive(true);
            m_enemyLevelBackground.SetData(enemyInfo.Level);        
        }

        SetElementalInfo(myInfo, enemyInfo);

        m_waitingLabel.text = waitingStr;

        // Exit button and start object show only for a non-empty waitingStr; a null waitingStr
        // also counts as non-empty because it differs from string.Empty.
        m_exitButton.gameObject.SetActive(waitingStr != string.Empty);
        m_startGameObject.SetActive(waitingStr != string.Empty);

        // A countDown of 0 leaves any running countdown untouched rather than stopping it.
        if (countDown != 0)
            m_countDown = countDown;
    }

    /// <summary>
    /// Acts only in AsyncBattle mode, and either creature may be null to update just one side. The
    /// "##,###" format turns 12345 into "12,345" and 0 into an empty string.
    /// </summary>
    public void SetCreatureInfo(Assets.Script.Engine.CreatureScript myCreature = null
                                        , Assets.Script.Engine.CreatureScript enemyCreature = null)
    {
        if (Assets.Script.Engine.Engine.Instance.CombatType != CombatType.AsyncBattle)
            return;
        
        if (myCreature != null)
        {
            m_friendlyMatchMyPlayerOffence.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower) + " " + myCreature.Stat.FinalOffenceValue.ToString("##,###");
            m_friendlyMatchMyPlayerDefence.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower) + " " + myCreature.Stat.FinalDefenceValue.ToString("##,###");
        }

        if (enemyCreature != null)
        {
            m_friendlyMatchMyEnemyOffence.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower) + " " + enemyCreature.Stat.FinalOffenceValue.ToString("##,###");
            m_friendlyMatchMyEnemyDefence.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower) + " " + enemyCreature.Stat.FinalDefenceValue.ToString("##,###");
        }
    }

    public void SetData(int myPVPLeague, int myRank, int mySuccessiveWin, CreatureInfo myInfo,
                        int enemyPVPLeague, int enemyRank, int enemySuccessiveWin, CreatureInfo enemyInfo,
                        string time, string waitingStr, int countDown)
    {
        this.SetData(myPVPLeague, myRank, mySuccessiveWin, myInfo, enemyPVPLeague, enemyRank, enemySuccessiveWin, enemyInfo, waitingStr, countDown);
        // Exit becomes clickable only once an opponent is known.
        m_exitButton.isEnabled = enemyInfo != null;
    }

    void Update()
    {
        if (m_countDown == 0)
            return;
        
        // Example: starting at 3, the ceilings 3, 2 and 1 each trigger one CountDownShow as the
        // value falls. Once it is clamped to 0, the early return stops further checks.
        if((int)(Math.Ceiling(m_countDown)) != m_countSec)
        {
            m_countSec = (int)(Math.Ceiling(m_countDown));
            CountDownShow(m_countSec);
        }

        m_countDown -= Engine.Instance.UnscaledDeltaTime;
        if(m_countDown <= 0.0f)
            m_countDown = 0.0f;
    }

    public void CountDownShow(int _value)
    {
        // Each call instantiates a new copy of the prefab under this dialog, 70 units below its
        // local origin. It then plays m_countDownSound when the name is non-empty.
        CountDownComponent comp = GameObject.Instantiate(m_countDownComponent) as CountDownComponent;
        comp.transform.parent = transform;
        comp.transform.localScale = Vector3.one;
        comp.transform.localPosition = new Vector3(0f, -70f, 0f);
        comp.setData(_value);

        if (!string.IsNullOrEmpty(m_countDownSound))
            AudioController.Play(m_countDownSound);
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_exitButton.gameObject)
        {
            // Set before OnExit runs, so the League dialog is reserved whatever the handler then
            // does.
            Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.League);
            if (OnExit != null)
                OnExit();                        
        }
    }

    private void SetElementalInfo(CreatureInfo myInfo, CreatureInfo enemyInfo)
    {
        // ElementalType.None and a missing enemy both map to the -1 icon lookup.
        if (myInfo.ElementalType != ElementalType.None)
            m_playerElementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)myInfo.ElementalType);
        else
            m_playerElementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);

        if (enemyInfo != null && enemyInfo.ElementalType != ElementalType.None)
            m_enemyElementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)enemyInfo.ElementalType);
        else
            m_enemyElementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
    }
}
