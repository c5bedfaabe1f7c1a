/*
 * Drives one cell of the skill tree. The cell holds an ordered list of grown IDs, and m_nextCursor
 * counts how many of them, from the front, are mastered. Callers add IDs with setData and then
 * call Init, which moves the cursor past mastered entries, draws the icon, count, lock and seal
 * state, and creates one line creator per prerequisite of the first entry. RefreshRelationship
 * updates the lock from the next entry's master query and asks the line creators to recheck their
 * prerequisites. A click or GotoNext reports the (mastered, next) ID pair to the callback given to
 * Init.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

public class SkillDialogRenderer : MonoBehaviour
{
    public UITextureLoaderFromAssetBundle m_itemTexture;
    public UILabel m_gradeLabel;
    public UISprite m_LockSprite;
    public UISprite m_visibleStateSetSprite;
    public UISprite m_skillTreeSprite;     
    public UISprite m_isLearnedSprite;    
    public UISprite LineSpritePrefeb;
    public UISprite ArrowSpritePrefeb;

    public UISprite m_selection;

    public GameObject m_sealSlot;
    public UITextureLoaderFromAssetBundle m_sealIcon;

    public string m_selectionActiveSkill;
    public string m_selectionPassiveSkill;
    public UIToggle m_toggle;
    public UIButtonIdentifier m_identifier; // 스킬 창 하위에 해당 버튼이 눌리는 UI에 추가함.
    /// <summary>
    /// Grown IDs in the order they are learned. The cursor below is an index into this list.
    /// </summary>
    private List<SkillGrownID> m_skillGrownIdQueue;
    /// <summary>
    /// Ranges from 0 to m_skillGrownIdQueue.Count. When it equals Count, every entry is mastered.
    /// </summary>
    private int m_nextCursor;

    /// <summary>
    /// Used to tint the icon while nothing in the list is mastered; m_enabledColor, plain white, is
    /// used once at least one entry is.
    /// </summary>
    public Color m_disabledColor = new Color(0.0f, 1.0f, 1.0f);

    private readonly List<SkillTreeLineCreater> m_lineCreators = new List<SkillTreeLineCreater>();
    private UIButton m_button;

    private static Color m_enabledColor = new Color(1.0f, 1.0f, 1.0f);
    private Action<SkillGrownID, SkillGrownID> clickEvent = null;

    private void Awake()
    {
        this.m_button = this.gameObject.GetComponent<UIButton>();
        this.m_skillGrownIdQueue = new List<SkillGrownID>();
        // m_button is read first because setUnvisibleMode returns before clearing anything when
        // the cell has no UIButton.
        this.setUnvisibleMode();
    }

    /// <summary>
    /// Appends without resetting, so repeated calls build up the list. Cells without a UIButton,
    /// and Invalid IDs, are ignored, though the toggle is still switched off.
    /// </summary>
    public void setData(SkillGrownID skillGrownID)
    {
        this.m_toggle.value = false;
        if (this.m_button == null)
        {
            return;
        }

        if (skillGrownID == SkillGrownID.Invalid)
        {
            return;
        }

        this.m_skillTreeSprite.alpha = 1.0f;
        this.m_skillGrownIdQueue.Add(skillGrownID);
    }

    /// <summary>
    /// Besides the check, an empty cell also switches its toggle off. Every public entry point
    /// calls this first.
    /// </summary>
    public bool IsEmpty()
    {
        bool isEmpty = (this.m_skillGrownIdQueue.Count == 0);
        if (isEmpty)
        {
            this.m_toggle.value = false;
        }
        return isEmpty;
    }

    public void GotoNext()
    {
        if (this.IsEmpty())
        {
            return;
        }

        if (this.IsMasterAll())
        {
            return;
        }

        // The cursor moves before the redraw and before the callback, so both see the newly
        // mastered entry as MasteredGrownID.
        this.m_nextCursor++;
        this.RefreshContents();
        this.OnButtonClick();
    }

    private bool IsMasterAll()
    {
        return (this.m_nextCursor == this.m_skillGrownIdQueue.Count);
    }

    public void Init(Vector2 cellSize, Action<SkillGrownID, SkillGrownID> returnFunction, Func<CellPoint, CellPoint, SkillTreeLineObstacleCheck, bool> checkObstacle)
    {
        if (this.IsEmpty())
        {
            return;
        }

        this.clickEvent = returnFunction;

        this.m_nextCursor = 0;
        // The cursor stops at the first entry that is not mastered. For example, with three
        // entries where the first two are mastered, it ends at 2: the label shows "2 / 3",
        // MasteredGrownID is entry 1 and NextGrownID is entry 2. If all are mastered, it ends at
        // 3.
        while (this.m_nextCursor < this.m_skillGrownIdQueue.Count)
        {
            SkillGrownID currentID = this.m_skillGrownIdQueue[this.m_nextCursor];
            IGrown grown = Engine.Instance.Player.SkillGrownManager.GetGrown(currentID);
            if (!grown.Mastered)
            {
                break;
            }
            ++this.m_nextCursor;
        }

        this.RefreshContents();

        InitLineCreators(cellSize, checkObstacle);
    }

    /// <summary>
    /// Lines are only made for prerequisites of entry 0; the requirement lists of later entries are
    /// not read. Invalid requirement IDs are skipped.
    /// </summary>
    private void InitLineCreators(Vector2 cellSize, Func<CellPoint, CellPoint, SkillTreeLineObstacleCheck, bool> checkObstacle)
    {
        SkillGrownID currentID = this.m_skillGrownIdQueue[0];
        IGrown grown = Engine.Instance.Player.SkillGrownManager.GetGrown(currentID);

        if (grown.Info.RequireGrownIDs.Length == 0)
        {
            return;
        }

        for (int i = 0; i < grown.Info.RequireGrownIDs.Length; ++i)
        {
            SkillGrownID requireGrownID = grown.Info.RequireGrownIDs[i];
            if (requireGrownID == SkillGrownID.Invalid)
            {
                continue;
            }

            IGrown requireGrown = Engine.Instance.Player.SkillGrownManager.GetGrown(requireGrownID);
            // Half the icon texture's width is passed as the offset to each line creator.
            float offset = this.m_itemTexture.GetTexture().width * 0.5f;
            SkillTreeLineCreater creater = new SkillTreeLineCreater(this, requireGrown, offset, cellSize,
                grown.Info.X, grown.Info.Y, requireGrown.Info.X, requireGrown.Info.Y, checkObstacle);
            this.m_lineCreators.Add(creater);
        }
    }

    private void RefreshContents()
    {
        if (this.IsEmpty())
        {
            return;
        }

        // DisplayGrownID shows the last mastered entry once all are mastered, and otherwise the
        // next one to learn.
        IGrown grown = Engine.Instance.Player.SkillGrownManager.GetGrown(this.DisplayGrownID);

        bool isLocked = Engine.Instance.SkillGrownLockManager.CheckLocked(grown.Info.LockID, Engine.Instance.Player.Stat.Level.RawValue);

        this.m_isLearnedSprite.alpha = grown.Mastered ? 1 : 0;
        this.m_LockSprite.alpha = isLocked ? 1 : 0;
        this.m_itemTexture.SetTextureName(grown.Info.IconURL);
        this.m_itemTexture.GetTexture().color = (this.m_nextCursor > 0) ? m_enabledColor : m_disabledColor;

        // A lock replaces the "mastered / total" count with the required level, using an NGUI
        // color tag.
        this.m_gradeLabel.text = this.m_nextCursor + " / " + this.m_skillGrownIdQueue.Count;

        if( isLocked )
        {
            this.m_gradeLabel.text = "[FF3447]Lv." + SkillGrownLockTable.Get(grown.Info.LockID).RequireLevel;
        }
        
        this.m_selection.spriteName = grown.Info.PassiveType ? this.m_selectionPassiveSkill : this.m_selectionActiveSkill;

        // skill seal
        if (grown.Info.affectedBySeal != -1)
        {
            m_sealSlot.SetActive(true);

            StackItemInfo stackItemInfo;
            BuffData sealAttribute;
            if (Engine.Instance.InventoryManager.TryGetSealInfo(out stackItemInfo, out sealAttribute))
            {
                bool sealAttached = UIUnitConverter.CheckSealEffectEnable(grown.Info.affectedBySeal, sealAttribute.Attribute);
                m_sealIcon.gameObject.SetActive(sealAttached);
                if (sealAttached)
                {
                    m_sealIcon.SetTextureName(stackItemInfo.IconID);
                }
            }
            else
            {
                m_sealIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            m_sealSlot.SetActive(false);
        }
    }

    public void RefreshRelationship()
    {
        if (this.IsEmpty())
        {
            return;
        }

        if (IsMasterAll())
        {
            // When everything is mastered the lock is always hidden. Otherwise the lock comes from
            // the master query of the next entry, using the player's level and current SP.
            this.m_visibleStateSetSprite.alpha = 1.0f;
            this.m_LockSprite.alpha = 0.0f; // NOTE: master all need lock sprite invisible
        }
        else
        {
            IGrown grown = Engine.Instance.Player.SkillGrownManager.GetGrown(this.NextGrownID);
            GrownQueryFlag masterFlag = grown.MasterQuery(Engine.Instance.Player.Stat.Level,
                Engine.Instance.InventoryManager.CurrentSP);

            this.m_visibleStateSetSprite.alpha = 1.0f;
            bool isLocked = GrownQueryCheck.Locked(masterFlag);
            this.m_LockSprite.alpha = isLocked ? 1 : 0;
        }

        CheckRequireGrownIsMasterd();
    }

    private void CheckRequireGrownIsMasterd()
    {
        for (int i = 0; i < m_lineCreators.Count; ++i)
        {
            m_lineCreators[i].CheckRequireGrownIsMasterd();
        }
    }


    /// <summary>
    /// The sprites are always hidden, but the list, line creators and cursor are reset only on
    /// cells that have a UIButton.
    /// </summary>
    public void setUnvisibleMode()
    {
        this.m_visibleStateSetSprite.alpha = 0.0f;
        this.m_skillTreeSprite.alpha = 0.0f;
        if (this.m_button == null)
        {
            return;
        }

        this.m_skillGrownIdQueue.Clear();
        this.ClearLineCreators();
        this.m_nextCursor = 0;
    }

    private void ClearLineCreators()
    {
        for (int i = 0; i < this.m_lineCreators.Count; ++i)
        {
            this.m_lineCreators[i].Clear();
        }
        this.m_lineCreators.Clear();
    }

    /// <summary>
    /// Returns Invalid while the cursor is 0, that is, before anything is mastered.
    /// </summary>
    public SkillGrownID MasteredGrownID
    {
        get
        {
            if (this.m_nextCursor == 0)
            {
                return SkillGrownID.Invalid;
            }
            return this.m_skillGrownIdQueue[this.m_nextCursor - 1];   
        }
    }

    /// <summary>
    /// Returns Invalid once the cursor reaches the end of the list.
    /// </summary>
    public SkillGrownID NextGrownID
    {
        get
        {
            if (IsMasterAll())
            {
                return SkillGrownID.Invalid;
            }
            return this.m_skillGrownIdQueue[this.m_nextCursor];
        }
    }

    public SkillGrownID DisplayGrownID
    {
        get
        {
            return IsMasterAll() ? this.MasteredGrownID : this.NextGrownID;
        }
    }

    /// <summary>
    /// Without a callback from Init this does nothing. Otherwise it passes the pair
    /// (MasteredGrownID, NextGrownID), either of which may be Invalid at the ends of the list.
    /// </summary>
    public void OnButtonClick()
    {
        if (this.clickEvent == null)
        {
            return;
        }
        this.clickEvent(this.MasteredGrownID, this.NextGrownID);
    }

    public void Dispose()
    {
        GameObject.Destroy(this.gameObject);
    }
}
