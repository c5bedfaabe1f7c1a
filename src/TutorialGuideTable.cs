/*
 * Loads the tutorial table from CSV into fixed step records, grouping consecutive rows with the
 * same Guide_Index into one queue per index. The indices are kept in file order in a linked list,
 * and a dictionary maps each index to its node so the following index is found by lookup. Callers
 * receive a copy of an index's queue, so consuming steps never alters the loaded table. Each step
 * decides whether it may play from the player's level, the game context and a cleared-map check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using ServerLibrary.Packets;

/// <summary>
/// One row of the table, a single step of a tutorial index, fixed once constructed.
/// </summary>
public class TutorialGuideInfo
{
	public readonly int GuideID = 0;
	public readonly int GuideRequireLevel = 0;
    public readonly MapID GuideClearedStage;
	public readonly GuideForType GuideFor;
	public readonly int GuideStep;
    public readonly GuideType GuideStepType = GuideType.None;
    public readonly GuideStepTerminateType GuideStepTerminate = GuideStepTerminateType.None;

    public readonly string NpcSprite;
	public readonly string TitleText;
	public readonly string DialogText;
    public readonly bool MaskEnable = false;
	public readonly Vector2 MaskCenter;
	public readonly Vector2 MaskSize;
	public readonly AnchorType Anchor;
    public readonly MaskShapeType MaskShape;
    public readonly MaskBorderType MaskBorder;
    public readonly BubbleDirectionType BubbleDirection;
    public readonly int RemainTime;
    public readonly bool UseOnlyRemainTime;
    public readonly bool Pause;
    public readonly bool LockHalt;
    public readonly MapID JumpMapID;
    public readonly bool CanSkip;
    public readonly int SkipNextGuideIndex;
    public readonly int PointerAngle;


	/// <summary>
	/// Set form used for lookups; duplicate identifiers collapse here but stay in the array.
	/// </summary>
	public readonly HashSet<int> ActivateButtonIdentifiers = new HashSet<int>();
	public readonly int[] ActivateButtonIdentifiersArray;
	public readonly HashSet<int> HideButtonIdentifiers = new HashSet<int>();
    public readonly bool ActivateButtonOnly;

	public TutorialGuideInfo(int guideID, int requireLevel, int clearedStage, GuideForType guideFor, int guideStep,
	GuideStepTerminateType guideStepTerminate, GuideType guideStepType, string npcSprite, string title, string dialogText, bool maskEnable,
	Vector3 maskMin, Vector3 maskMax, AnchorType anchor, MaskShapeType maskShape, MaskBorderType maskBorder, BubbleDirectionType bubbleDirection, int remainTime, bool useOnlyRemainTime, 
    bool pause, bool lockHalt, MapID jumpMapID,
	int[] activateButtonIdentifiers, int[] hideButtonIdentifiers, bool canSkip, int skipNextGuideIndex, int pointerAngle, bool activateButtonOnly)
	{
		GuideID = guideID;
		GuideRequireLevel = requireLevel;
        GuideClearedStage = new MapID(clearedStage);
		GuideFor = guideFor;
		GuideStep = guideStep;
		GuideStepTerminate = guideStepTerminate;

		GuideStepType = guideStepType;
		NpcSprite = npcSprite;
		TitleText = title;
		DialogText = dialogText;
		MaskEnable = maskEnable;

		// The corners may come in either order; component-wise min and max sort them out, and the
		// conversion to Vector2 drops z.
		Vector2 min = Vector3.Min(maskMin, maskMax);
		Vector2 max = Vector3.Max(maskMin, maskMax);
		// MaskSize is a half-extent and MaskCenter the midpoint: corners (0,0) and (100,40) give
		// size (50,20) and center (50,20), and a circle then widens size to (50,50).
		MaskSize = (max - min) * 0.5f;
		MaskCenter = min + MaskSize;
		if (maskShape == MaskShapeType.Circle)
		{
			float length = Mathf.Max(MaskSize.x, MaskSize.y);
			MaskSize = new Vector2(length, length);
		}
		MaskShape = maskShape;
        MaskBorder = maskBorder;
		Anchor = anchor;
        BubbleDirection = bubbleDirection;
        RemainTime = remainTime;
        UseOnlyRemainTime = useOnlyRemainTime;
        Pause = pause;
        LockHalt = lockHalt;
        JumpMapID = jumpMapID;
        CanSkip = canSkip;
        SkipNextGuideIndex = skipNextGuideIndex;
        // The C# remainder keeps the sign: 370 becomes 10, while -30 stays -30.
        PointerAngle = pointerAngle % 360;
        ActivateButtonOnly = activateButtonOnly;

        // Without a list the array stays null and the set stays empty.
        if (activateButtonIdentifiers != null)
        {
			ActivateButtonIdentifiersArray = activateButtonIdentifiers;
			
			foreach (int buttonIdentifier in activateButtonIdentifiers)
			{
				ActivateButtonIdentifiers.Add(buttonIdentifier);
			}
			
        }

		if (hideButtonIdentifiers != null)
		{
			foreach (int buttonIdentifier in hideButtonIdentifiers)
			{
				HideButtonIdentifiers.Add(buttonIdentifier);
			}
		}
	}

    /// <summary>
    /// True for both ServerSync and Now, false only for None.
    /// </summary>
    public bool GuideStepTerminateDelayOrNow
    {
        get
        {
            return GuideStepTerminate != GuideStepTerminateType.None;
        }
    }

	public enum GuideForType
	{
		Village = 0, /* 마을에서 관련된 튜토리얼 */
		Stage = 1, /* 전투씬에서 관련된 튜토리얼 */
        EventStart = 2, /* 이벤트에서 첫번째 조건을 검사할 때 처리되는 튜토리얼 */
        EventChain = 3, /* 이벤트가 체인 튜토리얼이 발생한 경우에 처리되는 튜토리얼 */
	}

	public enum AnchorType
	{
		Center = 0,
		Top = 1,
		Bottom = 2,
		/// <summary>
		/// Alias of Center, so both names stand for 0.
		/// </summary>
		Middle = Center,
	}
    

	public enum GuideType
	{
        None = 0, //데이터가 잘못되었습니다.
		Narration = 1,
		Button = 2,
        Empty = 3, //네비게이션만 존재
	}

    public enum GuideStepTerminateType
    {
        None = 0, //종료조건 없음. (Stage단위에서 사용하며 Stage가 종료되면 재생이 중지)
        ServerSync = 1, //터미네이트 서버에서 패킷을 날릴 준비 완료 후 Stage가 종료한 후 터미네이트 패킷을 전송
        Now = 2, //바로 전송
    }

	public enum MaskBorderType
	{
        None = 0,
        Touch = 1,
        Band = 2,
	};
    public enum MaskShapeType
    {
        Rect = 0,
        Circle = 1,
    }
    public enum BubbleDirectionType
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
    }

    /// <summary>
    /// Fails when the player's level is below the requirement or the context does not match; an
    /// EventStart context accepts EventStart and EventChain steps, any other context needs an exact
    /// match. The engine's cleared-map check on GuideClearedStage plus the extra map IDs decides
    /// the rest.
    /// </summary>
    public bool CanPlay(GuideForType current, params MapID[] appendixClearMaIds)
    {
        if (Assets.Script.Engine.Engine.Instance.Player.Stat.Level.RawValue < GuideRequireLevel)
            return false;

        if (current == GuideForType.EventStart)
        {
            if (GuideFor != GuideForType.EventStart && GuideFor != GuideForType.EventChain)
                return false;
        }
        else if(current != GuideFor)
        {
            return false;
        }

        return Assets.Script.Engine.Engine.Instance.IsClearedMap(GuideClearedStage, appendixClearMaIds);
    }
}

