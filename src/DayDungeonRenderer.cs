/*
 * Draws one level card in the day-choice list and reports the card's level on click. SetData
 * stores the info, the 1-based index, the click callback and the dungeon kind. A null info shows
 * the lock display at once. Otherwise SetLevelData picks one of three displays: locked when the
 * map has no previous map (-1), a clear requirement naming the previous map when it is not cleared
 * yet, or recommended offence and defence values coloured against the player's totals.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using System;

public class DayDungeonRenderer : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel recommendValueLabel;
    public UILabel dayDungeonLockLabel;
    public UITextureLoaderFromAssetBundle mapThumbnailTexture;
    public UITextureLoaderFromAssetBundle backgroundTexture;
    public UIButton rendererButton;
    private DayOfWeekInfo m_dayOfWeekInfo;
    /// <summary>
    /// 1-based row number, used as the level in the lock display's title.
    /// </summary>
    private int m_rendererIndex;
    private System.Action<int> onJoin;

    public UILabel[] valuetitleLabel;
    public UILabel[] valueLabel;

    [SerializeField]
    private UIButtonIdentifier m_ButtonIdentifier;

    /// <summary>
    /// Dungeon kind from DayChoiceDialog.SelectDungeo cast to int; 1 is the gold dungeon.
    /// </summary>
    private int m_selectDungeon;

    private void Awake()
    {
        backgroundTexture.SetTextureName("day_flag");
    }

    public void SetData(DayOfWeekInfo info, int index, bool requireMapClearChecker, System.Action<int> onClickRenderer, int SelectDungeon)
    {
        m_dayOfWeekInfo = info;
        onJoin = onClickRenderer;
        m_rendererIndex = index;
        m_selectDungeon = SelectDungeon;
        if (info == null)
        {
            // A null info always takes the lock display, and OnClickRenderer then ignores clicks.
            SetLockData(SelectDungeon);
            return;
        }

        SetLevelData(requireMapClearChecker);
    }

    public void SetIdentifier(int index)
    {
        m_ButtonIdentifier.SetIdentifier(index);
    }

    private void SetLevelData(bool requireMapClearChecker)
    {
        // The button starts enabled; the lock branches below set it again.
        rendererButton.isEnabled = true;
        mapThumbnailTexture.SetTextureName(m_dayOfWeekInfo.GradeIconURL);
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonLevel, m_dayOfWeekInfo.Level);
        MapTable.MapInfo info = MapTable.Get(new MapID(m_dayOfWeekInfo.MapId));

        // A previous map of -1 gives the lock display even when an info row exists.
        if (info.PreviousMap == -1)
        {
            SetLockData(m_selectDungeon);
            return;
        }

        // requireMapClearChecker is the unlock result from the caller; false shows the clear
        // requirement instead of the values.
        if (!requireMapClearChecker)
        {
            SetLevelLockData(info);
            return;
        }

        MapTable.MapInfo mapInfo = MapTable.Get(new MapID(m_dayOfWeekInfo.MapId));

        // Each colour prefix comes before its number, e.g. offence 900 against a recommended 1000
        // takes the second colour.
        string recommendOffence = CheakColorString(Engine.Instance.Player.Stat.TotalOffence.Int, mapInfo.RecommendInfo.RecommendOffence);
        string recommendDeffence = CheakColorString(Engine.Instance.Player.Stat.TotalDefence.Int, mapInfo.RecommendInfo.RecommendDeffence);
        valuetitleLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.RecommendOffence);
        valuetitleLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.RecommendDeffence);
        valueLabel[0].text = (recommendOffence + mapInfo.RecommendInfo.RecommendOffence).ToString();
        valueLabel[1].text = (recommendDeffence + mapInfo.RecommendInfo.RecommendDeffence).ToString();

    }

    private void SetLevelLockData(MapTable.MapInfo mapInfo)
    {
        // Passes true, so the button stays enabled while the requirement is shown.
        SetDisableRenderer(true);

        // The requirement text takes the place of the four value labels hidden below.
        recommendValueLabel.gameObject.SetActive(true);

        valuetitleLabel[0].gameObject.SetActive(false);
        valuetitleLabel[1].gameObject.SetActive(false);
        valueLabel[0].gameObject.SetActive(false);
        valueLabel[1].gameObject.SetActive(false);

        mapThumbnailTexture.SetTextureName(m_dayOfWeekInfo.GradeIconURL);
        recommendValueLabel.text = GetRequireClearMapString(mapInfo);
    }

    private string GetRequireClearMapString(MapTable.MapInfo mapInfo)
    {
        MapTable.MapInfo requireMapInfo = MapTable.Get(new MapID(mapInfo.PreviousMap));
        // Joined as dungeon name, a space, the map level string and the display name, then put
        // into the open-condition template.
        string mapName = UIUnitConverter.GetDungeonNameString(requireMapInfo.CombatType, requireMapInfo.MapType) + " "
                               + UIUnitConverter.GetMapLevelString(requireMapInfo.Key.MapLevel) + requireMapInfo.DisplayName;
        mapName = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MapOpenCondition), mapName);
        return mapName;
    }

    private void SetLockData(int SelectDungeo)
    {
        // The full lock display disables the button.
        SetDisableRenderer(false);

        // The thumbnail depends only on the dungeon kind: 1 is gold, any other value is the day
        // dungeon.
        if (SelectDungeo == 1)
            mapThumbnailTexture.SetTextureName("GoldgradeLevel04");
        else
            mapThumbnailTexture.SetTextureName("AbyssgradeLevel04");

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonLevel, m_rendererIndex);
        dayDungeonLockLabel.gameObject.SetActive(true);
        dayDungeonLockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectDayDungeonLock);

        valuetitleLabel[0].gameObject.SetActive(false);
        valuetitleLabel[1].gameObject.SetActive(false);
        valueLabel[0].gameObject.SetActive(false);
        valueLabel[1].gameObject.SetActive(false);
    }

    private void SetDisableRenderer(bool isEnabled)
    {
        rendererButton.isEnabled = isEnabled;
        // Both lock displays apply the same fixed tint to the thumbnail, whatever the argument.
        mapThumbnailTexture.GetTexture().color = new Color(0.0f, .823f, 1.0f);
    }

    public void OnClickRenderer()
    {
        // Lock cards built from a null info never call back.
        if (m_dayOfWeekInfo == null)
            return;

        if (onJoin != null)
        {
            // Sends the table level, not the row index, to DayChoiceDialog.
            onJoin.Invoke(m_dayOfWeekInfo.Level);
        }
    }

    public string CheakColorString(int value, int value1)
    {
        // Same rule as DayDungeonDialog.CheakColorString: an opening tag only, chosen by whether
        // value is below value1.
        string Color = "[2CCA3AFF]";
        if (value < value1)
            Color = "[FF0000]";

        return Color;
    }
}
