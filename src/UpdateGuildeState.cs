using Assets.Script.Engine;

/// <summary>
/// On arriving in the village, refreshes the player's guild information from the server (when the
/// player is in a guild) and waits for the answer, then passes to the event mission notice.
/// </summary>
public class UpdateGuildeState : InnerState
{
    private bool m_waiting;

    public void Start(VillageHUDScene owner)
    {
        GuildManager guildManager = Engine.Instance.GuildManager;
        if (guildManager == null || !guildManager.HasJoinedGuild())
        {
            return;
        }

        m_waiting = true;
        guildManager.SendGuildInfoRequestPacket(guildManager.myGuildInfo.GuildID, false, (succeeded, sent, received) => m_waiting = false);
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return m_waiting;
    }

    public InnerState GetNextState()
    {
        return new EventMission();
    }
}
