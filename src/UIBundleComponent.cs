using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 에셋번들에 든 다이얼로그를 UIBundleType으로 열고 열린 것을 캐시한다. AttachComponent가 자식으로
/// 하나 만들어 두고 번들 다이얼로그를 모두 이것으로 연다.
/// 번들 하나에 다이얼로그 프리팹 하나: "Assets/UI/Bundle/ShopDialog.prefab|ui/shopdialog.ab".
/// </summary>
public class UIBundleComponent : MonoBehaviour
{
    private const string AssetPathFormat = "Assets/UI/Bundle/{0}.prefab|ui/{1}.ab";

    /// <summary>
    /// 열린 다이얼로그. 다이얼로그가 스스로 파괴되면 항목은 null로 비교되고 다음 요청에서 다시 연다.
    /// </summary>
    private readonly Dictionary<UIBundleType, GameObject> m_cashedDialogs = new Dictionary<UIBundleType, GameObject>();

    /// <summary>
    /// 로딩 중인 번들과, 로딩이 끝나면 부를 콜백들.
    /// </summary>
    private readonly Dictionary<UIBundleType, List<Action<GameObject>>> m_loadingCallbacks = new Dictionary<UIBundleType, List<Action<GameObject>>>();

    private readonly Dictionary<UIBundleType, IAssetHandle> m_assetHandles = new Dictionary<UIBundleType, IAssetHandle>();

    public static string GetAssetPath(UIBundleType bundleType)
    {
        string name = bundleType.ToString();
        return string.Format(AssetPathFormat, name, name.ToLowerInvariant());
    }

    /// <summary>
    /// 캐시된 다이얼로그가 있으면 그것을 앞으로 꺼내 바로 넘기고, 없으면 번들을 읽어 만든 뒤 넘긴다.
    /// 같은 번들을 읽는 중에 다시 요청하면 한 번만 만들고 두 콜백 모두에 넘긴다.
    /// </summary>
    public void OnLoadFromAssetBundle<T>(UIBundleType bundleType, Action<T> onLoaded) where T : Component
    {
        Action<GameObject> callback = (go) =>
        {
            if (go == null)
            {
                return;
            }

            T dialog = go.GetComponent<T>();
            if (dialog == null)
            {
                Debug.LogErrorFormat("[UIBundleComponent] {0} has no {1}", bundleType, typeof(T).Name);
                return;
            }

            if (onLoaded != null)
            {
                onLoaded(dialog);
            }
        };

        GameObject cashed;
        if (m_cashedDialogs.TryGetValue(bundleType, out cashed) && cashed != null)
        {
            cashed.SetActive(true);
            callback(cashed);
            return;
        }

        List<Action<GameObject>> callbacks;
        if (m_loadingCallbacks.TryGetValue(bundleType, out callbacks))
        {
            callbacks.Add(callback);
            return;
        }

        IAssetHandle handle;
        if (m_assetHandles.TryGetValue(bundleType, out handle) == false)
        {
            handle = AssetBundleUtil.GetAssetHandle<T>(GetAssetPath(bundleType));
            if (handle == null)
            {
                Debug.LogErrorFormat("[UIBundleComponent] cannot load {0}", bundleType);
                return;
            }
            m_assetHandles.Add(bundleType, handle);
        }

        callbacks = new List<Action<GameObject>>();
        callbacks.Add(callback);
        m_loadingCallbacks.Add(bundleType, callbacks);

        StartCoroutine(LoadDialog<T>(bundleType, handle));
    }

    private IEnumerator LoadDialog<T>(UIBundleType bundleType, IAssetHandle handle) where T : Component
    {
        while (handle.IsLoaded == false)
        {
            yield return null;
        }

        GameObject go = null;
        GameObject prefabObject = handle.GetAsset<GameObject>();
        T prefab = prefabObject == null ? null : prefabObject.GetComponent<T>();
        if (prefab != null)
        {
            T dialog = Instantiate(prefab);
            go = dialog.gameObject;
            go.name = bundleType.ToString();
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            m_cashedDialogs[bundleType] = go;
        }
        else
        {
            Debug.LogErrorFormat("[UIBundleComponent] {0} holds no {1}", bundleType, typeof(T).Name);
        }

        List<Action<GameObject>> callbacks = m_loadingCallbacks[bundleType];
        m_loadingCallbacks.Remove(bundleType);

        for (int i = 0; i < callbacks.Count; i++)
        {
            callbacks[i](go);
        }
    }

    /// <summary>
    /// 열려 있는 다이얼로그를 찾는다. T가 GameObject이면 다이얼로그의 게임오브젝트를, 컴포넌트이면
    /// 그 컴포넌트를 준다. 열려 있지 않으면 false.
    /// </summary>
    public bool GetCashedDialog<T>(UIBundleType bundleType, out T dialog) where T : Object
    {
        dialog = null;

        GameObject cashed;
        if (m_cashedDialogs.TryGetValue(bundleType, out cashed) == false || cashed == null)
        {
            return false;
        }

        if (typeof(T) == typeof(GameObject))
        {
            dialog = cashed as T;
        }
        else
        {
            dialog = cashed.GetComponent(typeof(T)) as T;
        }

        return dialog != null;
    }

    /// <summary>
    /// 다이얼로그를 파괴하고 번들도 놓는다.
    /// </summary>
    public void Clear(UIBundleType bundleType)
    {
        GameObject cashed;
        if (m_cashedDialogs.TryGetValue(bundleType, out cashed))
        {
            if (cashed != null)
            {
                Destroy(cashed);
            }
            m_cashedDialogs.Remove(bundleType);
        }

        // 읽는 중인 핸들은 로딩이 끝날 때 쓰이므로 남겨 둔다.
        IAssetHandle handle;
        if (m_loadingCallbacks.ContainsKey(bundleType) == false && m_assetHandles.TryGetValue(bundleType, out handle))
        {
            handle.Dispose();
            m_assetHandles.Remove(bundleType);
        }
    }

    private void OnDestroy()
    {
        foreach (IAssetHandle handle in m_assetHandles.Values)
        {
            handle.Dispose();
        }
        m_assetHandles.Clear();
    }
}
