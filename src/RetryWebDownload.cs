/*
 * Downloads one asset bundle over HTTP into a temp file, checks its size and CRC, and hands the
 * file to a background extract thread, retrying when an attempt fails. Download stores the target
 * and enters DownloadState. Update asks the current InnerState whether to stay, and otherwise
 * switches to that state's GetNextState. Network callbacks run off the main thread and only record
 * a next state under a lock, which Update then picks up. Failures lead to WaitRetryState, or after
 * four attempts to QueryRetryState, and an unapproved carrier-data connection diverts to
 * QueryAllowCarrierDataState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Security.Cryptography;

using UnityEngine;

public class RetryWebDownload
{
	/// <summary>
	/// Download resets the count to 0 and each DownloadState start adds 1, so failed attempts 1 to
	/// 3 wait and retry, while a failed fourth attempt asks WWWQuery instead.
	/// </summary>
	private const int TryCountLimitWithoutQuery = 4;
	/// <summary>
	/// Seconds of unscaled time WaitRetryState waits before the next attempt.
	/// </summary>
	private const float WaitTimeLimit = 7f;
	/// <summary>
	/// Seconds without a completed read before DownloadState reports a timeout.
	/// </summary>
	private const float SameProgressWaitTimeLimit = 15f;
	private const int BUFFER_SIZE = 32 * 1024;

	private static string m_downloadPath;

	private readonly WWWQuery m_wwwQuery;
	private string m_url;
	private string m_assetBundleName;
	private string m_hashCodeString;
	/// <summary>
	/// Expected CRC that SaveAssetBundle compares against the computed hash.
	/// </summary>
	private uint m_crc;
	/// <summary>
	/// Expected size, which bounds each read and decides when the download is complete.
	/// </summary>
	private long m_totalBytes;

	private DownloadErrorType m_errorType;
	private string m_errorMsg;
	/// <summary>
	/// Attempts started since the last Download call or the last retry query.
	/// </summary>
	protected int m_tryCountWithoutQuery;
	private readonly AssetBundleExtractThread m_extractThread;
	private InnerState m_state;
	/// <summary>
	/// Every read lands here; after the first read, each BeginRead is issued from the previous
	/// read's callback, so only one read uses the buffer at a time.
	/// </summary>
	private readonly byte[] m_buffer = new byte[32 * 1024];

	/// <summary>
	/// Resting state that stays until Download or Idle replaces it.
	/// </summary>
	private class IdleState : InnerState
	{
		public void Start(RetryWebDownload owner)
		{
		}

		public bool Update()
		{
			return true;
		}

		public void End()
		{
		}

		public InnerState GetNextState()
		{
			return null;
		}

		public void Abort()
		{
		}
	}

	/// <summary>
	/// Runs one attempt: an asynchronous GET streamed into a temp file while the CRC is updated,
	/// then either verification and hand-off or an error with a chosen retry state.
	/// </summary>
	private class DownloadState : InnerState
	{
		private RetryWebDownload m_owner;

		private long m_downloadBytes;

		private ReuseCrc32 m_crcComputer;
		/// <summary>
		/// Seconds since the last completed read, advanced in CheckTimeOut and reset in OnRead; the
		/// wait for the first response also counts, because OnResponse does not reset it.
		/// </summary>
		private float m_sameProgressTime;

		private WebRequest m_request;
		private WebResponse m_response;
		private Stream m_responseStream;
		private Stream m_tempFileStream;
		private string m_tempFilePath;

		/// <summary>
		/// Cleared only when the CRC matches, so the temp file survives CloseWebReq for the extract
		/// thread.
		/// </summary>
		private bool m_deleteTempFile = true;

		private InnerState m_nextState;

		public long DownloadBytes
		{
			get{
				return m_downloadBytes;
			}
		}

		private void ChangeNextState(InnerState state)
		{
			m_nextState = state;
		}

		/// <summary>
		/// When carrier data needs approval nothing is opened, and the recorded next state makes
		/// the first Update leave at once.
		/// </summary>
		public void Start(RetryWebDownload owner)
		{
			m_owner = owner;

			if (NeedQueryAllowCarrierData())
			{
				// ダウンロード前に一度パケット通信の利用可否を確認する
				return;
			}

			// Clears the previous attempt's error, so ErrorType reflects only this attempt.
			m_owner.SetError(DownloadErrorType.None, null);

			m_downloadBytes = 0;
			m_sameProgressTime = 0f;
			m_crcComputer = new ReuseCrc32();

			// A fresh GUID name per attempt keeps retries from writing into an earlier attempt's
			// file.
			m_tempFilePath = AssetBundlePaths.TempPath + Guid.NewGuid() + ".ab";
			m_tempFileStream = File.Create(m_tempFilePath, BUFFER_SIZE);

			// Counted before the request, so an attempt that fails inside CreateWebReq still
			// counts toward the four.
			m_owner.m_tryCountWithoutQuery++;

			if (!CreateWebReq())
			{
				return;
			}
		}

		private bool CreateWebReq()
		{
			try
			{
				m_request = WebRequest.Create(new Uri(m_owner.m_url));

				// Stalls are caught instead by CheckTimeOut through m_sameProgressTime.
				m_request.Timeout = -1; // never timeout
				// Proxyを切らないとリダイレクトできない環境があることを再確認
				m_request.Proxy = null;

				if (m_request is HttpWebRequest)
				{
					// Bypasses HTTP caches so each attempt fetches fresh bytes.
					m_request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
				}
				m_request.Method = "GET";
				// OnResponse may run on another thread; failures there and in OnRead go to the
				// error helpers instead of being thrown.
				m_request.BeginGetResponse(OnResponse, m_request);
			}
			catch (Exception e)
			{
				UnhandledError(e);
				return false;
			}

			return true;
		}

		private int RemainReadBytes{
			get{
				// Example: with a total of 100000 and 98304 already read, min(32768, 1696) gives
				// 1696, so the last read never asks past the expected size.
				return Mathf.Min(BUFFER_SIZE, (int)(m_owner.m_totalBytes - m_downloadBytes));
			}
		}

		private void OnResponse(IAsyncResult result)
		{
			// Takes the same lock as Update, so a next state recorded here is seen consistently.
			lock (this)
			{
				try
				{
					var request = (WebRequest)result.AsyncState;
					m_response = request.EndGetResponse(result);
					if (m_response == null)
					{
						NoResponseError();
						return;
					}

					m_responseStream = m_response.GetResponseStream();

					if (m_responseStream == null || !m_responseStream.CanRead)
					{
						NoResponseError();
						return;
					}

					m_responseStream.BeginRead(m_owner.m_buffer, 0, RemainReadBytes, OnRead, m_responseStream);
				}
				catch (Exception e)
				{
					UnhandledError(e);
				}
			}
		}

		private void OnRead(IAsyncResult ar)
		{
			lock (this)
			{
				try
				{
					m_sameProgressTime = 0;

					int readBytesSize = m_responseStream.EndRead(ar);
					if (readBytesSize > 0)
					{
						m_downloadBytes += readBytesSize;

						m_crcComputer.ComputeHash(m_owner.m_buffer, 0, readBytesSize);
						m_tempFileStream.Write(m_owner.m_buffer, 0, readBytesSize);

						// Completion is decided by byte count; once the expected size is reached,
						// the stream is not read again.
						if(m_downloadBytes == m_owner.m_totalBytes){
							SaveAssetBundle();
						}else{
							m_responseStream.BeginRead(m_owner.m_buffer, 0, RemainReadBytes, OnRead, m_responseStream);
						}

					}else if(m_downloadBytes == m_owner.m_totalBytes){
						SaveAssetBundle();
					}else{
						// End of stream before the expected size counts as a size mismatch.
						FileSizeMismatchError();
					}
				}
				catch (Exception e)
				{
					UnhandledError(e);
				}
			}

		}

		/// <summary>
		/// Checking for a recorded next state first keeps the carrier check or the timeout from
		/// overwriting the outcome of a finished or failed attempt.
		/// </summary>
		public bool Update()
		{
			lock (this)
			{
				if (GetNextState() != null)
				{
					return false;
				}

				if (NeedQueryAllowCarrierData())
				{
					return false;
				}

				if (CheckTimeOut())
				{
					return false;
				}

				return true;
			}
		}

		private void NoResponseError()
		{
			string msg = "No Response. URL:" + m_owner.m_url;
			m_owner.SetError(DownloadErrorType.NoResponse, msg);
			ChangeNextState(GetWaitOrQueryRetryState());
		}

		private void FileSizeMismatchError()
		{
			string msg = string.Format("File size mismatch [{0}]. expected {1} but {2}. URL:{3}", m_owner.m_assetBundleName, m_owner.m_totalBytes, m_downloadBytes, m_owner.m_url);
			m_owner.SetError(DownloadErrorType.FileSizeMismatch, msg);
			ChangeNextState(GetWaitOrQueryRetryState());
		}

		private void UnhandledError(Exception e)
		{
			// A null request means End or Abort already tore the attempt down, so exceptions from
			// the closed streams are ignored instead of scheduling a retry.
			if (Closed)
			{
				return;
			}

			string msg = string.Format("[{0}] {1} URL:{2}", e.GetType(), e.Message, m_owner.m_url);
			m_owner.SetError(DownloadErrorType.Unhandled, msg);

			ChangeNextState(GetWaitOrQueryRetryState());
		}

		private bool CheckTimeOut()
		{
			if (m_sameProgressTime > SameProgressWaitTimeLimit)
			{
				string msg = string.Format("Download Timeout. URL {0}", m_owner.m_url);
				m_owner.SetError(DownloadErrorType.Timeout, msg);
				ChangeNextState(GetWaitOrQueryRetryState());
				return true;
			}
			m_sameProgressTime += Time.unscaledDeltaTime;
			return false;
		}

		/// <summary>
		/// Approval is needed only when a WWWQuery exists, carrier data is not yet allowed and the
		/// device is on a carrier network.
		/// </summary>
		private bool NeedQueryAllowCarrierData()
		{
			if (m_owner.m_wwwQuery == null)
			{
				return false;
			}

			if (m_owner.m_wwwQuery.AllowCarrierData)
			{
				return false;
			}

			if (Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				return false;
			}

			ChangeNextState(new QueryAllowCarrierDataState());
			return true;
		}

		/// <summary>
		/// Example: after the fourth failed attempt the count is 4, which is not below 4, so
		/// QueryRetryState is chosen.
		/// </summary>
		private InnerState GetWaitOrQueryRetryState()
		{
			if (m_owner.m_tryCountWithoutQuery < TryCountLimitWithoutQuery)
			{
				return new WaitRetryState();
			}
			return new QueryRetryState();
		}

		private void SaveAssetBundle()
		{
			// The first four bytes of the computed hash are read as a uint and compared with the
			// expected CRC.
			uint hash = BitConverter.ToUInt32(m_crcComputer.Hash, 0);

			if (hash != m_owner.m_crc)
			{
				string msg = string.Format("CRC Mismatch. expected {0} but {1}. URL {2}", m_owner.m_crc, hash, m_owner.m_url);
				m_owner.SetError(DownloadErrorType.CRC, msg);
				ChangeNextState(GetWaitOrQueryRetryState());
				return;
			}

			m_deleteTempFile = false;

			// Flushes and closes the temp file before its path goes to the extract thread.
			CloseWebReq();

			// ダウンロードスレッド内でのUnity機能の使用は禁止
			// 展開スレッド内でAssetBundleをメモリにロードするようにする
			m_owner.RequestExtract(m_tempFilePath);

			ChangeNextState(new DoneState());
		}

		public void End()
		{
			// ダウンロード途中で中断したのでクローズ処理
			CloseWebReq();
		}

		/// <summary>
		/// Releases the file, the response and the request in that order, then deletes the temp
		/// file unless a verified download kept it.
		/// </summary>
		private void CloseWebReq()
		{
			if (m_tempFileStream != null)
			{
				m_tempFileStream.Flush();
				m_tempFileStream.Close();
				m_tempFileStream = null;
			}

			if (m_responseStream != null)
			{
				m_responseStream.Close();
				m_responseStream = null;
			}
			if (m_response != null)
			{
				m_response.Close();
				m_response = null;
			}
			if (m_request != null)
			{
				if (m_request is HttpWebRequest)
				{
					m_request.Abort();
				}
				m_request = null;
			}

			if (m_deleteTempFile)
			{
				// キャンセルされた時はtempファイルを削除する
				AssetBundleUtil.DeleteFile(m_tempFilePath);
			}

		}

		public InnerState GetNextState()
		{
			return m_nextState;
		}

		private bool Closed
		{
			get
			{
				return m_request == null;
			}
		}

		/// <summary>
		/// Forces the temp file to be deleted, even after a verified download cleared the flag.
		/// </summary>
		public void Abort ()
		{
			m_deleteTempFile = true;
			CloseWebReq();
		}
	}

	/// <summary>
	/// Waits WaitTimeLimit seconds, then starts a new attempt.
	/// </summary>
	private class WaitRetryState : InnerState
	{
		private float m_waitTime;

		public void Start(RetryWebDownload owner)
		{
		}

		public bool Update()
		{
			m_waitTime += Time.unscaledDeltaTime;
			return m_waitTime < WaitTimeLimit;
		}

		public void End()
		{
		}

		public InnerState GetNextState()
		{
			return new DownloadState();
		}

		public void Abort ()
		{
		}
	}

	/// <summary>
	/// Holds the download until WWWQuery confirms a retry, then starts a new attempt with the try
	/// count reset.
	/// </summary>
	private class QueryRetryState : InnerState
	{
		private RetryWebDownload m_owner;
		private bool m_wait = true;

		public void Start (RetryWebDownload owner)
		{
			m_owner = owner;

			m_owner.m_tryCountWithoutQuery = 0;

			// The pool is static and shared by every instance, and End removes the entry; without
			// a WWWQuery, confirmation happens at once.
			g_retryStatePool.Add(this);
			QueryRetry();
		}

		private void QueryRetry ()
		{
			if (m_owner.m_wwwQuery == null)
			{
				ConfirmRetry();
				return;
			}
			m_owner.m_wwwQuery.QueryRetry(m_owner.m_assetBundleName, m_owner.m_errorType, ConfirmRetry);
		}

		private static readonly List<QueryRetryState> g_retryStatePool = new List<QueryRetryState>();

		private void ConfirmRetry ()
		{
			// 複数のダウンロードが同時に始まった時は全てリトライする
			var list = g_retryStatePool.ToList();
			// Iterates a copy, so changes to the pool during the loop cannot disturb it.
			list.ForEach(x => x.Retry());
		}

		private void Retry ()
		{
			m_wait = false;
		}

		public bool Update ()
		{
			return m_wait;
		}

		public void End ()
		{
			g_retryStatePool.Remove(this);
		}

		public InnerState GetNextState()
		{
			return new DownloadState();
		}

		public void Abort ()
		{
		}
	}

	/// <summary>
	/// Entered only when a WWWQuery exists, so Update and End use it without null checks; it stays
	/// while carrier data is unapproved and the device remains on a carrier network.
	/// </summary>
	private class QueryAllowCarrierDataState : InnerState
	{
		private RetryWebDownload m_owner;

		public void Start (RetryWebDownload owner)
		{
			m_owner = owner;
			QueryAllowCarrierData();
		}

		public bool Update ()
		{
			if (m_owner.m_wwwQuery.AllowCarrierData)
			{
				return false;
			}

			if (Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				return false;
			}

			return true;
		}

		private void QueryAllowCarrierData ()
		{
			if (m_owner.m_wwwQuery == null)
			{
				return;
			}
			m_owner.m_wwwQuery.QueryAllowCarrierData(m_owner.m_assetBundleName, ConfirmAllowCarrierData);
		}

		private void ConfirmAllowCarrierData ()
		{
			if (m_owner.m_wwwQuery == null)
			{
				return;
			}
		}

		public void End()
		{
			m_owner.m_wwwQuery.Close();
		}

		public InnerState GetNextState()
		{
			return new DownloadState();
		}

		public void Abort ()
		{
		}
	}

	/// <summary>
	/// Final state after a verified download; it stays until Idle or Download replaces it.
	/// </summary>
	private class DoneState : InnerState
	{
		public void Start(RetryWebDownload owner)
		{
		}

		public bool Update()
		{
			return true;
		}

		public void End()
		{
		}

		public InnerState GetNextState()
		{
			return null;
		}

		public void Abort ()
		{
		}
	}

	/// <summary>
	/// Starts in IdleState so the first ChangeState has a state to End; each instance owns its own
	/// extract thread.
	/// </summary>
	public RetryWebDownload(WWWQuery wwwQuery, CompleteExtractCounter completeExtractCounter)
	{
		m_state = new IdleState();

		m_wwwQuery = wwwQuery;

		if (m_downloadPath == null)
		{
			m_downloadPath = AssetBundlePaths.RootFullPath;
		}

		m_extractThread = new AssetBundleExtractThread(completeExtractCounter);
	}

	/// <summary>
	/// The old state's End runs before the new Start, so an interrupted download closes its request
	/// before the next one opens.
	/// </summary>
	private void ChangeState(InnerState state)
	{
		m_state.End();
		m_state = state;
		m_state.Start(this);
	}

	public void Idle()
	{
		ChangeState(new IdleState());
	}

	/// <summary>
	/// Resetting the try count gives a new target its full set of attempts before any query.
	/// </summary>
	public void Download(string url, string assetBundleName, Hash128 hashCode, uint crc, long totalBytes)
	{
		m_url = url;
		m_assetBundleName = assetBundleName;
		m_hashCodeString = hashCode.ToString();
		m_crc = crc;
		m_totalBytes = totalBytes;

		m_tryCountWithoutQuery = 0;

		ChangeState(new DownloadState());
	}

	/// <summary>
	/// Waits and timeouts advance by Time.unscaledDeltaTime per call, so this must be called
	/// regularly.
	/// </summary>
	public void Update()
	{
		if (!m_state.Update())
		{
			InnerState nextState = m_state.GetNextState();
			ChangeState(nextState);
		}
	}

	public bool IsDone
	{
		get {
			return m_state is DoneState;
		}
	}

	public bool IsIdle
	{
		get {
			return m_state is IdleState;
		}
	}

	/// <summary>
	/// Done reports the caller's total, DownloadState reports the current attempt's bytes, and any
	/// other state gives 0, so progress drops to zero while waiting to retry.
	/// </summary>
	public long GetDownloadBytes(long totalDownloadBytes)
	{
		if (m_state is DoneState)
		{
			return totalDownloadBytes;
		}
		if (m_state is DownloadState)
		{
			return ((DownloadState)m_state).DownloadBytes;
		}
		return 0;
	}

	/// <summary>
	/// Logs non-null messages as errors; passing None with null clears the stored error.
	/// </summary>
	private void SetError(DownloadErrorType errorType, string msg)
	{
		if (msg != null)
		{
			Debug.LogError(msg);
		}

		m_errorType = errorType;
		m_errorMsg = msg;
	}

	/// <summary>
	/// Returns the stored message only in DoneState, and null otherwise.
	/// </summary>
	public string ErrorMsg
	{
		get {
			if (m_state is DoneState)
			{
				return m_errorMsg;
			}
			return null;
		}
	}

	public DownloadErrorType ErrorType
	{
		get {
			return m_errorType;
		}
	}

	private string AssetBundlePath
	{
		get {
			return AssetBundlePaths.RootFullPath + m_assetBundleName;
		}
	}

	private void RequestExtract(string tempFilePath)
	{
		m_extractThread.Request(tempFilePath, AssetBundlePath, m_hashCodeString);
	}

	public void RequestExtractEnd()
	{
		m_extractThread.RequestEnd();
	}

	public bool ExtractIsEnd
	{
		get{
			return !m_extractThread.IsAlive;
		}
	}

	/// <summary>
	/// Stops the extract thread first, then lets the current state release its resources.
	/// </summary>
	public void ForceDestroy()
	{
		m_extractThread.Abort();
		m_state.Abort();
	}

	/// <summary>
	/// Start runs on entry with the owner, Update returns true to stay or false to move to
	/// GetNextState, End runs on exit and Abort runs on forced destruction.
	/// </summary>
	private interface InnerState
	{
		void Start(RetryWebDownload owner);
		bool Update();
		void End();

		InnerState GetNextState();

		void Abort();
	}
}
