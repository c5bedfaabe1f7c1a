/*
 * Keeps one pending survey for the player and allows at most one per day of year. Set checks an id
 * against SurveyTable and the locally stored poll check day. Show opens the survey dialog only
 * while the survey is valid and no tutorial has started. OnComplete sends the answers, with the
 * mode last passed to Show, to the game server. The confirmation shows a notice, refreshes the
 * mailbox, records today and invalidates the survey.
 */
using Assets.Script.Engine;
public class SurveyManager
{
    /// <summary>
    /// Passed to Set after completion; the day check then keeps the survey invalid.
    /// </summary>
    public const int INVALIDE_INDEX = -1;

    private int m_currentID;

    /// <summary>
    /// Cleared by Set when a survey cannot be shown, and by OnUpdateDateInformation.
    /// </summary>
    private bool m_isValidate = true;

    private CombatType m_currentCombatType = CombatType.Normal;

    public bool IsValidate
    {
        get { return this.m_isValidate; }
    }

    /// <summary>
    /// A missing or empty answer list, or a stored check day equal to today's day of year, marks
    /// the survey invalid and keeps the previous id.
    /// </summary>
    public void Set(int id)
    {
        SurveyTable.Answer[] answers = SurveyTable.Get(id);
        if (answers == null
            || answers.Length == 0
            || LocalDataContainer.LastPollCheckDay == Util.GetGameTimeSince().DayOfYear)
        {
            this.m_isValidate = false;
            return;
        }

        this.m_currentID = id;
        this.m_isValidate = true;
    }

    public void Show(CombatType combatType)
    {
        // The mode is stored even when no dialog opens; OnComplete sends it as the packet's Mode.
        this.m_currentCombatType = combatType;
        if (this.m_isValidate &&
            Assets.Script.Engine.Engine.Instance.TutorialGuideManager.TutorialStarted == false)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateSurveyDialog(this.m_currentID);
        }
    }

    /// <summary>
    /// This overload leaves the stored combat type unchanged.
    /// </summary>
    public void Show(SceneLogicType sceneType)
    {
        if (this.m_isValidate &&
            Assets.Script.Engine.Engine.Instance.TutorialGuideManager.TutorialStarted == false)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateSurveyDialog(this.m_currentID);
        }
    }

    public void OnComplete(ServerLibrary.Packets.SurveyAnswerInfo[] answersArray)
    {
        ServerLibrary.Packets.SurveyAnswerRequestPacket packet = new ServerLibrary.Packets.SurveyAnswerRequestPacket();
        packet.SurveyID = this.m_currentID;
        packet.Mode = this.m_currentCombatType;
        SurveyTable.Answer[] answers = SurveyTable.Get(this.m_currentID);
        // The count comes from the table for the current id; the answers come from the caller.
        packet.AnwserCount = answers.Length;
        packet.Answers = answersArray;
        this.Send<ServerLibrary.Packets.SurveyAnswerRequestPacket, ServerLibrary.Packets.SurveyAnswerConfirmPacket>(
            packet,
            delegate(ServerLibrary.Packets.SurveyAnswerConfirmPacket ack)
            {
                string surveyCompleteDialog_title = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
                string surveyCompleteDialog_submit = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
                string surveyCompleteDialog_msg = UIStringDatas.GetStringData(UIStringDatas.StringData.EndSurvey);
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(-1, surveyCompleteDialog_title, surveyCompleteDialog_submit, surveyCompleteDialog_msg, null);
                Assets.Script.Engine.Engine.Instance.MailBoxManager.Refresh(ack.MailBoxInfos);

                this.OnUpdateDateInformation();
                // Called after the day has been recorded, so the day check in Set leaves the
                // survey invalid.
                this.Set(INVALIDE_INDEX);
            });
    }

    public void OnUpdateDateInformation()
    {
        // Only DayOfYear is stored, so later checks compare that number alone.
        LocalDataContainer.LastPollCheckDay = Util.GetGameTimeSince().DayOfYear;
        this.m_isValidate = false;
    }

    /// <summary>
    /// SurveyManager is not a MonoBehaviour, so it runs the request coroutine on
    /// StaticMonoBehaviour.Instance.
    /// </summary>
    private void Send<TSend, TReceive>(TSend packet, System.Action<TReceive> receiveFunc, bool displayMode = true, System.Action<PacketBoomerangResult> failedFunc = null) where TSend : ServerLibrary.Packets.AbstractRequestPacket, ServerLibrary.IPacket where TReceive : ServerLibrary.IPacket
    {
        PacketBoomerangForGameServer<TSend, TReceive> boomerang = new PacketBoomerangForGameServer<TSend, TReceive>(packet);
        UnityEngine.MonoBehaviour mono = Assets.Script.Engine.StaticMonoBehaviour.Instance;
        mono.StartCoroutine(boomerang.Go(mono, receiveFunc, displayMode, failedFunc, false));
    }
}
