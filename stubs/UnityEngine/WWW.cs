// Stands in for the Unity engine: UnityEngine.WWW, reading files (file:// or a path) and http only from 127.0.0.1.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient();

        readonly string m_url;
        string m_path;
        Task<byte[]> m_task;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            m_url = url ?? "";
            if (m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                ReadFile(Uri.UnescapeDataString(m_url.Substring(7)));
            else if (m_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                Request(postData);
            else if (m_url.Contains("://"))
                m_error = "Unsupported URL";
            else
                ReadFile(m_url);
        }

        void ReadFile(string path)
        {
            m_path = Path.IsPathRooted(path) ? path : Path.Combine(Application.dataPath, path);
            if (File.Exists(m_path))
                m_bytes = File.ReadAllBytes(m_path);
            else if (!Directory.Exists(m_path))
                m_error = "Couldn't open file " + m_path;
        }

        void Request(byte[] postData)
        {
            Uri uri;
            if (!Uri.TryCreate(m_url, UriKind.Absolute, out uri) || !(uri.Host == "127.0.0.1" || uri.Host == "localhost"))
            {
                m_error = "Cannot resolve destination host";
                return;
            }
            m_task = postData == null ? s_http.GetByteArrayAsync(uri) : Post(uri, postData);
        }

        static async Task<byte[]> Post(Uri uri, byte[] postData)
        {
            HttpResponseMessage response = await s_http.PostAsync(uri, new ByteArrayContent(postData));
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }

        public string url { get { return m_url; } }

        public bool isDone
        {
            get
            {
                if (m_task == null)
                    return true;
                if (!m_task.IsCompleted)
                    return false;
                if (m_task.IsFaulted || m_task.IsCanceled)
                    m_error = m_task.Exception?.GetBaseException().Message ?? "Request aborted";
                else
                    m_bytes = m_task.Result;
                m_task = null;
                return true;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// While pending, progress is fixed at 0.5 here; Unity reports the fraction actually
        /// downloaded.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.5f; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone && m_bytes != null ? m_bytes : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || m_error != null)
                    return null;
                return new AssetBundle(m_path ?? Path.GetFileName(new Uri(m_url).AbsolutePath));
            }
        }

        /// <summary>
        /// Texture ignores the downloaded bytes and loads an asset named after the URL's file,
        /// unlike Unity, which decodes the download.
        /// </summary>
        public Texture2D texture { get { return (Texture2D)Assets.Load(Path.GetFileNameWithoutExtension(m_url), typeof(Texture2D), n => null); } }

        public void Dispose() { }
    }
}
