/*
 * Works out which asset bundles from a given name list must be downloaded, how many bytes they
 * total, and removes local bundle files that are no longer needed. The constructor calls
 * AssetBundleUtil.DeleteTempPath and starts fetching "FileInfo.dat". After that, the caller
 * invokes Update repeatedly. Each call runs the handler for m_state, and each handler advances the
 * state through a Start method until Done. The parsed file info is stored on the shared core
 * object, and the later phases read it from there for sizes and for deciding which local files to
 * keep. Any failure records a message in Error and jumps straight to Done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

/// <summary>
/// 差分計算
/// </summary>
public class AssetBundlePatchCheckOperationFull : AssetBundlePatchCheckOperation
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AssetBundlePatchCheckOperationFull(
        string baseDownloadingUrl,
        string[] assetBundleNames,
        AssetBundleManagerCore core,
        WWWQuery wwwQuery = null)
    {
        m_baseDownloadingUrl = baseDownloadingUrl;
        m_assetBundleNames = assetBundleNames;
        m_core = core;
        m_wwwQuery = wwwQuery;
        // The manifest is captured once, so every hash comparison uses the manifest the core held
        // at construction time.
        m_assetBundleManifest = core.AssetBundleManifestObject;

        m_completeCount = 0;
        m_needDownloadBytes = 0;
        AssetBundleUtil.DeleteTempPath();

        // The field initializer sets CalculateDownloadCount, but this call replaces it with
        // DownloadFileInfo, so the first Update always polls the download.
        StartDownloadFileInfo();
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override bool Update()
    {
        // Once finished, Update returns false without doing any work. Otherwise it returns true
        // while work remains, so callers can loop until it returns false.
        if (m_state == State.Done)
        {
            return false;
        }

        switch (m_state)
        {
            case State.DownloadFileInfo:
                UpdateDownloadFileInfo();
                break;
            case State.CalculateDownloadCount:
                UpdateCalculateDownloadCount();
                break;
            case State.CalculateDownloadBytes:
                UpdateCalculateDownloadBytes();
                break;
            case State.DeleteUnusedAssetBundles:
                UpdateDeleteUnusedAssetBundles();
                break;
        }

        return !IsDone();
    }

    private void UpdateDownloadFileInfo()
    {
        m_fileInfoDownload.Update();

        // The error is checked before isDone, so a failed download ends the operation with m_error
        // set and no bundles marked as needed.
        if (!string.IsNullOrEmpty(m_fileInfoDownload.error))
        {
            m_error = string.Format("FileInfo Downlaod Error:{0}", m_fileInfoDownload.error);
            StartDone();
            return;
        }

        if (!m_fileInfoDownload.isDone)
        {
            return;
        }

        // The file info is stored on the core before the download is disposed, because the
        // byte-count and deletion phases read it from m_core rather than from this download.
        var fileInfos = new AssetBundleFileInfos(m_fileInfoDownload.text);
        m_core.AssetBundleFileInfos = fileInfos;
        m_fileInfoDownload.Dispose();
        m_fileInfoDownload = null;

        StartCalculateDownloadCount();
    }

    private void UpdateCalculateDownloadCount()
    {
        float start = Time.realtimeSinceStartup;

        while (true)
        {
            // This branch runs once every name has been visited. The byte total is reset here
            // because the next phase builds it up by adding.
            if (m_completeCount >= m_assetBundleNames.Length)
            {
                m_needDownloadBytes = 0;

                // When nothing needs downloading, the operation finishes immediately and the
                // cleanup of unregistered local files is skipped.
                if (m_needDownloadAssetBundles.Count == 0)
                {
                    StartDone();
                    return;
                }

                StartCalculateDownloadBytes();
                return;
            }

            string assetBundleName = m_assetBundleNames[m_completeCount];
            // The counter advances before the empty-name check, so skipped names still count and
            // CompleteCount reaches TotalCount.
            m_completeCount++;
            if (string.IsNullOrEmpty(assetBundleName))
            {
                continue;
            }

            Hash128 serverHash = m_assetBundleManifest.GetAssetBundleHash(assetBundleName);
            string filePath = AssetBundlePaths.RootFullPath + assetBundleName;
            AssetBundleFileInfo hashInfo = m_core.AssetBundleFileInfos.Get(assetBundleName);
            // A bundle is queued when the file info has no entry for it, or when its local copy or
            // hash does not match the manifest.
            if (hashInfo == null || !IsVersionCached(filePath, serverHash, hashInfo.FileSize))
            {
                m_needDownloadAssetBundles.Add(assetBundleName);
            }

            // The work is time-sliced: after each name, the loop returns if more than 0.05 seconds
            // have passed in this call, and the next Update resumes at m_completeCount. At least
            // one name is processed per call.
            float endTime = Time.realtimeSinceStartup - start;
            if (endTime > 0.05f)
            {
                return;
            }
        }
    }

    private void UpdateCalculateDownloadBytes()
    {
        //ダウンロードを要求しているAssetBundleのバイト数を検出する
        //この処理はとても軽量であると思われ一気に集計を行なっています。
        for (int i = 0; i < m_needDownloadAssetBundles.Count; ++i)
        {
            var assetBundleName = m_needDownloadAssetBundles[i];
            var hashInfo = m_core.AssetBundleFileInfos.Get(assetBundleName);

            // Names with no file-info entry were queued in the count phase, so reaching this
            // branch fails the whole check.
            if (hashInfo == null)
            {
                m_error = string.Format("AssetBundle FileInfo NotExist. File:{0}", assetBundleName);
                Debug.LogError(m_error);
                StartDone();
                return;
            }

            // For example, queued bundles of 1000 and 2500 bytes give a total of 3500.
            m_needDownloadBytes += hashInfo.FileSize;
        }

        StartDeleteUnusedAssetBundles();
    }
    /// <summary>
    /// ダウンロードしないAssetBundleを削除
    /// </summary>
    private void UpdateDeleteUnusedAssetBundles()
    {
        // If the root directory does not exist, nothing is deleted and the operation goes straight
        // to Done.
        if (Directory.Exists(AssetBundlePaths.RootFullPath))
        {
            //登録されていないファイルを削除

            //ローカルのab一覧を取得
            var files = Directory.GetFiles(AssetBundlePaths.RootFullPath, "*.ab", SearchOption.AllDirectories);

            //ローカルabのパスを相対パスに置換
            foreach (var f in files)
            {
                // Backslashes are normalized, the root prefix is removed and the path is
                // lower-cased, so the result can be looked up as a relative name in the file info.
                var path = f.Replace("\\", "/");
                path = path.Replace(AssetBundlePaths.RootFullPath, string.Empty);
                path = path.ToLower();

                //m_core. AssetBundleFileInfosに登録されていないファイルはローカルから削除
                if (!m_core.AssetBundleFileInfos.Contains(path))
                {
                    DeleteAssetBundleAndHashFile(f);
                }
            }

            // Bundles that are about to be downloaded also have their current files and hash files
            // removed.
            for (int i = 0; i < m_needDownloadAssetBundles.Count; i++)
            {
                var assetBundleName = m_needDownloadAssetBundles[i];
                string filePath = AssetBundlePaths.RootFullPath + assetBundleName;
                DeleteAssetBundleAndHashFile(filePath);
            }
        }

        StartDone();
    }

    private static void DeleteAssetBundleAndHashFile(string assetBundlePath)
    {
        // The hash path is derived first. Each file is deleted only if it exists, so missing files
        // are simply skipped.
        string hashFileName = AssetBundlePaths.GetHashFilePath(assetBundlePath);
        if (File.Exists(assetBundlePath))
        {
            File.Delete(assetBundlePath);
        }

        if (File.Exists(hashFileName))
        {
            File.Delete(hashFileName);
        }
    }

    private enum State
    {
        DownloadFileInfo,
        CalculateDownloadCount,
        CalculateDownloadBytes,
        DeleteUnusedAssetBundles,
        Done,
    }


    private bool IsVersionCached(string path, Hash128 hash, long fileSize)
    {
        var checkHashPath = AssetBundlePaths.GetHashFilePath(path);

        // A bundle counts as cached only when both the bundle file and its hash file exist.
        if (!File.Exists(path) || !File.Exists(checkHashPath))
        {
            return false;
        }

        //ファイルのハッシュチェック
        using (var fileStream = new FileStream(
            checkHashPath,
            FileMode.Open,
            FileAccess.Read))
        {
            using (StreamReader sr = new StreamReader(fileStream))
            {
                // The entire content of the hash file is parsed as a single Hash128 and compared
                // with the manifest hash.
                Hash128 localHash = Hash128.Parse(sr.ReadToEnd());
                if (!localHash.Equals(hash)) return false;
            }
        }

        return true;
    }

    private readonly string m_baseDownloadingUrl;
    /// <summary>
    /// This is the index of the next name to check. It also serves as the progress value reported
    /// through CompleteCount.
    /// </summary>
    private int m_completeCount;
    private readonly string[] m_assetBundleNames;
    private readonly AssetBundleManagerCore m_core;
    private readonly WWWQuery m_wwwQuery;

    private readonly List<string> m_needDownloadAssetBundles = new List<string>();

    private State m_state = State.CalculateDownloadCount;

    private readonly AssetBundleManifest m_assetBundleManifest;
    private RetryWWW m_fileInfoDownload;
    private long m_needDownloadBytes;
    private string m_error;

    //----------------------------------
    #region Public Property

    /// <summary>
    /// チェック対象のアセットバンドル数
    /// </summary>
    public override int TotalCount
    {
        get { return m_assetBundleNames.Length; }
    }

    public override int CompleteCount
    {
        get { return m_completeCount; }
    }

    /// <summary>
    /// ダウンロードに必要なバイト数
    /// </summary>
    public override long NeedDownloadBytes
    {
        get { return m_needDownloadBytes; }
    }

    /// <summary>
    /// ダウンロードに必要なアセットバンドル数
    /// </summary>
    public override int NeedDownloadCounts
    {
        get { return m_needDownloadAssetBundles.Count; }
    }

    /// <summary>
    /// ダウンロードが必要なAssetBundleの全てを返します
    /// </summary>
    public override string[] NeedDownloadAssetBundles
    {
        // A new array is built on each read, so callers cannot change the internal list through
        // it.
        get { return m_needDownloadAssetBundles.ToArray(); }
    }

    #endregion

    public override bool IsDone()
    {
        return m_state == State.Done;
    }

    public override string Error
    {
        get { return m_error; }
    }

    //------------

    private void StartDownloadFileInfo()
    {
        // The file name is appended directly, so the base URL must already end with a path
        // separator.
        m_fileInfoDownload = new RetryWWW(m_baseDownloadingUrl + "FileInfo.dat", m_wwwQuery);
        m_state = State.DownloadFileInfo;
    }

    private void StartCalculateDownloadCount()
    {
        m_state = State.CalculateDownloadCount;
    }

    private void StartCalculateDownloadBytes()
    {
        m_state = State.CalculateDownloadBytes;
    }

    private void StartDeleteUnusedAssetBundles()
    {
        m_state = State.DeleteUnusedAssetBundles;
    }

    private void StartDone()
    {
        m_state = State.Done;
    }
}
