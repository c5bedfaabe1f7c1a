/*
 * Downloads a list of asset bundles through two RetryWebDownload slots that run side by side, then
 * waits for both slots to finish extracting before it reports success. The caller polls Update
 * each frame. In WaitDownload an idle slot takes the next name, looks up its hash in the manifest
 * and its size and CRC in the file info table, and starts. A busy slot is advanced and checked for
 * an error or for completion. Per-slot byte counters and the finished total feed DownloadedBytes
 * and Progress, and the temp path lives from construction until Success, Error or ForceDestroy.
 */
using System;
using UnityEngine;

/// <summary>
/// アセットパッチ専用ダウンロード処理
/// </summary>
public class AssetBundlePatchOperationFull : AssetBundlePatchOperation
{
	private const int MultipleDownloadsCount = 2;

	/// <summary>
	/// Returns true while work remains, and false on the frame that fails or finishes or once the
	/// state is Success or Error.
	/// </summary>
	public override bool Update()
	{
		switch( m_state ) {
		case State.WaitDownload:
			return UpdateWaitDownload();
		case State.WaitExtractEnd:
			return UpdateWaitExtractEnd();
		default:
			return false;
		}
	}

	private bool UpdateWaitDownload()
	{
		for( int index = 0; index < MultipleDownloadsCount; ++index ) {
			// Idleなら新規ダウンロードを追加
			if( m_currentDownloads[ index ].IsIdle ) {
				// 全部追加してたら終わり
				if( m_current < m_assetBundleNames.Length ) {
					// m_current counts names handed out and m_completed counts names finished, so
					// with three names m_current can reach 3 while m_completed is still 1.
					m_currentAssetBundleName = m_assetBundleNames[ m_current ];
					m_current++;

					string url = m_baseDownloadingUrl + m_currentAssetBundleName;
					Hash128 hash = m_core.AssetBundleManifestObject.GetAssetBundleHash( m_currentAssetBundleName );
					AssetBundleFileInfo fileInfo = m_core.AssetBundleFileInfos.Get( m_currentAssetBundleName );
					// A name missing from the file info table ends the whole operation, including
					// the other slot's download.
					if( fileInfo == null ) {
						m_error = string.Format( "AssetBundle FileInfo NotExist. File:{0}", m_currentAssetBundleName );
						Debug.LogError( m_error );
						m_errorCodeType = DownloadErrorType.NoFileInfo;
						Error();
						return false;
					}
					// The expected size is kept per slot, so it can be added to
					// m_completeDownloadBytes when that slot finishes.
					m_currentNeedDownloadBytes[ index ] = fileInfo.FileSize;
					m_currentDownloads[ index ].Download( url, m_currentAssetBundleName, hash, fileInfo.CRC, fileInfo.FileSize );
				}
				continue;
			}
			// ダウンロード進行処理
			m_currentDownloads[ index ].Update();
			m_currentDownloadBytes[ index ] = m_currentDownloads[ index ].GetDownloadBytes( m_currentNeedDownloadBytes[ index ] );
			// エラーチェック
			if( !string.IsNullOrEmpty( m_currentDownloads[ index ].ErrorMsg ) ) {
				m_error = string.Format( "AssetBundle Downlaod Error File:{0} Error:{1}", m_currentAssetBundleName, m_currentDownloads[ index ].ErrorMsg );
				m_errorCodeType = m_currentDownloads[ index ].ErrorType;
				Error();
				return false;
			}
			// Doneチェック
			if( m_currentDownloads[ index ].IsDone ) {
				// Finished bytes move into the running total and the slot counters return to zero,
				// so DownloadedBytes does not count them twice. The slot that was just idled is
				// refilled only on a later frame.
				m_completed++;
				m_completeDownloadBytes += m_currentNeedDownloadBytes[ index ];
				// 空き作る.
				m_currentDownloads[ index ].Idle();
				m_currentDownloadBytes[ index ] = 0;
				m_currentNeedDownloadBytes[ index ] = 0;
				// 完了処理
				if( m_completed >= m_assetBundleNames.Length ) {
					// Completion is judged by the finished count, so the last file may end in
					// either slot. Extraction end is then requested from both slots.
					RequestExtractDone();
					m_currentAssetBundleName = "Complete";
					m_state = State.WaitExtractEnd;
					return true;
				}
			}
		}
		return true;
	}

	private void RequestExtractDone()
	{
		for( int index = 0; index < MultipleDownloadsCount; ++index ) {
			m_currentDownloads[ index ].RequestExtractEnd();
		}
	}

