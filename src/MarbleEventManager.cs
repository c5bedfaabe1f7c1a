/*
 * Keeps the client-side state of a board event: position, points, reward count, event ID and
 * scheduled dates. It updates that state from server replies. Each request is sent through Send,
 * which runs a packet round trip as a coroutine on a shared MonoBehaviour. The success handler
 * then copies the reply fields and, for dice and rewards, refreshes the mailbox. Opening the event
 * also creates its dialog with the ID the server returns.
 */
using System;
using UnityEngine;

using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class MarbleEventManager
{
	/// <summary>
	/// Set either by SetIndex or by a successful open-event reply, which overwrites it. Whichever
	/// runs last wins.
	/// </summary>
	private int m_currentID;
	
	/// <summary>
	/// 現在の位置
	/// </summary>
	private int m_position;

	/// <summary>
	/// 現在のポイント数
	/// </summary>
	private int m_point;

	/// <summary>
	/// 報酬獲得数
	/// </summary>
	private int m_rewardCount;

    /// <summary>
    /// 開始予定日
    /// </summary>
    private DateTime m_startDate;

    /// <summary>
    /// 終了予定日
    /// </summary>
    private DateTime m_endDate;

    #region Properties
	/// <summary>
	/// 現在のポイント数
	/// </summary>
	public int Point
	{
		get { return m_point; }
	}

	/// <summary>
	/// 現在の位置
	/// </summary>
	public int Position
	{
		get { return m_position; }
	}

	/// <summary>
	/// 報酬獲得数
	/// </summary>
	public int RewardCount
	{
		get { return m_rewardCount; }
	}

    /// <summary>
    /// 開始予定日
    /// </summary>
    public DateTime StartDate
    {
        get { return m_startDate; }
    }

    /// <summary>
    /// 終了予定日
    /// </summary>
    public DateTime EndDate
    {
        get { return m_endDate; }
    }
    #endregion

    public void SetIndex(int id)
	{
		m_currentID = id;
	}

    /// <summary>
    /// 開始予定日を設定する
    /// </summary>
    public void SetStartDate(DateTime date)
    {
        m_startDate = date;
    }

    /// <summary>
    /// 終了予定日を設定する
    /// </summary>
    public void SetEndDate(DateTime date)
    {
        m_endDate = date;
    }

    /// <summary>
	/// イベント開始
	/// </summary>
	public void RequestOpenEvent()
	{
		MarbleInfoRequestPacket packet = new MarbleInfoRequestPacket();

		// Uses Send's default display mode and passes no failure handler, so a failed round trip
		// leaves the state unchanged and opens no dialog.
		Send<MarbleInfoRequestPacket, MarbleInfoConfirmPacket>(
			packet,
			OnSuccessOpenEvent);
	}

	/// <summary>
	/// サイコロを振る
	/// </summary>
	/// <param name="callBack">成功か失敗か</param>
	public void RequestThrowDice(Action<bool> callBack)
	{
		MarbleThrowRequestPacket packet = new MarbleThrowRequestPacket();
		
		// The callback gets true only for a Success result. A non-Success reply and a failed round
		// trip both report false and leave position and points unchanged.
		Send<MarbleThrowRequestPacket, MarbleThrowConfirmPacket>(
		packet,
		//--- ハンドラー
		(MarbleThrowConfirmPacket ack) =>
		{
			if(ack.Result == PacketResult.Success)
			{
				m_position = ack.Position;
				m_point = ack.MarblePoint;
				
				// The mailbox is refreshed from the reply before the caller is told, so the caller
				// already sees the refreshed mailbox.
				Engine.Instance.MailBoxManager.Refresh(ack.MailBoxInfos);
				callBack(true);
			}
			else
			{
				callBack(false);
			}
		},
		true,
		//--- 失敗時ハンドラ
		(PacketBoomerangResult result) =>
		{
				callBack(false);
		});
	}

	/// <summary>
	/// 報酬を受け取る
	/// </summary>
	public void RequestReward(Action callBack)
	{
		MarbleRewardRequestPacket packet = new MarbleRewardRequestPacket();

		// No failure handler is passed, and the callback runs only when the result is Success. A
		// caller waiting on it gets no call when the request fails.
		Send<MarbleRewardRequestPacket, MarbleRewardConfirmPacket>(
		packet,
		(MarbleRewardConfirmPacket ack) =>
		{
			if (ack.Result == PacketResult.Success)
			{
				m_rewardCount = ack.RewardCount;
				Engine.Instance.MailBoxManager.Refresh(ack.MailBoxInfos);
				callBack();
			}
		});
	}
	
	/// <summary>
	/// ゲーム開始通知が着たとき
	/// </summary>
	/// <param name="packet"></param>
	void OnSuccessOpenEvent(MarbleInfoConfirmPacket packet)
	{
		if (packet.Result == PacketResult.Success)
		{
			m_position = packet.CurrentPosition;
			m_point = packet.MarblePoint;
			m_rewardCount = packet.RewardCount;
			m_currentID = packet.MarbleID;

			// The dialog is created only after all four fields have been updated from a successful
			// reply, and it uses the event ID from that reply.
			Engine.Instance.UIContainer.CreateMarbleEventDialog(m_currentID);
		}
	}

	/// <summary>
	/// パケットを送信
	/// </summary>
	/// <typeparam name="TSend">送るパケット型</typeparam>
	/// <typeparam name="TReceive">受け取るパケット型</typeparam>
	/// <param name="packet">送るパケット</param>
	/// <param name="receiveFunc">成功時のハンドラ(受け取るパケット)</param>
	/// <param name="failedFunc">失敗時のハンドラ（失敗結果）</param>
	void Send<TSend, TReceive>(
		TSend packet,
		Action<TReceive> receiveFunc,
		bool displayMode = true,
		Action<PacketBoomerangResult> failedFunc = null)
		where TSend : AbstractRequestPacket, IPacket
		where TReceive : IPacket
	{
		// Each call builds a new round-trip object and starts its coroutine on
		// StaticMonoBehaviour.Instance. The handlers run later, from that coroutine, not before
		// Send returns.
		var e = new PacketBoomerangForGameServer<TSend, TReceive>(packet);
		var mono = StaticMonoBehaviour.Instance;
		mono.StartCoroutine(e.Go(mono, receiveFunc, displayMode, failedFunc));
	}


	/// <summary>
	/// サーバー側の制御を入れていない分の
	/// ランダムダイスのクライアント代替処理
	/// </summary>
	public void TestThrowDice(Action callBack)
	{
		System.Random random = new System.Random();
		// Next(6) returns 0 to 5, so the die value is 1 to 6.
		int dice = random.Next(6) + 1;
		
		// Example: at position 3, a roll of 5 gives 8. No wrap or upper limit is applied here, and
		// points are left as they are.
		m_position += dice;
		
		callBack();
	}
}
