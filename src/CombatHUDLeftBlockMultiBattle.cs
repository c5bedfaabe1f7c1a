/*
 * Shows kill notices and keeps creature names for multi-player battles in the HUD's left block.
 * SetDeadInfo queues a killer/victim name pair when both NetIDs were registered through
 * AddCreatureInfo. Update shows the oldest queued notice whenever killInfoChk allows it.
 * OnKillInfoSign clears that flag and plays the alpha tween forward, and the finish callback
 * onTweenFinished plays the tween back and sets the flag again. Notices therefore appear one at a
 * time, in arrival order.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script;
using ServerLibrary.Packets;

public class CombatHUDLeftBlockMultiBattle : CombatHUDLeftBlockBase
{
  public class MultiBattleInfoData
  {
    public string deadCreature;
    public string attakCreature;
  }

  private readonly Dictionary<NetID, CreatureInfo> m_creaturesInfo = new Dictionary<NetID, CreatureInfo>();
  private readonly List<MultiBattleInfoData> m_battleInfoDataList = new List<MultiBattleInfoData>();

  public GameObject PartyProgressContainer;
  private PartyScoreContainer m_partyScoreContainerUi;

  //kill 공지 표시하는부분

  public TweenAlpha KillInfoUITween;
  bool killInfoChk = true;

  /// <summary>
  /// Looks up the PartyScoreContainer on PartyProgressContainer on first use and caches it.
  /// </summary>
  public PartyScoreContainer GetPartyScoreContainer
  {
    get
    {
      if (m_partyScoreContainerUi == null)
      {
        m_partyScoreContainerUi = PartyProgressContainer.GetComponent<PartyScoreContainer>();
      }

      return m_partyScoreContainerUi;
    }
  }

  /// <summary>
  /// Starts the notice tween fully transparent.
  /// </summary>
  protected override void Start()
  {
    base.Start();

    if (KillInfoUITween != null)
    {
      KillInfoUITween.value = 0;
    }
  }

  protected virtual void Update()
  {
    if (m_battleInfoDataList == null)
      return;

    if (killInfoChk && m_battleInfoDataList.Count > 0)
      OnKillInfoSign();
  }

  void OnKillInfoSign()
  {
    KillInfoUITween.delay = 0.1f;
    killInfoChk = false;

    // Takes the oldest entry; Remove then drops it from the front of the queue.
    MultiBattleInfoData temp = m_battleInfoDataList[0];
    stageInfoLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeforAllKillUserNotice), temp.attakCreature, temp.deadCreature);
    m_battleInfoDataList.Remove(temp);

    KillInfoUITween.ResetToBeginning();
    KillInfoUITween.PlayForward();
    // NGUI calls onTweenFinished on this object by name when the tween ends.
    KillInfoUITween.eventReceiver = gameObject;
    KillInfoUITween.delay = 5;
    KillInfoUITween.callWhenFinished = "onTweenFinished";
  }

  public void onTweenFinished()
  {
    // A finish call while no notice is showing (flag already true) does nothing.
    if (killInfoChk == true)
      return;

    KillInfoUITween.PlayReverse();
    KillInfoUITween.delay = 1;
    killInfoChk = true;
  }

  public void SetDeadInfo(ServerLibrary.Packets.NetID deadCreatureId, ServerLibrary.Packets.NetID attakerId)
  {
    MultiBattleInfoData tempBattleInfoData = new MultiBattleInfoData();

    CreatureInfo deadCreatureTemp = new CreatureInfo();

    bool deadFlag = m_creaturesInfo.TryGetValue(deadCreatureId, out deadCreatureTemp);

    if (deadFlag)
    {
      tempBattleInfoData.deadCreature = deadCreatureTemp.CreatureName;
    }

    CreatureInfo attackTemp = new CreatureInfo();

    bool attackFlag = m_creaturesInfo.TryGetValue(attakerId, out attackTemp);

    if (attackFlag)
    {
      tempBattleInfoData.attakCreature = attackTemp.CreatureName;
    }

    // Kills involving an unregistered creature are dropped rather than shown with a blank name.
    if (deadFlag == true && attackFlag == true)
      m_battleInfoDataList.Add(tempBattleInfoData);

    // Falls back to the TweenAlpha on stageInfoLabel; this runs before the next Update can show
    // the queued notice.
    if (KillInfoUITween == null)
    {
      KillInfoUITween = (stageInfoLabel.GetComponent("TweenAlpha") as TweenAlpha);
    }
  }

  public string GetCreatureName(NetID id)
  {
    // An id never registered gets the fallback text, as GetCreatureInfo gives it null.
    if (m_creaturesInfo.ContainsKey(id) && m_creaturesInfo[id] != null)
    {
      return m_creaturesInfo[id].CreatureName;
    }
    else
    {
      return "fail";
    }
  }

  public CreatureInfo GetCreatureInfo(NetID id)
  {
    if (m_creaturesInfo.ContainsKey(id) && m_creaturesInfo[id] != null)
    {
      return m_creaturesInfo[id];
    }
    else
    {
      return null;
    }
  }

  public void AddCreatureInfo(CreatureInfo creatureInfo)
  {
    // A member that joins again replaces its info and keeps its row.
    bool isRejoin = m_creaturesInfo.ContainsKey(creatureInfo.NetID);
    m_creaturesInfo[creatureInfo.NetID] = creatureInfo;

    // Only free-for-all battles add a score row, and only on the first join.
    if (!isRejoin && Engine.Instance.CombatType == CombatType.FreeForAll)
      GetPartyScoreContainer.OnStartItemSetting(creatureInfo);
  }
}
