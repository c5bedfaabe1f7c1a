// Stands in for the Unity engine: UnityEngine.Experimental.Networking.DownloadHandlerScript, a download sink fed chunk by chunk.
using System;

namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandlerScript : IDisposable
    {
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { }

        /// <summary>
        /// Nothing in this stub sets isDone or calls the virtual hooks; Unity's web request does.
        /// </summary>
        public bool isDone { get; private set; }
        public byte[] data { get { return GetData(); } }

        protected virtual byte[] GetData() { return null; }
        protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void CompleteContent() { }
        protected virtual float GetProgress() { return isDone ? 1f : 0f; }

        public void Dispose() { }
    }
}