	/// <summary>
	/// Stays in WaitExtractEnd until every slot reports ExtractIsEnd, returning at the first slot
	/// that has not finished.
	/// </summary>
	private bool UpdateWaitExtractEnd()
	{
		for( int index = 0; index < MultipleDownloadsCount; ++index ) {
			if( m_currentDownloads[ index ].ExtractIsEnd == false ) {
				return true;
			}
		}
		Success();
		return false;
	}

	private void Success()
	{
		AssetBundleUtil.DeleteTempPath();
		m_state = State.Success;
	}
	private void Error()
	{
		AssetBundleUtil.DeleteTempPath();
		m_state = State.Error;
	}
	private void CheckTotalDownloadBytes()
	{
		if( m_completeDownloadBytes != m_needDownloadBytes ) {
			Debug.LogError(   string.Format(
						"Total Download bytes is different. expected {0} bytes but {1} bytes"
						, m_needDownloadBytes
						, m_completeDownloadBytes
						)
					);
		}
	}

    //=====================================================================================

	public override bool IsDone()
	{
		return( m_state == State.Success || m_state == State.Error );
	}

	public override float Progress {
		get {
			// Scales by 10000 before the integer division to keep four decimals. For 1234 of 5000
			// bytes: 12340000 / 5000 = 2468, which gives 0.2468.
			long temp = this.DownloadedBytes * 10000;
			temp = temp / m_needDownloadBytes;
			return temp / 10000.0f;
		}
	}

	public override string CurrentName {
		get {
			return m_currentAssetBundleName;
		}
	}

	public override int TotalCount {
		get {
			return m_assetBundleNames.Length;
		}
	}

	public override int CompleteDownloadCount {
		get {
			return m_completed;
		}
	}

	public override int CompleteExtractCount {
		get {
			return m_completeExtractCounter.m_count;
		}
	}

	public override long NeedDownloadBytes {
		get {
			return m_needDownloadBytes;
		}
	}

	public override long DownloadedBytes {
		get {
			// The finished files' sizes plus the partial bytes of both active slots.
			long allBytes = m_completeDownloadBytes;
			for( int index = 0; index < MultipleDownloadsCount; ++index ) {
				allBytes += m_currentDownloadBytes[ index ];
			}
			return allBytes;
		}
	}

	public override DownloadErrorType ErrorCode {
		get {
			return m_errorCodeType;
		}
	}

	/// <summary>
	/// Tears down both slots and the temp path but leaves m_state unchanged, so IsDone keeps its
	/// previous answer.
	/// </summary>
	public override void ForceDestroy()
	{
		for( int index = 0; index < MultipleDownloadsCount; ++index ) {
			m_currentDownloads[ index ].ForceDestroy();
		}
		AssetBundleUtil.DeleteTempPath();
	}

	private readonly RetryWebDownload[]	m_currentDownloads			= new RetryWebDownload[ MultipleDownloadsCount ];
	private readonly long[]				m_currentDownloadBytes		= new long[ MultipleDownloadsCount ];
	private readonly long[]				m_currentNeedDownloadBytes	= new long[ MultipleDownloadsCount ];
	private readonly string				m_baseDownloadingUrl;
	private readonly string[]			m_assetBundleNames;
	private readonly long				m_needDownloadBytes;
	private readonly AssetBundleManagerCore	m_core;
	private long					m_completeDownloadBytes;
	private int						m_current;
	private int						m_completed;
	private string					m_currentAssetBundleName;
	private string					m_error;
	private DownloadErrorType		m_errorCodeType;
	private State					m_state;
	/// <summary>
	/// Passed to both slots by the constructor, and CompleteExtractCount reads its m_count.
	/// </summary>
	private readonly CompleteExtractCounter	m_completeExtractCounter = new CompleteExtractCounter();
	private enum State
	{
		WaitDownload,
		WaitExtractEnd,
		Success,
		Error,
	}

	public AssetBundlePatchOperationFull(	string							baseDownloadingUrl,
											string[]						assetBundleNames,
											long							needDownloadBytes,
											AssetBundleManagerCore			core,
											WWWQuery						wwwQuery = null
	)
	{
		for( int index = 0; index < MultipleDownloadsCount; ++index ) {
			m_currentDownloads[ index ]	= new RetryWebDownload( wwwQuery, m_completeExtractCounter );
		}

		m_baseDownloadingUrl		= baseDownloadingUrl;
		m_assetBundleNames			= assetBundleNames;
		m_needDownloadBytes			= needDownloadBytes;
		m_core						= core;

		m_current					= 0;
		m_completed					= 0;
		m_completeDownloadBytes		= 0;
		m_errorCodeType 			= DownloadErrorType.None;

		m_state						= State.WaitDownload;
		AssetBundleUtil.CreateTempPath();
	}
}
