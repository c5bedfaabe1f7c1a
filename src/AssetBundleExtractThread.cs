using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

/// <summary>
/// Puts downloaded bundles in place on a thread of its own: each checked temp file is moved to its
/// bundle path and the manifest hash is written beside it, then the shared counter goes up by one.
/// The thread starts with the first request and ends after RequestEnd once every request is done.
/// </summary>
public class AssetBundleExtractThread
{
    class ExtractRequest
    {
        public string TempFilePath;
        public string AssetBundlePath;
        public string HashCode;
    }

    readonly CompleteExtractCounter m_completeExtractCounter;
    readonly Queue<ExtractRequest> m_requests = new Queue<ExtractRequest>();
    readonly object m_lock = new object();
    Thread m_thread;
    bool m_endRequested;
    bool m_aborted;

    public AssetBundleExtractThread(CompleteExtractCounter completeExtractCounter)
    {
        m_completeExtractCounter = completeExtractCounter;
    }

    public bool IsAlive
    {
        get
        {
            var thread = m_thread;
            return thread != null && thread.IsAlive;
        }
    }

    public void Request(string tempFilePath, string assetBundlePath, string hashCode)
    {
        lock (m_lock)
        {
            m_requests.Enqueue(new ExtractRequest { TempFilePath = tempFilePath, AssetBundlePath = assetBundlePath, HashCode = hashCode });
            if (m_thread == null || !m_thread.IsAlive)
            {
                m_endRequested = false;
                m_aborted = false;
                m_thread = new Thread(Run);
                m_thread.IsBackground = true;
                m_thread.Name = "AssetBundleExtractThread";
                m_thread.Start();
            }
            Monitor.Pulse(m_lock);
        }
    }

    /// <summary>
    /// The thread finishes the requests it has, then ends.
    /// </summary>
    public void RequestEnd()
    {
        lock (m_lock)
        {
            m_endRequested = true;
            Monitor.Pulse(m_lock);
        }
    }

    /// <summary>
    /// The thread ends after the request in hand; requests still queued are dropped with their
    /// temp files.
    /// </summary>
    public void Abort()
    {
        lock (m_lock)
        {
            m_aborted = true;
            while (m_requests.Count > 0)
            {
                AssetBundleUtil.DeleteFile(m_requests.Dequeue().TempFilePath);
            }
            Monitor.Pulse(m_lock);
        }
    }

    void Run()
    {
        while (true)
        {
            ExtractRequest request;
            lock (m_lock)
            {
                while (m_requests.Count == 0 && !m_endRequested && !m_aborted)
                {
                    Monitor.Wait(m_lock);
                }
                if (m_aborted || m_requests.Count == 0)
                {
                    return;
                }
                request = m_requests.Dequeue();
            }

            Extract(request);
        }
    }

    void Extract(ExtractRequest request)
    {
        try
        {
            var directory = Path.GetDirectoryName(request.AssetBundlePath);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // The hash file goes last, so a bundle only counts as cached once it is fully in place.
            var hashFilePath = AssetBundlePaths.GetHashFilePath(request.AssetBundlePath);
            if (File.Exists(hashFilePath))
            {
                File.Delete(hashFilePath);
            }
            if (File.Exists(request.AssetBundlePath))
            {
                File.Delete(request.AssetBundlePath);
            }
            File.Move(request.TempFilePath, request.AssetBundlePath);
            File.WriteAllText(hashFilePath, request.HashCode);

            Interlocked.Increment(ref m_completeExtractCounter.m_count);
        }
        catch (Exception e)
        {
            // Not counted: the bundle stays missing and the next patch check downloads it again.
            UnityEngine.Debug.LogErrorFormat("[AssetBundleExtractThread] {0} -> {1} : {2}", request.TempFilePath, request.AssetBundlePath, e.Message);
            AssetBundleUtil.DeleteFile(request.TempFilePath);
        }
    }
}