public class TutorialGuideTable
{
    /// <summary>
    /// Pairs an index with its step queue; Clone hands out a new queue holding the same step
    /// objects, so the stored queue is never dequeued.
    /// </summary>
    public class TutorialQueue
    {
        public readonly int Index;
        readonly Queue<TutorialGuideInfo> m_queue;
        public TutorialQueue(int index, Queue<TutorialGuideInfo> queue)
        {
            Index = index;
            m_queue = queue;
        }

        public bool IsEmpty { get { return (m_queue == null || m_queue.Count == 0); } }

        public Queue<TutorialGuideInfo> Clone()
        {
            return new Queue<TutorialGuideInfo>(m_queue);
        }
    }

    /// <summary>
    /// Negative sentinels for not started, tutorial stage cleared and finished; lookups return
    /// EndIndex when nothing follows.
    /// </summary>
    public const int NotStartedIndex = -1;
    public const int TutorialStageCleared = -2;
    public const int EndIndex = -3;


    const string _Guide_Index = "Guide_Index";
    const string _Guide_Req_Lv = "Guide_Req_Lv";
    const string _Guide_Cleared_Stage = "Guide_Cleared_Stage";
    const string _Guide_For = "Guide_For";
    const string _Guide_Step = "Guide_Step";
    const string _Guide_Step_Terminate = "Guide_Step_Terminate";
    const string _Guide_Step_Type = "Guide_Step_Type";
    const string _Narration_NPC = "Narration_NPC";
    const string _Title_Txt = "Title_Txt";
    const string _Dialog_Txt = "Dialog_Txt";
    const string _Mask_Enable = "Mask_Enable";
    const string _Mask_Min = "Mask_Min";
    const string _Mask_Max = "Mask_Max";
    const string _Anchor = "Anchor";
    const string _MaskShape = "MaskShape";
    const string _MaskBorder = "MaskBorder";
    const string _BubbleDirection = "BubbleDirection";
    const string _Check_Remain_Time = "Check_Remain_Time"; //int / empty or -1 시 데이터 없이 진행
    const string _Use_Only_Remain_Time = "Use_Only_Remain_Time"; //0 또는 1
    const string _Pause = "Pause"; // 0 또는 1
    const string _LockHalt = "LockHalt"; // 0 또는 1
    const string _Jump_MapID = "Jump_MapID";
    const string _ActivateButtonIDs = "ActivateButtonIDs";
	const string _HideButtonIDs = "HideButtonIDs";
    const string _CanSkip = "CanSkip"; // 0 또는 1
    const string _SkipNext_Guide_Index = "SkipNext_Guide_Index"; //int
    const string _PointerAngle = "PointerAngle"; //int / empty or -1 시 데이터 없이 진행
    const string _Activate_Button_Only = "Activate_Button_Only"; // 0 또는 1

