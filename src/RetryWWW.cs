/*
 * Wraps a WWW download in a state machine that retries on errors and stalls and asks the user
 * through WWWQuery after repeated failures. It can also hold off on a carrier network until data
 * use is allowed or a local area network returns. The owner calls Update each frame and reads
 * isDone, error, text and assetBundle. Each instance joins the static retryPool on creation and
 * leaves it in Dispose, so one confirmed retry restarts every instance waiting on a query. Derived
 * classes replace CreateWWW and SaveToFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RetryWWW : IDisposable
{
	//リトライ上限回数
	//ネットワークが途切れた際の復帰
	//上限に達するとユーザー確認後リトライ実行がスタートある
	private const int TryCountLimitWithoutQuery = 4;
	//リトライのインターバル時間
	private const float WaitTimeLimit = 5.0f;
	//キャリアデータ通信中で、ダウンロード実行中の場合に
	//この時間以上変わらなければエラー扱いになる
	private const float SameProgressWaitTimeLimit = 10.0f;

	protected enum State {
		WWWCreated,
		WaitRetry,
		WaitQueryRetry,
		WaitAllowCarrierData,
		Done,
	};
	
	public RetryWWW( string url, WWWQuery wwwQeury = null )
	: this( wwwQeury )
	{
		m_url			= url;
		StartWWWCreated();
	}

	/// <summary>
	/// Does not start a download, so a derived class must call StartWWWCreated itself.
	/// </summary>
	protected RetryWWW( WWWQuery wwwQeury = null )
	{
		m_tryCountWithoutQuery = 0;
		m_wwwQuery = wwwQeury;
		retryPool.Add(this);
	}

	/// <summary>
	/// Reports 0 while waiting and 1 when done, so the value drops back to 0 when a retry starts.
	/// </summary>
	public float progress{
		get{
			if( m_state == State.WaitRetry ) {
				return 0.0f;
			}
			if( m_state == State.WaitQueryRetry || m_state == State.WaitAllowCarrierData ) {
				return 0.0f;
			}
			if( m_state == State.Done ) {
				return 1.0f;
			}
			return m_www.progress;
		}
	}

	public void Update()
	{
		switch( m_state ) {
		case State.WWWCreated:
			UpdateWWWCreated();
			break;
		case State.WaitRetry:
			UpdateWaitRetry();
			break;
		// Update does nothing here, and only the query callback through ConfirmRetry leaves this
		// state.
		case State.WaitQueryRetry:
			break;
		case State.WaitAllowCarrierData:
			UpdateWaitAllowCarrierData();
			break;
		case State.Done:
			break;
		}
	}

	protected void StartWWWCreated()
	{
		// On a carrier network without permission no WWW is created and the try count does not
		// grow.
		if( StartWaitAllowCarrierData() ) {
			return;
		}
		DestroyWWW();
		CreateWWW();
		m_state = State.WWWCreated;
		m_sameProgressTime = 0;
		m_prevProgress = 0.0f;
		m_tryCountWithoutQuery++;
	}
	private void StartWaitRetry()
	{
		m_waitTime = 0.0f;
		m_state = State.WaitRetry;
	}
	private void StartWaitQueryRetry()
	{
		m_state = State.WaitQueryRetry;
		m_tryCountWithoutQuery = 0;
		QueryRetry();
	}
	private void StartDone()
	{
		m_state = State.Done;
		SaveToFile();
	}

	protected virtual void SaveToFile()
	{;}

	public static List<RetryWWW> retryPool = new List<RetryWWW>();
	public static string lastErrorOccuredUrl = string.Empty;

	protected bool StartWaitAllowCarrierData()
	{
		if( m_wwwQuery == null ) {
			return false;
		}
		if( m_wwwQuery.AllowCarrierData ) {
			return false;
		}
		if( Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork ) {
			return false;
		}
		m_state = State.WaitAllowCarrierData;
		QueryAllowCarrierData();
		return true;
	}

	/// <summary>
	/// Errors are checked before isDone, so an errored WWW that reports done goes to the retry
	/// path. Unchanged progress accumulates unscaled time, so it keeps growing when timeScale is
	/// zero, and after more than 10 seconds the stall is handled like an error.
	/// </summary>
	private void UpdateWWWCreated()
	{
		// エラーがあればリトライ
		if( !string.IsNullOrEmpty( m_www.error ) ) {
		    Debug.LogErrorFormat("RetryWWW error. url: {0}, error: {1}", m_url, m_www.error);

            // Static, so it keeps the URL of the latest failure across all instances.
            lastErrorOccuredUrl = m_url;
			StartWaitOrQueryRetry();
			return;
		}
		// 進行チェック
		if( m_www.isDone && string.IsNullOrEmpty( m_www.error ) ) {
			StartDone();
		} else if( m_prevProgress == m_www.progress ) {
			//キャリアデータ通信上の場合に、ダウンロード開始されてない状態で
			//progress値が一致してるので値取ったら進んでる結構エラーと判断する
			m_sameProgressTime += Time.unscaledDeltaTime;
			if( m_sameProgressTime > SameProgressWaitTimeLimit ) {
				StartWaitOrQueryRetry();
			}
		} else {
			m_prevProgress = m_www.progress;
			m_sameProgressTime = 0;
		}
	}

	/// <summary>
	/// One round makes four attempts. The constructor's attempt sets the count to 1 and each timed
	/// retry adds one. The error seen at count 4 opens the user query, which resets the count to 0.
	/// </summary>
	private void StartWaitOrQueryRetry()
	{
		//規定回数以上エラーが起こってもダウンロードエラーが止まらないので
		//ダウンロードの確認を促すウィンドウを出すようにルール追加
		if( m_tryCountWithoutQuery < TryCountLimitWithoutQuery ) {
			StartWaitRetry();
		} else {
			StartWaitQueryRetry();
		}
	}
	
	private void UpdateWaitRetry()
	{
		m_waitTime += Time.unscaledDeltaTime;
		if( m_waitTime > WaitTimeLimit ) {
			StartWWWCreated();
		}
	}

	/// <summary>
	/// While the carrier-data query is open, a switch to a local area network closes the query and
	/// starts the download without waiting for the user.
	/// </summary>
	private void UpdateWaitAllowCarrierData()
	{
		if( !m_queryAllowCarrierData ) {
			return;
		}
		bool result =
			(m_wwwQuery != null) && (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork );
		if( result ) {
			m_queryAllowCarrierData = false;
			m_wwwQuery.Close();
			StartWWWCreated();
		}
	}

	protected virtual void CreateWWW()
	{
		m_www = new WWW(m_url);
	}

	private void DestroyWWW()
	{
		if( m_www != null ) {
			m_www.Dispose();
			m_www = null;
		}
	}

	private void QueryRetry()
	{
		if( m_wwwQuery == null ) {
			return;
		}
		if( m_queryRetry ) {
			return;
		}
		// A CRC mismatch on the last WWW is reported to the query as its own error type.
		var type = IsCrcError ? DownloadErrorType.BrokenCrc_DynamicDownload : DownloadErrorType.Other_DynamicDownload;
		m_wwwQuery.QueryRetry( m_url, type, ConfirmRetry );
		// m_queryRetry stops a second query from opening before the user answers.
		m_queryRetry = true;
	}

	/// <summary>
	/// Acts only on an instance that has an open retry query and is still in WaitQueryRetry.
	/// </summary>
	void Retry()
	{
		if( m_wwwQuery == null ) {
			return;
		}
		if( !m_queryRetry ) {
			return;
		}
		if( m_state != State.WaitQueryRetry ) {
			return;
		}
		StartWWWCreated();
		m_queryRetry = false;
	}

	//エラーが発生した場合はエラーを起こした場所だけでなく
	//まだエラーが起こってない場所もまとめてリトライ処理をするように
	void ConfirmRetry()
	{
		// Iterates a copy, so instances added to or removed from the pool during the retries do
		// not break the loop.
		var list = retryPool.ToList();
		list.ForEach( x=>x.Retry() );
	}

	void QueryAllowCarrierData()
	{
		if( m_wwwQuery == null ) {
			return;
		}
		if( m_queryAllowCarrierData ) {
			return;
		}
		m_wwwQuery.QueryAllowCarrierData( m_url, ConfirmAllowCarrierData );
		m_queryAllowCarrierData = true;
	}
	
	void ConfirmAllowCarrierData()
	{
		if( m_wwwQuery == null ) {
			return;
		}
		if( !m_queryAllowCarrierData ) {
			return;
		}
		StartWWWCreated();
		m_queryAllowCarrierData = false;
	}

	// WWW interface.
	public bool isDone {
		get { return m_state == State.Done; }
	}
	public string error {
		get {
			// Outside Done this returns null, so errors during retries are not visible to the
			// caller.
			if( (m_state == State.Done) && (m_www != null) ) {
				return m_www.error;
			}
			return null;
		}
	}
	public bool IsCrcError
	{
		get {
			if( m_www == null || string.IsNullOrEmpty( m_www.error )) {
				return false;
			}
			const string crcMismatch = "CRC Mismatch.";
			return m_www.error.StartsWith( crcMismatch );
		}
	}
	public string text {
		get { return m_www.text; }
	}
	public AssetBundle assetBundle {
		get { return m_www.assetBundle; }
	}
	
	/// <summary>
	/// Also leaves retryPool, because the static list would otherwise keep the instance reachable.
	/// </summary>
	public void Dispose() {
		DestroyWWW();
		retryPool.Remove(this);
	}

	protected string m_url;
	readonly WWWQuery m_wwwQuery;
	bool	m_queryRetry				= false;
	bool	m_queryAllowCarrierData		= false;
	protected WWW m_www					= null;
	protected int m_tryCountWithoutQuery		= 0;
	float	m_waitTime					= 0.0f;
	float	m_sameProgressTime			= 0.0f;
	float	m_prevProgress				= 0.0f;
	protected State	m_state				= State.WWWCreated;
}
