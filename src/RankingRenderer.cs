/*
 * Fills one row of a ranking list from a CharacterData record and sends the row's clicks back to
 * its owner. SetData must run first. It writes the rank, flag, name, level, class and guild
 * fields, picks one of four label layouts by DisplayType, and stores the user ID, class ID, record
 * and visit callback. OnButtonClick later hands the stored user and class ID to that callback,
 * while OnClickRenerer hands the stored record and this row to OnShowCharacter. Most widgets are
 * null-checked before use, so a prefab may leave labels it does not show unassigned.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class RankingRenderer : MonoBehaviour
{
    public enum DisplayType
    {
        Default,
        ClearTime,
        Ranking,
        UnitedRanking,

    }

    public UISprite m_classIcon;
    public UILabel m_rankingLabel;
    public UILabel m_nameLabel;
    public UILabel m_towerGrade;
    public UILabel m_pointLabel;
    public UISprite m_flagSprite;
    public UISprite m_jobSprite;
    public GameObject m_isMySelf;
    public UIButton m_showButton;
    public UILabel m_visitButtonLabel;
    public UILabel m_towerLevel;
    public UILabel m_towerTime;
    public UILabel m_guildNameLabel;
    public LevelBackground m_levelBackground;

    /// <summary>
    /// Set by the owner before SetData to take effect. Only the UnitedRanking layout reads it, to
    /// choose the defence-mode wording over the level-and-floor wording.
    /// </summary>
    [HideInInspector] public RankType rankType;

    /// <summary>
    /// Assigned directly by the owner, unlike the visit callback. OnClickRenerer invokes it with
    /// the record stored by the last SetData and this row.
    /// </summary>
    public System.Action<CharacterData, RankingRenderer> OnShowCharacter;

    /// <summary>
    /// Replaced at the end of each SetData and null until then, so a visit click before any SetData
    /// does nothing.
    /// </summary>
    System.Action<UserID, ClassID> OnVisitClick;

    private UserID m_selectedUser;
    private ClassID m_selectedUserClassID;
    private CharacterData m_characterData;

    public GameObject m_reagueContanier;
    public UILabel m_reagueTowerGrade;
    public UILabel m_reaguePointLabel;
    public UITextureLoaderFromAssetBundle m_reagueGradeTextureLoader;
    public GameObject SelectedEffectObject;
    /// <summary>
    /// 랭킹 정보 출력 처리
    /// </summary>
    /// <param name="data">출력할 정보</param>
    /// <param name="showInfo">출력 이벤트</param>
    /// <param name="displayType">랭킹 출력 타입</param>
    /// <param name="isShowGradeLabel">층수 출력 여부</param>
    /// <param name="isLeague">리그 랭킹 여부</param>
    public void SetData(CharacterData data, System.Action<UserID, ClassID> showInfo, DisplayType displayType = DisplayType.Default, bool isShowGradeLabel = true, bool isLeague = false, int realRanking = 0)
    {
        // Zero and -1 both mean no rank and show as "-"; any other value prints as is, e.g. 12
        // gives "12".
        string rangking = data.Rangking == 0 || data.Rangking == -1 ? "-" : data.Rangking.ToString();

        string spriteName;

        // Only ranks 1 to 3 get a flag: 1 uses flag_01, while 2 and 3 use flag_00. Every other
        // value, including 0, -1 and 4, gets an empty sprite name.
        if (data.Rangking == 1)
        {
            spriteName = "flag_01";
        }
        else if (data.Rangking > 0 && data.Rangking < 4)
        {
            spriteName = "flag_00";
        }
        else
        {
            spriteName = string.Empty;
        }

        if (m_flagSprite != null)
        {
            m_flagSprite.spriteName = spriteName;
        }

        if (m_showButton != null)
        {
            // The visit button is hidden on the local player's own row and shown on every other
            // row.
            m_showButton.gameObject.SetActive(!data.m_isMyself);
        }


        // Kept for OnClickRenerer, which passes this same record back to OnShowCharacter.
        m_characterData = data;

        m_selectedUserClassID = data.ClassID;

        if (m_rankingLabel != null)
        {
            m_rankingLabel.text = rangking;
        }

        if (m_towerGrade != null)
        {
            // Cleared up front, so layouts that never write the grade label, such as Ranking and
            // UnitedRanking, leave no earlier text in it.
            m_towerGrade.text = string.Empty;
        }

        if (m_nameLabel != null)
        {
            m_nameLabel.text = data.m_creatureName;
        }

        if (m_levelBackground != null)
        {
            m_levelBackground.SetData (data.m_level);
        }

        // Saved together with the class ID for OnButtonClick.
        m_selectedUser = data.UserId;

        if (m_classIcon != null)
        {
            m_classIcon.spriteName = UIUnitConverter.ClassIDToClassIcon(data.ClassID);
        }

        if (m_isMySelf != null)
        {
            m_isMySelf.SetActive(data.m_isMyself);
        }
        if (m_guildNameLabel != null)
        {
            m_guildNameLabel.text = string.IsNullOrEmpty(data.GuildName) ? "-" : data.GuildName;
        }

        // Ranking shows points. In league mode they go to the league labels along with a short
        // league rank and an icon, both derived from data.League and realRanking, which defaults
        // to 0.
        if (displayType == DisplayType.Ranking)
        {
            if (isLeague)
            {
                m_reagueContanier.SetActive(true);

                if (m_reaguePointLabel != null)
                {
                    m_reaguePointLabel.text = data.CharacterPoint + UIStringDatas.GetStringData(UIStringDatas.StringData.Point);

                }

                if (m_reagueTowerGrade != null)
                {
                    m_reagueTowerGrade.text = UIDefines.GetPVPLeagueRankShort(data.League, realRanking);
                }

                m_reagueGradeTextureLoader.gameObject.SetActive(true);

                m_reagueGradeTextureLoader.SetTextureName(UIDefines.GetPVPLeagueIcon(data.League, realRanking));
            }
            else
            {
                if (m_pointLabel != null)
                {
                    m_pointLabel.text = data.CharacterPoint + UIStringDatas.GetStringData(UIStringDatas.StringData.Point);
                }
            }
        }
        else if (displayType == DisplayType.ClearTime)
        {
            if (m_towerGrade != null)
            {
                m_towerGrade.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerLevelAndFloor), 
                    data.InfinityTowerLevel, data.Stage);
            }
            if (m_pointLabel != null)
            {
                m_pointLabel.text = data.Time + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);
            }
        }
        else if (displayType == DisplayType.UnitedRanking)
        {
            // A positive tower level selects the tower layout and blanks the point label. A level
            // of 0 or below shows points instead and blanks both tower labels.
            if (data.InfinityTowerLevel > 0)
            {
                if (m_pointLabel != null)
                {
                    m_pointLabel.text = string.Empty;
                }

                // Defence mode joins level and CharacterPoint with the level and percent texts,
                // e.g. level 5 and point 80 read as 5, level text, 80, percent text, and Time gets
                // the seconds suffix. Other rank types use the level-and-floor format and show
                // Time raw.
                if (rankType == RankType.DEFENCE_MODE)
                {
                    if (m_towerLevel != null)
                    {
                        m_towerLevel.text = data.InfinityTowerLevel + UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssRewardInfoLevel) +
                            data.CharacterPoint + UIStringDatas.GetStringData(UIStringDatas.StringData.PercentText);
                    }

                    if (m_towerTime != null)
                    {
                        m_towerTime.text = data.Time + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);
                    }
                }
                else
                {
                    if (m_towerLevel != null)
                    {
                        m_towerLevel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerLevelAndFloor),
                            data.InfinityTowerLevel, data.Stage);
                    }

                    if (m_towerTime != null)
                    {
                        m_towerTime.text = data.Time;
                    }
                }
            }
            else
            {
                if (m_pointLabel != null)
                {
                    m_pointLabel.text = data.CharacterPoint + UIStringDatas.GetStringData(UIStringDatas.StringData.Point);
                }

                if (m_towerLevel != null)
                {
                    m_towerLevel.text = string.Empty;
                }

                if (m_towerTime != null)
                {
                    m_towerTime.text = string.Empty;
                }
            }
        }
        else
        {
            // Default layout, also taken by any unlisted DisplayType value: the time with the
            // seconds suffix goes in the point label, and the abyss dungeon level and HP joined
            // with the level and percent texts go in the grade label.
            if (m_pointLabel != null)
            {
                m_pointLabel.text = data.Time + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);
            }

            if (m_towerGrade != null)
            {
                m_towerGrade.text = data.AbyssDungeonLevel + UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssRewardInfoLevel)
                    + data.AbyssDungeonHp + UIStringDatas.GetStringData(UIStringDatas.StringData.PercentText);
            }
        }

        if (m_towerGrade != null)
        {
            // Runs after every layout, so a false isShowGradeLabel hides the grade label even when
            // ClearTime or the default layout has just filled it.
            m_towerGrade.gameObject.SetActive(isShowGradeLabel);
        }
        // Stored last; OnButtonClick reads it together with the saved user and class ID.
        OnVisitClick = showInfo;
    }

    public void OnButtonClick()
    {
        if (OnVisitClick != null)
        {
            OnVisitClick(m_selectedUser, m_selectedUserClassID);
        }
    }

    public void OnClickRenerer()
    {
        if (OnShowCharacter != null)
        {
            OnShowCharacter(m_characterData, this);
        }
    }

    /// <summary>
    /// Destroys the row's whole GameObject, not just this component.
    /// </summary>
    public void Dispose()
    {
        Destroy(gameObject);
    }
}
