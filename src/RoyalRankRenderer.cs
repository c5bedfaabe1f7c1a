/*
 * Draws one row of the royal rank list. SetData first enables or dims the row by comparing the
 * entry's rank with the player's current rank, then fills the icon, title, requirement, effect and
 * both skill slots from the entry and the string tables. The entry is kept so that a later press
 * can build a skill tooltip from it. Skill clicks reach SkillButtonClick as 0 or 1, and only on
 * the row that matches the current rank.
 */
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine.Option;
using Assets.Script.Engine;

/// <summary>
/// 명예의 전당 랭크 Renderer
/// 명예의 랭크 하이라이트 정보및 배치등을 지정한다.
/// </summary>
public class RoyalRankRenderer : MonoBehaviour
{
    private const float ToolTipYPosFix = 70f;

    public UILabel m_titleLabel;
    public UILabel m_requireExpLabel;
    public UILabel m_rankEffectLabel;
    public UILabel m_skillTitleLabel;
    public UILabel m_skillSelectLabel0;
    public UILabel m_skillSelectLabel1;
	public UILabel m_emptyDataLabel;

	public UIButton m_thisButton;
    public UIButton m_skillButton0;
    public UIButton m_skillButton1;

	/// <summary>
	/// 명예의 전당 랭크 아이콘
	/// </summary>
    public UISprite m_royalRankIconSprite;

	/// <summary>
	/// 스킬 아이콘
	/// </summary>
	public UISprite m_skillIcon0;
	public UISprite m_skillIcon1;

	public UISprite m_toggleStateSprite;
    public UISprite m_titleBGSprite;
    public UISprite m_thisSprite;

    public UIToggle m_skillSelectToggle0;
    public UIToggle m_skillSelectToggle1;

    /// <summary>
    /// Icon tint for ranks above the current one. Ranks at or below it use m_enabledColor.
    /// </summary>
    private Color m_disabledColor = new Color(0f, 1f, 1f);
    private Color m_enabledColor = new Color(1f, 1f, 1f);

	private TooltipRenderer m_toolTipRenderer;

    public System.Action<int> SkillButtonClick;

    ServerLibrary.Packets.RoyalRankInfo m_selectedRankInfo;

    /// <summary>
    /// RendererState sets this to true only on the current rank's row. While it is false,
    /// OnButtonClick reports no skill clicks.
    /// </summary>
    private bool enableSkillClickEvent;

