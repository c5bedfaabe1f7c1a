using UnityEngine;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 점령전 영지 등급 안내 창. 점령 결과가 주어지면 영지마다 한 줄(이름, 등급, 점령한 길드,
/// 아이콘)을 보이고, 주어지지 않으면(null) 안내 글만 보인다.
/// 줄 프리팹: 라벨 0 영지 이름, 라벨 1 등급, 라벨 2 길드 이름, 텍스처 영지 아이콘.
/// </summary>
public class GuildWarfareGradeInfoPopUpDialog : DialogComponent
{
    public UILabel titleLabel;
    public GameObject noResultObject;
    public UIContainerProxy territoryRowPrefab;
    public UIGrid territoryGrid;
    public UIButton closeButton;

    protected override void Awake()
    {
        base.Awake();

        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    public void OpenGradeInfoDialog(TerritoryOccupationGuildInfo[] occupationGuildInfo)
    {
        bool hasResult = (occupationGuildInfo != null && occupationGuildInfo.Length > 0);
        if (noResultObject != null)
        {
            noResultObject.SetActive(hasResult == false);
        }

        if (hasResult == false)
        {
            return;
        }

        for (int i = 0; i < occupationGuildInfo.Length; i++)
        {
            GuildTerritoryInfo territoryInfo = GuildTerritoryTable.Get(occupationGuildInfo[i].TerritoryID);
            if (territoryInfo == null)
            {
                continue;
            }

            UIContainerProxy row = Instantiate(territoryRowPrefab);
            row.transform.parent = territoryGrid.transform;
            row.transform.localPosition = Vector3.zero;
            row.transform.localScale = Vector3.one;
            // 등급 순으로 늘어서게 이름을 등급과 영지 번호로 짓는다.
            row.name = territoryInfo.m_grade.ToString("D2") + territoryInfo.m_id.ToString("D4");

            row.SetText(0, territoryInfo.m_name);
            row.SetText(1, territoryInfo.m_grade.ToString());
            row.SetText(2, occupationGuildInfo[i].GuildName);
            row.SetTextureName(territoryInfo.m_iconURL);
        }

        territoryGrid.sorting = UIGrid.Sorting.Alphabetic;
        territoryGrid.Reposition();
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
