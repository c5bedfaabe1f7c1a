/*
 * Instantiates source on Awake, OnEnable or Start, with an optional delay, or on demand through
 * InstantiateNow. The new object becomes either a child or the next sibling of this object.
 * Afterwards the configured success or failure action runs, such as destroying children or
 * disabling this component. When a UI depth is set, the depth adjustment and the success action
 * wait one frame. With OnEnable, every re-enable creates another instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectInstantiator : MonoBehaviour 
{
	public enum InstantiateWhen
	{
		NotSpecified,
        OnAwake,
		OnEnable,
        OnStart
	}

	public enum ActionWhenInstantiate
	{
		NoAction,
        DestroyAllChildren,
		DeactivateObjectInstantiator,
        DestroyObjectInstantiator,
        DeactivateGameObject,
        DestroyGameObject
	}
	public Object source;
    public UIWidget baseDepthWidget;
    /// <summary>
    /// A negative value means no depth adjustment.
    /// </summary>
    public int UIDepth = -1;
    public InstantiateWhen instantiateWhen;
	public ActionWhenInstantiate instantiateFailed;
	public ActionWhenInstantiate instantiateSucceeded;
	public float instantiateDalaySec;
    public bool instantiateAsChild = false;
    public EventDelegate onInstantiateDelegates;
    public System.Action<GameObject> OnInstantiateDelegate;

    private void Awake() { OnAwake(); }

    private void OnAwake() {
        if (instantiateWhen == InstantiateWhen.OnAwake) {
            StartCoroutine(InstantiateCo());
        }
    }

    private void OnEnable()
	{
		if( instantiateWhen == InstantiateWhen.OnEnable )
		{
			StartCoroutine( InstantiateCo() );
		}
	}


    private void Start() { OnStart(); }

    private void OnStart()
    {
        if (instantiateWhen == InstantiateWhen.OnStart)
        {
            StartCoroutine(InstantiateCo());
        }
    }

	private IEnumerator InstantiateCo()
	{
		if( instantiateDalaySec > 0 )
		{
            yield return new WaitForSeconds(instantiateDalaySec);
		}
		InstantiateNow();
	}

    [ContextMenu("Execute")]
    public GameObject InstantiateNow()
    {
        if (source == null)
        {
            DoAction(instantiateFailed);
            return null;
        }

        // A source that is not a GameObject yields null from the cast and is handled as a failure.
        GameObject go = Instantiate(source) as GameObject;

        if (go == null)
        {
            DoAction(instantiateFailed);
            return null;
        }

        if (instantiateAsChild)
        {
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
        }
        else {
            // As a sibling, the object takes this object's parent, local scale and world position,
            // and is placed right after it in the hierarchy.
            go.transform.parent = transform.parent;
            go.transform.localScale = transform.localScale;
            go.transform.position = transform.position;
            go.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
        }

        if (OnInstantiateDelegate != null)
        {
            // Runs before the depth adjustment and the success action.
            OnInstantiateDelegate(go);
        }

        if (baseDepthWidget != null)
        {
            // The widget overrides UIDepth on every call, so a base depth of 10 gives 11.
            UIDepth = baseDepthWidget.depth + 1;
        }

        if (UIDepth >= 0)
        {
            // The success action is deferred until after the depth adjustment.
            StartCoroutine(PostInstantiate(go));
        }
        else
        {
            DoAction(instantiateSucceeded);   
        }
        return go;
	}

    /// <summary>
    /// Returns null when instantiation failed or the new object lacks a T component.
    /// </summary>
    public T InstantiateNow<T>() where T:MonoBehaviour
    {
        var go = InstantiateNow();
        if (go != null)
        {
            var component = go.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            else
            {
                return null;
            }
        }
        else { return null; }
    }

    private IEnumerator PostInstantiate(GameObject instantiatedGo)
    {
        // Waits one frame before adjusting depth.
        yield return null;
        if(UIDepth >= 0) NGUITools.AdjustDepth(instantiatedGo, UIDepth);
        DoAction(instantiateSucceeded);   
    }

	private void DoAction(ActionWhenInstantiate action)
	{
		switch(action)
        {
            case ActionWhenInstantiate.DestroyAllChildren:
                // Children are gathered when the action runs, so with instantiateAsChild the new
                // instance is among those destroyed.
                Stack<Transform> cachedWillDestroyList = new Stack<Transform>(transform.childCount);
                for (int i = 0; i < transform.childCount; i++)
                {
                    cachedWillDestroyList.Push(transform.GetChild(i));
                }
                foreach (var child in cachedWillDestroyList)
                {
                    if (child != null) Destroy(child.gameObject);
                }
                break;
			case ActionWhenInstantiate.DeactivateObjectInstantiator:
                this.enabled = false;
				break;
            case ActionWhenInstantiate.DestroyObjectInstantiator:
                Destroy(this);
                break;
            case ActionWhenInstantiate.DeactivateGameObject:
                gameObject.SetActive(false);
                break;
            case ActionWhenInstantiate.DestroyGameObject:
                Destroy(gameObject);
                break;
		}
	}

}