    /// <summary>
    /// File-ordered list of indices; the indexer maps each index to its node in that list.
    /// </summary>
    public static LinkedList<TutorialQueue> m_tutorialGuide = new LinkedList<TutorialQueue>();
    public static Dictionary<int, LinkedListNode<TutorialQueue>> m_tutorialIndexer = new Dictionary<int, LinkedListNode<TutorialQueue>>();

	/// <summary>
	/// Builds a new array on each call, listing every column Load reads.
	/// </summary>
	public static string[] ColumnNames
	{
		get { return new string[]{
            _Guide_Index, _Guide_Req_Lv, _Guide_Cleared_Stage, _Guide_For, _Guide_Step, 
            _Guide_Step_Terminate,_Guide_Step_Type,
            _Narration_NPC, _Title_Txt, _Dialog_Txt, _Mask_Enable, _Mask_Min, _Mask_Max, _Anchor,_MaskShape,_MaskBorder,_BubbleDirection,
            _Check_Remain_Time,_Use_Only_Remain_Time,_Pause,_LockHalt,
            _Jump_MapID, 
            _ActivateButtonIDs, _HideButtonIDs, _CanSkip, _SkipNext_Guide_Index, _PointerAngle, _Activate_Button_Only
        }; }
	}

	/// <summary>
	/// Rows with one Guide_Index must be adjacent: a change of index flushes the gathered queue,
	/// and a later group reusing an index already added makes Dictionary.Add throw. Load appends
	/// without clearing, so a reload needs Clear first.
	/// </summary>
	public static void Load(Stream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		int index = -1;
        Queue<TutorialGuideInfo> queue = new Queue<TutorialGuideInfo>();
        for (int i = 0; i < data.RowCount; ++i)
		{
			var row = data.GetRow(i);
		    int guideIndex = row.GetInt(_Guide_Index);
            // When the first row's index differs from the initial -1, the empty queue flushed here
            // is ignored by Add.
            if(index != guideIndex)
            {
                Add(index, queue);
                queue = new Queue<TutorialGuideInfo>();
                index = guideIndex;
            }

			// Optional columns fall back to defaults: mask, lock halt, skip and activate-only on,
			// pause and use-only-remain-time off, no jump map (-1) and no skip target
			// (NotStartedIndex).
			var info = new TutorialGuideInfo(
                guideIndex,
                requireLevel: row.GetInt(_Guide_Req_Lv),
                clearedStage: row.GetInt(_Guide_Cleared_Stage),
				guideFor: (TutorialGuideInfo.GuideForType)row.GetInt(_Guide_For),
                guideStep: row.GetInt(_Guide_Step),
				guideStepTerminate: (TutorialGuideInfo.GuideStepTerminateType)row.GetInt(_Guide_Step_Terminate),
				guideStepType: (TutorialGuideInfo.GuideType)row.GetInt(_Guide_Step_Type),
				npcSprite: row.GetString(_Narration_NPC),
				title: row.GetString(_Title_Txt), 
				dialogText: row.GetString(_Dialog_Txt),
				maskEnable: row.SafeGetInt(_Mask_Enable, 1) == 1,
				maskMin: ParseVector3(row.GetString(_Mask_Min)),
				maskMax: ParseVector3(row.GetString(_Mask_Max)),
				anchor: (TutorialGuideInfo.AnchorType)row.SafeGetInt(_Anchor, 0),
                maskShape: (TutorialGuideInfo.MaskShapeType)row.SafeGetInt(_MaskShape, 0),
				maskBorder: (TutorialGuideInfo.MaskBorderType)row.SafeGetInt(_MaskBorder, 0),
				bubbleDirection: (TutorialGuideInfo.BubbleDirectionType)row.SafeGetInt(_BubbleDirection, 0),
                remainTime: row.GetInt(_Check_Remain_Time),
                useOnlyRemainTime: row.SafeGetInt(_Use_Only_Remain_Time,0) == 1,
                pause: row.SafeGetInt(_Pause, 0) == 1,
                lockHalt: row.SafeGetInt(_LockHalt, 1) == 1,
                jumpMapID: new MapID(row.SafeGetInt(_Jump_MapID, -1)),
				activateButtonIdentifiers: ParseButtonIDs(row.GetString(_ActivateButtonIDs)),
				hideButtonIdentifiers: ParseButtonIDs(row.SafeGetString(_HideButtonIDs, string.Empty)),
				canSkip: row.SafeGetInt(_CanSkip, 1) == 1,
                skipNextGuideIndex: row.SafeGetInt(_SkipNext_Guide_Index, NotStartedIndex), 
                pointerAngle: row.SafeGetInt(_PointerAngle,0),
                activateButtonOnly: row.SafeGetInt(_Activate_Button_Only, 1) == 1
			);

			queue.Enqueue(info);
		}
        // Flushes the last group, which no change of index follows.
        Add(index, queue);
	}

