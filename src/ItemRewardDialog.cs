/*
 * Shows a guild territory's tax reward: the territory name, a guide text and one slot per reward
 * entry in a grid. `SetData` fills the dialog only while the guild manager reports a guild-battle
 * time index. In that case it enables the confirm button according to the tax-reward state.
 * Confirming sends a reward request to the server. On success the callback clears the tax-reward
 * state, shows a mailbox reward notice and fades the dialog out.
 */
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

public class ItemRewardDialog : DialogComponent
{
    [SerializeField]
    private UIGrid m_itemGrid;

    [SerializeField]
    private UIScrollView m_itemScrollView;

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_infoLabel;

    [SerializeField]
    private UILabel m_rewardLabel;

    [SerializeField]
    private UIButton m_confirmButton;

    [SerializeField]
    private UIButton m_exitButton;

    [SerializeField]
    private InventoryEquipSlot m_rewardInfoRenderer;

    private GuildTerritoryInfo m_territoryInfo;
    private ServerLibrary.Packets.Guild.GuildMemberInfo m_guildInfo;
    
    protected override void Dispose()
    {
        base.Dispose();
    }

    public void SetData()
    {
        // An index of -1 leaves the dialog unfilled, with no territory, labels or reward slots
        // set.
        if ( Engine.Instance.GuildManager.GetDateTimeIndex(CombatType.GuildBattle, GuildMethod.Battle) != -1 )
        {
            m_territoryInfo = GuildTerritoryTable.Get(Engine.Instance.GuildManager.GetMyTerritoryId());
        }
        else
        {
            return;
        }

        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TerritoryTaxReward, m_territoryInfo.m_name);
        m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TerritoryTaxRewardGuide);
        // Confirm is enabled only while the tax reward can still be claimed. Otherwise the button
        // label shows the finished text.
        if (Engine.Instance.GuildManager.GetTaxRewardState())
        {
            m_confirmButton.isEnabled = true;
            m_rewardLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TerritoryTaxRewardGetBtn);
        }
        else
        {
            m_confirmButton.isEnabled = false;
            m_rewardLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TerritoryTaxRewardGetFinished);
        }

        OnItemList(m_territoryInfo);
    }

    private void OnItemList(GuildTerritoryInfo info)
    {
        if (info == null)
        {
            return;
        }

        // `m_rewardType` and `m_rewardValue` are read by the same index. The count comes from
        // `m_rewardValue`, so `m_rewardType` needs at least as many entries.
        for (int i = 0; i < info.m_rewardValue.Count; i++ )
        {
            var instance = Instantiate(m_rewardInfoRenderer);

            instance.transform.parent = m_itemGrid.transform;
            instance.transform.localScale = Vector3.one;

            instance.SetData(info.m_rewardType[i], info.m_rewardValue[i]);
        }

        // The grid is repositioned once, after all slots have been parented to it.
        m_itemGrid.Reposition();

    }

    public void OnConfirm()
    {
        // Tells the player the reward went to the mailbox. The amount passed is 0.
        RewardInfo info = new RewardInfo(RewardType.RewardMailBox, 0);
        Engine.Instance.UIContainer.CreateRewardNotice(info);

        fadeOutEffect(0);
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect(0);
    }

    public void OnConfirmButtonClick()
    {
        Engine.Instance.GuildManager.SendGuildAgitTerritortReward(ConfirmTerritoryReward);
    }


    /// <summary>
    /// A failed request returns early and leaves the dialog open with its state unchanged.
    /// </summary>
    void ConfirmTerritoryReward(bool succeeded, ServerLibrary.Packets.GuildWarfare.TerritoryRewardRequestPacket sent, ServerLibrary.Packets.GuildWarfare.TerritoryRewardConfirmPacket received)
    {
        if (!succeeded) 
        {
            return; 
        }

        // The tax state is cleared before the notice is shown, so a later `SetData` would show the
        // finished label.
        Engine.Instance.GuildManager.SetTaxRewardState(false);

        OnConfirm();
    }
}
