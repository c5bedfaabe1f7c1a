/*
 * Loads objects from Unity's Resources folders: Load strips the extension from a resource path and
 * passes the rest to Resources.Load, while Initialize finishes immediately and CurrentDownloading
 * always returns null.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Script.Engine.AssetLoader
{
    public class ResourceLoader
    {
        #region Instance Management

        public ResourceLoader()
        {
        }

        #endregion

        #region Public Accessors

        public WWW CurrentDownloading
        {
            get { return null; }
        }

        public string CurrentDownloadingInfo { get; private set; }

        #endregion

        #region Public Interface

        public IEnumerator Initialize(string patchUrl)
        {
            yield break;
        }

        public Object Load(string resourcePath)
        {
            string resourceName = PathConverter.ResourcePathToResourceName(resourcePath);
            // Resources.Load returns null when nothing exists at that name.
            return Resources.Load(resourceName);
        }

        #endregion
    }
}