    /// <summary>
    /// Empty queues are never stored, so every stored index has at least one step.
    /// </summary>
    static void Add(int index, Queue<TutorialGuideInfo> queue)
    {
        if (queue.Count == 0)
            return;

        LinkedListNode<TutorialQueue> node = m_tutorialGuide.AddLast(new TutorialQueue(index, queue));
        m_tutorialIndexer.Add(index, node);
    }

	/// <summary>
	/// Comma-separated integers, "3,7" giving [3, 7]; null or empty gives an empty array, and a
	/// token int.Parse rejects throws.
	/// </summary>
	static int[] ParseButtonIDs(string contents)
	{
		if (string.IsNullOrEmpty(contents))
			return new int[0];

		string[] split = contents.Split(',');
		List<int> ids = new List<int>();
		foreach (var i in split)
		{
			ids.Add(int.Parse(i));
		}
		return ids.ToArray();
	}

	/// <summary>
	/// Fills x, y, z in order, so "10,20" gives (10, 20, 0); null or empty gives zero, and more
	/// than three values throws from the Vector3 indexer.
	/// </summary>
	static Vector3 ParseVector3(string data)
	{
        if (string.IsNullOrEmpty(data))
            return Vector3.zero;

		Vector3 value = Vector3.zero;
		string[] contents = data.Split(',');
		for (int i = 0; i < contents.Length; ++i)
		{
			value[i] = float.Parse(contents[i]);
		}
		return value;
	}

    /// <summary>
    /// Null for an unknown index, otherwise a fresh copy of its steps.
    /// </summary>
    public static Queue<TutorialGuideInfo> GetTutorialGuideInfo(int index)
    {
        LinkedListNode<TutorialQueue> node;
        if (m_tutorialIndexer.TryGetValue(index, out node) == false)
            return null;

        return node.Value.Clone();
    }

    /// <summary>
    /// EndIndex when the index is unknown or is the last one in file order.
    /// </summary>
    public static int GetNextIndex(int index)
    {
        LinkedListNode<TutorialQueue> node;
        if(m_tutorialIndexer.TryGetValue(index, out node) == false)
            return EndIndex;

        node = node.Next;
        if (node == null)
            return EndIndex;

        return node.Value.Index;
    }

    /// <summary>
    /// EndIndex when nothing is loaded.
    /// </summary>
    public static int FirstIndex
    {
        get
        {
            if (m_tutorialGuide.Count == 0)
                return TutorialGuideTable.EndIndex;

            return m_tutorialGuide.First.Value.Index;
        }
    }
    public static int LastIndex
    {
        get
        {
            if (m_tutorialGuide.Count == 0)
                return TutorialGuideTable.EndIndex;

            return m_tutorialGuide.Last.Value.Index;
        }
    }
    /// <summary>
    /// Empties both collections together so the indexer never points into a cleared list.
    /// </summary>
    public static void Clear()
    {
        m_tutorialGuide.Clear();
        m_tutorialIndexer.Clear();
    }
}
