/*
 * Shows the detail panel and action button for one title. SetDate fills the name, mission name,
 * requirement, one-line option text, icon and progress from a title entry and its diary mission.
 * SetTitleState then shows a reward button for states up to 1 or an equip button for state 2, and
 * picks the equip sound. OnButtonClick sends the stored title index to the delegate, or -1 when
 * that title is already equipped. A null entry clears the texts instead.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Engine.Option;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// 명예의 전당 타이틀의 정보,달성,장착등을 제어하고 연출을 관리한다. [통합처리]
/// </summary>
public class TitleInfoAndEquipWindow : MonoBehaviour
{
    /// <summary>
    /// 타이틀
    /// </summary>
    public UILabel m_titleLabel;
    public UILabel m_subTitle;

    public UILabel m_titleInfoLabel;
    public UILabel m_titleRequireLabel;

    public UILabel m_confirmButtonLabel;
    public UILabel m_equipButtonLabel;

    /// <summary>
    /// 도전과제 보상 수량 및 타입
    /// </summary>
    public UILabel m_confirmButtonRewardsValueLabel;
    public UILabel m_confirmButtonRewardsTitleLabel;
    public UITextureLoaderFromAssetBundle m_confirmButtonRewardsIcon;

    /// <summary>
    /// 진행상황
    /// </summary>
    public UILabel m_progressLabel;

    public UITextureLoaderFromAssetBundle m_iconSprite;

    public UIProgressBar m_progressBar;
    public UIButton m_confirmButton;
    public UIButton m_equipButton;

    public GameObject m_confirmButtonEffect;
    public GameObject m_confirmButtonContainer;
    private FactorialUIPlaySound m_soundObject;

    private int m_selectedTitleTableId;

    public UILabel equipedMarkLabel;

    public System.Action<int> onClickButtonDelegate;
    
    private void Start() 
    {
        m_confirmButtonRewardsTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Receive);
        equipedMarkLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TitleEquiped);
    }

    public void SetDate(ServerLibrary.Packets.TitleInfo info, System.Action<int> onButtonClick)
    {
        if (info == null)
        {
            SetEmptyData();
            return;
        }

        OptionTableInfo optionInfo = OptionTable.GetInfo(new OptionTableID(OptionTableID.OptionCat.Item, info.OptionID));
        MissionDiaryInfo diaryInfo = MissionTable.GetDiaryInfo(new MissionTableID(info.DiaryTableID));

        // SetTitleState changes this sound object's audio id in state 2, so it has to be fetched
        // before that call.
        m_soundObject = m_equipButton.gameObject.GetComponent<FactorialUIPlaySound>();
        m_selectedTitleTableId = info.Index;

        m_titleLabel.text = info.Name;
        m_subTitle.text = diaryInfo.MissionName;
        m_titleRequireLabel.text = info.Desc;
        // Newlines in the option text become spaces so it stays on one line. An unknown option
        // gives an empty label.
        m_titleInfoLabel.text = optionInfo != null ? optionInfo.GetDescAppendValue().Replace("\n", " ") : string.Empty;

        /// - 명예의 스프라이트 처리
        if (m_iconSprite.assetName != info.IconURL)
        {
            // The texture is requested only when the asset name differs from the one already
            // loaded.
            m_iconSprite.SetTextureName(info.IconURL);
        }

        /// 100 / 1000 형식으로 결과를 표시
        m_progressLabel.text = info.nowCount + " / " + info.RepeatCount;

        // Example: 100 of 1000 gives 0.1. Because the division is in float, a RepeatCount of 0
        // gives infinity or NaN instead of an exception.
        m_progressBar.value = (float)info.nowCount / (float)info.RepeatCount;

        SetTitleState(info.TitleState, info.Index, diaryInfo.RewardType, diaryInfo.RewardValue);

        /// - 버튼 활성화
        onClickButtonDelegate = onButtonClick; 
    }

	/// <summary>
	/// State below 1 shows the reward with the button disabled. State 1 shows it enabled with the
	/// highlight effect. State 2 hides the reward container and shows the equip button. The effect
	/// and the equipped mark are reset first, so a reused window drops the previous title's look.
	/// </summary>
	private void SetTitleState(int state, int index, RewardType rewardType, int rewardValue)
	{
		if (state < 1)
		{
			m_confirmButton.isEnabled = false;
		}
		else
		{
			m_confirmButton.isEnabled = true;
		}

		m_confirmButtonEffect.SetActive(false);
		equipedMarkLabel.gameObject.SetActive(false);

		m_confirmButtonContainer.SetActive(state != 2);
		m_equipButton.gameObject.SetActive(state == 2);

		if (state < 1) // 보상을 받으러 갈수 없을때
		{
			m_confirmButtonLabel.gameObject.SetActive(false);
			m_confirmButtonRewardsValueLabel.gameObject.SetActive(true);
            m_confirmButtonRewardsIcon.SetTextureName((UIUnitConverter.MissionRewardTypeToIcon(rewardType, rewardValue)));
			m_confirmButtonRewardsValueLabel.text = "x" + Util.GetCurrencyFormat(rewardValue);
		}
		else if (state == 1) // 보상을 받으러 갈수 있을때
		{
			m_confirmButtonLabel.gameObject.SetActive(false);
			m_confirmButtonRewardsValueLabel.gameObject.SetActive(true);
            m_confirmButtonRewardsIcon.SetTextureName((UIUnitConverter.MissionRewardTypeToIcon(rewardType, rewardValue)));
			m_confirmButtonRewardsValueLabel.text = "x" + Util.GetCurrencyFormat(rewardValue);
			m_confirmButtonEffect.SetActive(true);

		}
		else if (state == 2) // 장착 해야 할때( 보상및 장착한 개체 표시 )
		{
			m_confirmButtonLabel.gameObject.SetActive(true);
			m_confirmButtonRewardsValueLabel.gameObject.SetActive(false);

			// For a title that is not worn, the button offers equip with the equip sound. For the
			// worn title, it shows the equipped mark and offers unequip with the click sound.
			if (Engine.Instance.PlayerInfo.EquippedTitle != index)
			{
				m_equipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EquipTitle);
				m_soundObject.m_audioID = "UI_Effect_title_equip";
			}
			else
			{
				equipedMarkLabel.gameObject.SetActive(true);
				m_equipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UnEquipTitle);
				m_soundObject.m_audioID = "UI_Click";
			}
		}
	}

    private void SetEmptyData()
    {
        m_titleLabel.text = string.Empty;
        m_titleRequireLabel.text = string.Empty;
        m_subTitle.text = string.Empty;
        m_titleInfoLabel.text = string.Empty;
        m_progressLabel.text = string.Empty;
        // Buttons, icon and delegate keep whatever the last full SetDate gave them.
        m_progressBar.value = 0f;
    }

    public void OnButtonClick()
    {
        if (onClickButtonDelegate != null)
        {
            // Example with title 7 equipped: selecting 7 sends -1, and selecting 9 sends 9.
            int id = (m_selectedTitleTableId == Engine.Instance.PlayerInfo.EquippedTitle) ? -1 : m_selectedTitleTableId; ;
            onClickButtonDelegate(id);
        }
    }
}