	public void SetData(ServerLibrary.Packets.RoyalRankInfo data, int nowRoyalRank, int rankRequireExp)
	{
        // A null entry returns at once and leaves the row as it was.
        if (data == null)
        {
            return;
        }

		RendererState(data, nowRoyalRank);

		// Only the current rank's row restores the saved skill choice into its toggles.
		if (data.Rank == nowRoyalRank)
		{
			SetToggleState();
		}

		/// 명예의 전당 아이콘 
		m_royalRankIconSprite.spriteName = data.IconURL;

        // OnButtonPress reads this entry's skill titles and descriptions for the tooltip text.
        m_selectedRankInfo = data;

		m_titleLabel.text = data.Name;

        OptionTableInfo info = OptionTable.GetInfo(new OptionTableID(OptionTableID.OptionCat.Item, data.OptionID));
        // A requirement below 5,000,000 shows a heading plus the points formatted with "##,###",
        // so 1234567 becomes "1,234,567" and 0 becomes an empty string. A larger value shows the
        // notice string instead.
        if (rankRequireExp < 5000000) // test 용 하드코딩 처리
        {
            m_requireExpLabel.text = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.UpgradeCondition) + "]\n" +
                UIStringDatas.GetStringData(UIStringDatas.StringData.RoyalRankPoint) + " " + rankRequireExp.ToString("##,###");
        }
        else
        {
            m_requireExpLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PrepareNotice);
        }

		m_skillTitleLabel.text = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.TacticsSkill) + "]";

        m_rankEffectLabel.text = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.Effect) + "]\n" + info.GetDescAppendValue();

        m_skillSelectLabel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Choice);
        m_skillSelectLabel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Choice);

        /// - 각각의 SKill 버튼에 해당하는 스프라이트 세팅
        m_skillIcon0.spriteName = data.Skill1URL;
        m_skillIcon1.spriteName = data.Skill2URL;

        // For rank 1 this blanks the texts written above and hides both skill buttons, so the call
        // must stay after them.
        if (data.Rank == 1) // 초기n Rank
        {
            SetNoHaveRoyalRank();
        }
	}

	/// <summary>
	/// Indexes other than 0 or 1 leave both toggles as they are.
	/// </summary>
	private void SetToggleState()
	{
		if (Engine.Instance.RoyalRankSkillIndex == 0)
		{
			m_skillSelectToggle0.value = true;
		}
		else if (Engine.Instance.RoyalRankSkillIndex == 1)
		{
			m_skillSelectToggle1.value = true;
		}
	}

    private void SetNoHaveRoyalRank()
    {
        m_requireExpLabel.text = string.Empty;
        m_skillTitleLabel.text = string.Empty;
        m_rankEffectLabel.text = string.Empty;
        m_skillSelectLabel0.text = string.Empty;
        m_skillSelectLabel1.text = string.Empty;

        m_skillButton0.gameObject.SetActive(false);
        m_skillButton1.gameObject.SetActive(false);

        m_emptyDataLabel.text = DialogTable.Get(1101).Desc;
    }

	/// <summary>
	/// Example with current rank 3. Rank 5 is disabled, drawn at alpha 0.5 and tinted. Rank 3 is
	/// enabled and is the only row with its skill toggles and click events on. Rank 2 is enabled
	/// but has its toggles off.
	/// </summary>
	private void RendererState(ServerLibrary.Packets.RoyalRankInfo data, int nowRoyalRank)
	{
		bool isEnabled = data.Rank <= nowRoyalRank;
		float alpha = (isEnabled ? 1f : 0.5f);

        bool isMine = data.Rank == nowRoyalRank;

		m_thisButton.isEnabled = isEnabled;
        m_thisSprite.alpha = alpha;
		m_titleLabel.alpha = alpha;
		m_titleBGSprite.alpha = alpha;

        m_requireExpLabel.alpha = alpha;
		m_rankEffectLabel.alpha = alpha;

		m_skillTitleLabel.alpha = alpha;

		
        m_royalRankIconSprite.color = isEnabled ? m_enabledColor : m_disabledColor;

        enableSkillClickEvent = isMine;
        m_skillButton0.GetComponent<UIToggle>().enabled = isMine;
        m_skillButton1.GetComponent<UIToggle>().enabled = isMine;

        // Ranks below the current one hide both toggles' active sprites, so no skill is drawn as
        // selected.
        if (data.Rank < nowRoyalRank)
        {
            m_skillButton0.GetComponent<UIToggle>().activeSprite.gameObject.SetActive(false);
            m_skillButton1.GetComponent<UIToggle>().activeSprite.gameObject.SetActive(false);
        }
    }

	public void OnButtonClick(GameObject target)
	{
        if (m_toolTipRenderer != null)
        {
            m_toolTipRenderer.OnButtonClick();
        }

        // A listener and the current-rank flag are both required. Targets other than the two skill
        // buttons are ignored.
        if (SkillButtonClick != null && enableSkillClickEvent)
        {
            if (target == m_skillButton0.gameObject)
            {
                SkillButtonClick(0);
            }
            else if (target == m_skillButton1.gameObject)
            {
                SkillButtonClick(1);
            }
        }
    }

	/// <summary>
	/// The release goes to the same tooltip call as a click. m_toolTipRenderer still points at the
	/// last tooltip created.
	/// </summary>
	public void OnButtonOut()
	{
		if (m_toolTipRenderer != null)
		{
			m_toolTipRenderer.OnButtonClick();
		}
	}

	/// <summary>
	/// Maps the button's world position to UI-root units. Example: x 0.5 on a 1920x1080 camera
	/// gives a ratio of 0.28125, and times 640 for a 1280-wide root that gives 180. y 0.2 with a
	/// 720-high root gives 72 + 70 = 142.
	/// </summary>
	public void OnButtonPress(GameObject target)
	{
		Vector3 vec = target.transform.position;

		float widthRatio = target.transform.position.x * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);
		int manualWidthHalf = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2;
		int manualHeightHalf = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualHeight / 2;

		if (target == m_skillButton0.gameObject)
		{
            m_toolTipRenderer = Engine.Instance.UIContainer.CreateTooltipRenderer(m_selectedRankInfo.Skill1Title + "\n" + m_selectedRankInfo.Skill1Desc, (int)(manualWidthHalf * widthRatio), (int)((manualHeightHalf * vec.y) + ToolTipYPosFix), true, false);
		}

		if (target == m_skillButton1.gameObject)
		{
            m_toolTipRenderer = Engine.Instance.UIContainer.CreateTooltipRenderer(m_selectedRankInfo.Skill2Title + "\n" + m_selectedRankInfo.Skill2Desc, (int)(manualWidthHalf * widthRatio), (int)((manualHeightHalf * vec.y) + ToolTipYPosFix), true, false);
		}
	}

	public void Dispose()
	{
		Destroy(gameObject);
	}
}
