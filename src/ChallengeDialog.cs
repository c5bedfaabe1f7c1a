/*
 * Challenge mode menu. It builds a top goods bar, shows a background and sets up one renderer per
 * mode button. Each button is locked by required level, by whether the player has cleared a
 * prerequisite map, or by a local config switch. Awake copies the engine's map clear list, which
 * Start reads through RequireLevelCheck and RequireMapClearChecker. A click is routed by renderer
 * index to the dungeon selection action, with a half-second lockout against repeated clicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class ChallengeDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle m_backgroundTexture;

	/// <summary>
	/// RequireLevelCheck reads entries 0 to 9, so at least ten are needed, and Start reads
	/// m_modeTitle by the same index, so no more than ten fit. Entries 6 and 7 get a title but no
	/// lock call and no click case.
	/// </summary>
	public ChallengeModeRenderer[] m_challengeModeRenderers;
	public TopGoodsBar m_topGoodsBarPrefeb;

	public Action<int> ShowShopDialog;

	TopGoodsBar m_topGoodsBar;

    string[] m_textureURLs = {
        "challenge_00",
        "challenge_01",
        "challenge_02",
        "challenge_03",
        "challenge_04",
        "challenge_05",
        "challenge_06",
        "challenge_07",
        "challenge_08",
        "challenge_09"
    };

    /// <summary>
    /// Field initializers run when the component is constructed, so these titles are looked up
    /// before Awake.
    /// </summary>
    string[] m_modeTitle = {
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn1),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn2),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn3),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn4),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn5),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn6),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn7),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn8),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn9),
        UIStringDatas.GetStringData(UIStringDatas.StringData.PositonChallengeBtn10)
    };

    string m_backgroundTextureName = "challenge_back";
	SelectDungeonAction m_selectDungeon;

    bool isButtonEnable = true;

	protected override void Awake()
	{
		base.Awake();

		if (m_topGoodsBar == null)
		{
			// The bar is parented under this dialog at unit scale. Its close callback fades this
			// dialog out, and its shop callback forwards to ShowShopDialog.
			m_topGoodsBar = MonoBehaviour.Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;
			m_topGoodsBar.transform.parent = transform;
			m_topGoodsBar.transform.localScale = Vector3.one;
			m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Challenge),OnCloseEvent,CreateShopDialog,null,TopGoodsBarType.NormalType);
		}

        m_backgroundTexture.SetTextureName(m_backgroundTextureName);

        // Clearing first leaves the list holding only the engine's current clear infos.
        m_clearInfos.Clear();
        m_clearInfos.AddRange(Engine.Instance.MapClearInfos);
	}

	protected override void Start()
	{
		base.Start();

		m_selectDungeon = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();

		for (int i = 0; i < m_challengeModeRenderers.Length; ++i)
		{
			m_challengeModeRenderers[i].SetData(i, string.Empty, m_modeTitle[i]);
			m_challengeModeRenderers[i].OnClick += ClickEvent;
		}

        RequireLevelCheck();
	}

    /// <summary>
    /// Filled in Awake and read during Start, so the locks reflect the clears known when the dialog
    /// opened.
    /// </summary>
    List<ServerLibrary.Packets.MapClearInfo> m_clearInfos = new List<ServerLibrary.Packets.MapClearInfo>();

    void RequireLevelCheck()
    {
        // Map-clear locks take element [0] of each result, so those combat types need at least one
        // map in the table.
        MapTable.MapInfo[] pvpMapInfo = MapTable.Get(CombatType.PvPLeague);
        MapTable.MapInfo[] eliteInfo = MapTable.Get(CombatType.EliteRaid);
        MapTable.MapInfo[] proofInfo = MapTable.Get(CombatType.Defence);
        MapTable.MapInfo[] weekdayInfo = MapTable.Get(CombatType.WeekdayDungeon);
        MapTable.MapInfo[] ffInfo = MapTable.Get(CombatType.FreeForAll);
        MapTable.MapInfo[] explorationInfo = MapTable.Get(CombatType.Exploration);
        MapTable.MapInfo[] prootTowerInfo = MapTable.Get(CombatType.ProofTower);
        MapTable.MapInfo[] infinityInfo = MapTable.Get(CombatType.InfinityTower);

        //버튼 잠금시작
        m_challengeModeRenderers[0].MapClearLimitLock(RequireMapClearChecker(proofInfo[0]));
        m_challengeModeRenderers[1].LevelLimitLock(RequireLevelChecker(pvpMapInfo));
        m_challengeModeRenderers[2].LevelLimitLock(RequireLevelChecker(ffInfo));
        m_challengeModeRenderers[3].MapClearLimitLock(RequireMapClearChecker(weekdayInfo[0]));

        // A config value of 0 shows the exploration button in its update-lock look; any other
        // value applies the normal map-clear lock.
        if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Challenge_ExplorationButton).Value == 0)
        {
            m_challengeModeRenderers[4].DisableLock();
        }
        else
        {
            m_challengeModeRenderers[4].MapClearLimitLock(RequireMapClearChecker(explorationInfo[0]));
        }
        m_challengeModeRenderers[5].MapClearLimitLock(RequireMapClearChecker(eliteInfo[0]));

        // Same switch pattern for the proof tower button at index 8.
        if(LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Challenge_ProofTowerButton).Value == 0)
        {
            m_challengeModeRenderers[8].DisableLock();
        }
        else
        {
            m_challengeModeRenderers[8].MapClearLimitLock(RequireMapClearChecker(prootTowerInfo[0]));
        }
        m_challengeModeRenderers[9].MapClearLimitLock(RequireMapClearChecker(infinityInfo[0]));
    }

    MapTable.MapInfo RequireMapClearChecker(MapTable.MapInfo info)
    {
        // Looks for a clear record whose MapID equals the given map's prerequisite map.
        var clearinfo = m_clearInfos.Find(x => x.MapID == new ServerLibrary.Packets.MapID(info.PreviousMap));
        // Returns the map itself while its prerequisite is uncleared and null once it is cleared;
        // MapClearLimitLock reads null as unlocked.
        if (clearinfo == null)
            return info;
        else
            return null;
    }

    int RequireLevelChecker(MapTable.MapInfo[] infos)
    {
        // Negative required levels are skipped and the lowest of the rest wins; for example -1, 30
        // and 20 give 20. An empty array, or one with every level negative, returns int.MaxValue.
        int minLevel = int.MaxValue;
        for (int i = 0; i < infos.Length; ++i)
        {
            if (infos[i].RequireLevel < 0)
                continue;

            if (infos[i].RequireLevel < minLevel)
                minLevel = infos[i].RequireLevel;
        }

        return minLevel;
    }

	public void OnCloseEvent()
	{
		fadeOutEffect(0f);
	}

	void ClickEvent(int index)
	{
        // Clicks during the lockout are dropped, not queued.
        if(!isButtonEnable)
            return;

        isButtonEnable = false;
        // The lockout starts before dispatch and lifts 0.5 seconds later, whatever the chosen case
        // does.
        StartCoroutine(onButtonsEnableTrue());

		switch (index)
		{
			case 0:
                //심연의 심부
                m_selectDungeon.OnAbyss();
				break;
			case 1:
                //PvP 리그
                m_selectDungeon.OnPvpLeage();
				break;
			case 2:
                //Free For All
                m_selectDungeon.OnFreeForAll();
				break;
			case 3:
                //위클리 던전
                m_selectDungeon.OnWeekDayDungeonChoice(1);
				break;
			case 4:
                //탐험하기
                if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Challenge_ExplorationButton).Value != 0)
                {
                    m_selectDungeon.OnExplorationChoice();
                }
				break;
			case 5:
                //정예 토벌
                m_selectDungeon.OnEliteRaid();
				break;
			case 8:
                //시련의 탑
                if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Challenge_ProofTowerButton).Value != 0)
                {
                    m_selectDungeon.OnProofTower();
                }
				break;
			case 9:
                //무한의 탑
                m_selectDungeon.OnInfinityTowerChoice();
				break;
		}
	}

    /// <summary>
    /// WaitForSeconds counts Unity's scaled time, so the lockout length follows Time.timeScale.
    /// </summary>
    IEnumerator onButtonsEnableTrue()
    {
        yield return new WaitForSeconds(0.5f);
        isButtonEnable = true;
    }

	/// <summary>
	/// Called by the top goods bar; it forwards the index to whoever set ShowShopDialog and does
	/// nothing if none did.
	/// </summary>
	public void CreateShopDialog(int index)
	{
		if (ShowShopDialog != null)
			ShowShopDialog(index);
	}
}
