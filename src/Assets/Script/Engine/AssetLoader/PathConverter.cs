/*
 * Converts between Unity path forms: resource paths relative to Assets/Resources/, project asset
 * paths beginning with Assets, and absolute file paths under Application.dataPath.
 */
using UnityEngine;

namespace Assets.Script.Engine.AssetLoader
{
    public static class PathConverter
    {
        #region Private Fields

        private const string ResourcesRootPath = "Assets/Resources/";
        private const string AssetRootPath = "Assets";

        #endregion

        #region Public Interface

        public static bool IsAssetPath(string path)
        {
            return path.StartsWith(ResourcesRootPath);
        }

        public static string ResourcePathToAssetPath(string resourcePath)
        {
            // Example: "Ui/Icon.png" becomes "Assets/Resources/Ui/Icon.png".
            return ResourcesRootPath + resourcePath;
        }

        public static string AssetPathToResourcePath(string assetPath)
        {
            // Drops the first 17 characters without checking the prefix, so callers must pass a
            // path IsAssetPath accepts.
            return assetPath.Substring(ResourcesRootPath.Length);
        }

        public static string ResourcePathToResourceName(string resourcePath)
        {
            string extension = System.IO.Path.GetExtension(resourcePath);
            // "Ui/Icon.png" becomes "Ui/Icon"; a path without an extension is returned unchanged.
            return resourcePath.Substring(0, resourcePath.Length - extension.Length);
        }

        public static string FullPathToAssetPath(string fullPath)
        {
            string dataPath = Application.dataPath;
            // With dataPath "/proj/Assets", "/proj/Assets/Tex/a.png" becomes "Assets/Tex/a.png";
            // paths outside it are returned as is.
            if (fullPath.StartsWith(dataPath))
            {
                return AssetRootPath + fullPath.Substring(dataPath.Length, fullPath.Length - dataPath.Length);
            }
            return fullPath;
        }

        #endregion
    }
}
