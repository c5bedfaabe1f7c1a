/*
 * Drives the tutorial as a run of table indices, each holding a queue of steps that is copied into
 * m_tranjection whenever TutorialIndex is set. Play calls choose a game context, move on to the
 * next index once the current queue is used up, and then either show the head step as a dialog or
 * close the dialog when that step cannot play in the context. The dialog calls back into PlayNext,
 * TryJumpMap and SkipAll, so steps chain through it. Finishing an index is reported with a
 * sequence packet, sent at once or reserved until TrySendCurrentGuideEndPacket runs, and not sent
 * twice in a row for the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

public class TutorialGuideManager
{
    /// <summary>
    /// Starts at EndIndex, so every play call does nothing until Init sets a real index.
    /// </summary>
    public int m_tutorialIndex = TutorialGuideTable.EndIndex;

    public int TutorialIndex
    {
        get { return m_tutorialIndex; }
        set
        {
            if (value == TutorialGuideTable.EndIndex)
            {
                m_tutorialIndex = value;
                return;
            }

            m_tutorialIndex = value;

            // Indices equal to a skip-start table value plus 100 may be redirected: if the
            // StartUpgrade value were 20, setting 120 becomes the skip-end value plus 100 when
            // CheakImpossibleTutorialIndex lets the skip apply, and otherwise stays 120.
            if (m_tutorialIndex == LocalFormulaTable.Get(LocalFormulaDataTitle.TutorialCheckSkip_StartUpgrade).Value + 100
            || m_tutorialIndex == LocalFormulaTable.Get(LocalFormulaDataTitle.TutorialCheckSkip_StartForge).Value + 100)
            {
                m_tutorialIndex = CheakImpossibleTutorialIndex(true, m_tutorialIndex);
            }

            // Loads a fresh copy of this index's steps, so dequeuing it during play leaves the
            // table intact; an index the table lacks yields null.
            m_tranjection = TutorialGuideTable.GetTutorialGuideInfo(m_tutorialIndex);
        }
    }

    /// <summary>
    /// Sets the starting index from the last cleared one: the end marker keeps the tutorial
    /// finished, the not-started and stage-cleared markers restart at the table's first index, and
    /// any other value resumes at the index after it.
    /// </summary>
    public void Init(int clearedIndex)
    {
        if (clearedIndex == TutorialGuideTable.EndIndex)
        {
            //튜토리얼 클리어!
            m_tutorialIndex = TutorialGuideTable.EndIndex;
        }
        else if (clearedIndex == TutorialGuideTable.NotStartedIndex
        || clearedIndex == TutorialGuideTable.TutorialStageCleared)
        {
            TutorialIndex = TutorialGuideTable.FirstIndex;
        }
        else
        {
            int checkIndex = clearedIndex;
            // Unlike the setter, Init compares the raw skip-start values and asks for the skip end
            // without the 100 offset; the index after the result is then used.
            if (checkIndex == LocalFormulaTable.Get(LocalFormulaDataTitle.TutorialCheckSkip_StartUpgrade).Value
            || checkIndex == LocalFormulaTable.Get(LocalFormulaDataTitle.TutorialCheckSkip_StartForge).Value)
            {
                checkIndex = CheakImpossibleTutorialIndex(false, checkIndex);
            }
            TutorialIndex = TutorialGuideTable.GetNextIndex(checkIndex);
        }

        m_sendPacketReserved = false;
    }

    public bool TutorialStarted { get { return m_showingTutorial; } }

    /// <summary>
    /// With no dialog showing every button passes; while one shows, only the step's activated
    /// buttons do.
    /// </summary>
    public bool CheckButtonIdentifier(int buttonIdentifier)
    {
        if (CurrentInfo == null)
            return true;

        return m_currentInfo.ActivateButtonIdentifiers.Contains(buttonIdentifier);
    }

    /// <summary>
    /// True only when the given index and step number match the step that would play next, found
    /// without changing state.
    /// </summary>
    public bool IsNext(int pointingTutorialIndex, int pointingTutorialStep)
    {
        TutorialGuideInfo guide;
        int index = GetNextTutorialIndex(out guide);

        if (index == TutorialGuideTable.EndIndex)
            return false;

        return pointingTutorialIndex == index && pointingTutorialStep == guide.GuideStep;
    }

    /// <summary>
    /// Looks ahead without consuming: while the current queue has steps, the answer is the current
    /// index and its head step; once it is empty, the following table index and the head of a fresh
    /// copy of its steps. Gives EndIndex with null info when nothing is left.
    /// </summary>
    private int GetNextTutorialIndex(out TutorialGuideInfo nextGuideInfo)
    {
        nextGuideInfo = null;

        if (TutorialIndex == TutorialGuideTable.EndIndex)
            return TutorialGuideTable.EndIndex;

        //StageEnd 후처리시 조건 판별은 m_tranjection을 하지 않는다.
        //이유는 이전 판별시 처리된 m_tranjection은 삭제되기 때문에
        int nextIndex = TutorialIndex;

        Queue<TutorialGuideInfo> tranjection = m_tranjection;
        if (tranjection.Count == 0)
        {
            nextIndex = TutorialGuideTable.GetNextIndex(nextIndex);
            if (nextIndex == TutorialGuideTable.EndIndex)
                return TutorialGuideTable.EndIndex;

            tranjection = TutorialGuideTable.GetTutorialGuideInfo(nextIndex);
        }

        nextGuideInfo = tranjection.Peek();
        return nextIndex;
    }
    
    /// <summary>
    /// After a stage, reserves the end packet when the upcoming step has a terminate type and can
    /// play as a stage step, with the current map passed along to the cleared-map check.
    /// </summary>
    public void StageClear()
    {
        TutorialGuideInfo nextGuideInfo;
        int nextTutorialIndex = GetNextTutorialIndex(out nextGuideInfo);
        if (nextTutorialIndex == TutorialGuideTable.EndIndex)
            return;

        if (nextGuideInfo.GuideStepTerminateDelayOrNow && nextGuideInfo.CanPlay(TutorialGuideInfo.GuideForType.Stage, Assets.Script.Engine.Engine.Instance.MapID))
            ReserveSendCurrentGuideEndPacket();
    }

    private bool m_showingTutorial = false;
    public bool PlayVillageStart()
    {
        m_currentGame = TutorialGuideInfo.GuideForType.Village;
        return PlayNext();
    }

    public bool PlayStageEnd()
    {
        m_currentGame = TutorialGuideInfo.GuideForType.Stage; 
        return PlayNext();
    }

    public bool PlayForEvent()
    {
        if (TutorialStarted)
            return false;

        m_currentGame = TutorialGuideInfo.GuideForType.EventStart;
        return PlayNext();
    }

    /// <summary>
    /// Order matters: GetCurrentTutorial may move to the next index first, so the hide list and the
    /// play check both read the step that will actually be shown.
    /// </summary>
    public bool PlayNext()
    {
        if(TutorialIndex == TutorialGuideTable.EndIndex)
            return false;

        GetCurrentTutorial();
        ButtonHide();
        if (CanPlay())
        {
            ShowTutorial();
            return true;
        }
        else
        {
            UnshowTutorial();
            return false;
        }
    }

    public void StartButtonHide()
    {
        if (TutorialIndex == TutorialGuideTable.EndIndex)
            return;

        if (TutorialStarted)
            return;

        if (m_tranjection.Count == 0)
        {
            Debug.LogError("m_tranjection.Count is Zero. Called StartButtonHide() ");
            return;
        }

        ButtonHide();
    }

    private void ButtonHide()
    {
        if (TutorialIndex == TutorialGuideTable.EndIndex)
        {
            UIButtonIdentifierManager.ResetHide();
            return;
        }

        UIButtonIdentifierManager.SetHide(m_tranjection.Peek().HideButtonIdentifiers);       
    }

    /// <summary>
    /// Returns false unless the step last shown names a valid jump map; otherwise it drops the
    /// showing flag, unpauses, passes false for every stage bless flag and loads that map as a
    /// combat level.
    /// </summary>
    public bool TryJumpMap()
    {
        if (TutorialIndex == TutorialGuideTable.EndIndex)
            return false;

        if (m_currentInfo == null)
            return false;

        MapID jumpMapID = m_currentInfo.JumpMapID;
        if (jumpMapID == MapID.Invalid)
            return false;

        m_showingTutorial = false;

        Assets.Script.Engine.Engine engine = (Assets.Script.Engine.Engine)Assets.Script.Engine.Engine.Instance;
        engine.IsPaused = false;

        engine.SetStageBlessEnable(false, false, false, false, CombatType.Normal);
        engine.LoadCombatLevel(jumpMapID, CombatTicketType.None, true);

        return true;
    }

    /// <summary>
    /// Advances only when the current index's queue is used up, reporting that index as finished
    /// before the setter loads the next one.
    /// </summary>
    private void GetCurrentTutorial()
    {
        if (m_tranjection.Count > 0)
            return;

        SendCurrentGuideEndPacket();
        TutorialIndex = TutorialGuideTable.GetNextIndex(TutorialIndex);
    }

    public bool CanPlayNext(TutorialGuideInfo.GuideForType gameType)
    {
        TutorialGuideInfo nextGuide;
        int index = GetNextTutorialIndex(out nextGuide);

        if (index == TutorialGuideTable.EndIndex)
            return false;

        return nextGuide.CanPlay(gameType);
    }

    private bool CanPlay()
    {
        if (TutorialIndex == TutorialGuideTable.EndIndex)
            return false;

        if (m_tranjection.Count == 0)
            return false;

        return m_tranjection.Peek().CanPlay(m_currentGame);
    }

    private Queue<TutorialGuideInfo> m_tranjection;
    /// <summary>
    /// Null unless the showing flag is set, even though m_currentInfo keeps the last step.
    /// </summary>
    public TutorialGuideInfo CurrentInfo
    {
        get
        {
            return TutorialStarted ? m_currentInfo : null;
        }
    }

    private TutorialGuideInfo m_currentInfo;
    private TutorialGuideInfo.GuideForType m_currentGame;
    /// <summary>
    /// Consumes the head step. An EventStart context becomes EventChain first, so later PlayNext
    /// calls from the dialog accept only EventChain steps, while the first step could be either
    /// kind.
    /// </summary>
    private void ShowTutorial()
    {
        //event를 Start하면 이벤트 체인을 시작
        if (m_currentGame == TutorialGuideInfo.GuideForType.EventStart)
            m_currentGame = TutorialGuideInfo.GuideForType.EventChain;

        // m_currentInfo keeps this step after the dialog closes; TryJumpMap and the skip path read
        // it.
        m_currentInfo = m_tranjection.Dequeue();

        if (m_currentInfo.GuideStepType != TutorialGuideInfo.GuideType.Empty)
        {
            m_showingTutorial = true;

            UIButtonIdentifierManager.SetActivate(m_currentInfo.ActivateButtonIdentifiersArray, m_currentInfo.ActivateButtonIdentifiers, m_currentInfo.ActivateButtonOnly);
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateTutorialDialog(m_currentInfo, PlayNext, TryJumpMap, SkipAll);
        }

        // Pause comes from the step (the table's Pause column).
        Assets.Script.Engine.Engine.Instance.IsPaused = m_currentInfo.Pause;

        switch(m_currentInfo.GuideStepTerminate)
        {
            case TutorialGuideInfo.GuideStepTerminateType.Now:
                SendCurrentGuideEndPacket();
                break;
            case TutorialGuideInfo.GuideStepTerminateType.ServerSync:
                ReserveSendCurrentGuideEndPacket();
                break;
        }

        // An Empty step is passed through at once: it jumps to its map if it names one, otherwise
        // plays the next step, so consecutive Empty steps run as a chain within one call.
        if (m_currentInfo.GuideStepType == TutorialGuideInfo.GuideType.Empty)
        {
            UnshowTutorial();
            if (TryJumpMap() == false)
                 PlayNext();
        }
    }

    private void UnshowTutorial()
    {
        m_showingTutorial = false;
        Assets.Script.Engine.Engine.Instance.IsPaused = false;
        Assets.Script.Engine.Engine.Instance.UIContainer.DestroyTutorialDialog();
        UIButtonIdentifierManager.ResetActivate();
    }

   

    private void SkipTranjection()
    {
        // Setting the flag first makes CurrentInfo return the step being skipped.
        m_showingTutorial = true;
        
        // A skip target counts only when it is set and lies after the current index; the setter
        // then loads that index's full queue. Otherwise the current queue is emptied.
        if (CurrentInfo != null 
        && CurrentInfo.SkipNextGuideIndex != TutorialGuideTable.NotStartedIndex
        && CurrentInfo.SkipNextGuideIndex > TutorialIndex)
        {
            TutorialIndex = CurrentInfo.SkipNextGuideIndex;
        }
        else
        {
            m_tranjection.Clear();
        }

        // With the target's queue loaded the look-ahead returns the target itself; with an emptied
        // queue it returns the following table index, or EndIndex. Either result becomes the new
        // index and is sent over the network.
        TutorialSequenceNotifyPacket packet = new TutorialSequenceNotifyPacket();
        TutorialGuideInfo guide;
        packet.TutorialSequence = GetNextTutorialIndex(out guide);
        TutorialIndex = packet.TutorialSequence;
        Assets.Script.Engine.Engine.Instance.Network.Send(packet, true);

        UnshowTutorial();        
    }

    /// <summary>
    /// Called from the dialog's skip control: the steps left at this index are dropped, then
    /// SkipTranjection picks the new index and closes the dialog, ending with the showing flag off.
    /// </summary>
    private void SkipAll()
    {
        m_tranjection.Clear();
        UnshowTutorial();
        SkipTranjection();
    }

    private bool m_sendPacketReserved = false;
    private int m_sendPacketIndex = int.MinValue;
    /// <summary>
    /// Clears any reservation even when this index was already sent, then reports the current index
    /// once.
    /// </summary>
    private void SendCurrentGuideEndPacket()
    {
        m_sendPacketReserved = false;

        if (m_sendPacketIndex == TutorialIndex)
            return;

        TutorialSequenceNotifyPacket packet = new TutorialSequenceNotifyPacket();
        packet.TutorialSequence = TutorialIndex;
        m_sendPacketIndex = TutorialIndex;
        Assets.Script.Engine.Engine.Instance.Network.Send(packet, true);
    }
    private void ReserveSendCurrentGuideEndPacket()
    {
        if (m_sendPacketIndex == TutorialIndex)
            return;

        m_sendPacketReserved = true;
    }

    /// <summary>
    /// Flushes a reservation made by a ServerSync step or StageClear; without one it does nothing.
    /// </summary>
    public void TrySendCurrentGuideEndPacket()
    {
        if (m_sendPacketReserved == false)
            return;

        SendCurrentGuideEndPacket();
    }

    /// <summary>
    /// Returns the end-of-skip index, with a +100 offset when isRuning is true, or curIndex
    /// unchanged. With no necklace equipped the skip always applies. With one equipped, it
    /// applies at grade 6 or higher, or at the grade's max level below that. If the table value is
    /// 0, curIndex comes back unchanged.
    /// </summary>
    public int CheakImpossibleTutorialIndex(bool isRuning, int curIndex)
    {
        int endTutorialIndex = 0;

        bool isEquipFourItem = false;
        for (int i = 0; i < Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems.Length; ++i)
        {
            if ((sbyte)Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems[i].EquipIndex == (sbyte)EquipIndex.Necklace)
            {
                isEquipFourItem = true;
                break;
            }
        }

        if (isEquipFourItem == true)
        {
            for (int i = 0; i < Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems.Length; ++i)
            {
                if ((sbyte)Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems[i].EquipIndex == (sbyte)EquipIndex.Necklace)
                {
                    // Takes the first necklace entry meeting either grade condition; if none does,
                    // endTutorialIndex stays 0 and curIndex comes back.
                    if ((int)Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems[i].Info.Grade >= 6)
                    {
                        endTutorialIndex = LocalFormulaTable.Get(LocalFormulaDataTitle.TutorialCheckSkip_End).Value;
                        break;
                    }
                    else if ((int)Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems[i].Info.Grade < 7 &&
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems[i].Level == ItemMaxLevelHelper.GetMaxItemLevel(Assets.Script.Engine.Engine.Instance.PlayerInfo.EquipItems[i].Info.Grade))
                    {
                        endTutorialIndex = LocalFormulaTable.Get(LocalFormulaDataTitle.TutorialCheckSkip_End).Value;
                        break;
                    }
                }
            }
        }
        else
        {
            endTutorialIndex = LocalFormulaTable.Get(LocalFormulaDataTitle.TutorialCheckSkip_End).Value;
        }

        if (endTutorialIndex == 0)
            return curIndex;

        // Example: with a skip-end value of 30, a running check returns 130 and a resume check
        // returns 30.
        int rValue = isRuning ? endTutorialIndex + 100 : endTutorialIndex;
        endTutorialIndex = rValue;

        return rValue;
    }
}
