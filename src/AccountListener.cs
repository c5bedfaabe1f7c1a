/*
 * Holds connection and access-token state that the On… callback methods set and the getters poll,
 * each access taking a lock on the component. Callers check NeedToRequestLogin or
 * IsAccessTokenFailed, then clear flags with the Reset methods, or all of them with Init, before
 * trying again.
 */
using UnityEngine;

public class AccountListener : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private bool connected = false;
    private bool connectDenied = false;
    /// <summary>
    /// null means no token result yet, while string.Empty marks a cancelled or failed request, so
    /// callers can tell the two apart.
    /// </summary>
    private string accessToken = null;
    private bool accessTokenFailed = false;

    void OnConnectionStateChanged(string state)
    {
        Debug.Log("OnConnectionStateChanged: " + state );

        lock(this)
        {
            // The comparison is exact and case-sensitive: any other string, such as "connected",
            // counts as not connected and sets connectDenied.
            this.connected = state == "Connected";
            if (this.connected)
            {
                this.connectDenied = false;
            }
            else
            {
                this.connectDenied = true;
            }
        }
    }

    void OnAccessTokenReceived(string accessToken)
    {
        Debug.Log("OnAccessTokenReceived");

        lock (this)
        {
            this.accessToken = accessToken;
            this.accessTokenFailed = false;
        }
    }

    /// <summary>
    /// Cancellation and failure are handled alike, and the string argument is never read.
    /// </summary>
    void OnAccessTokenCancelled(string empty)
    {
        Debug.Log("OnAccessTokenCancelled");
        processAccessTokenFail();
    }

    void OnAccessTokenFailed(string empty)
    {
        Debug.Log("OnAccessTokenFailed");
        processAccessTokenFail();
    }

    private void processAccessTokenFail()
    {
        lock (this)
        {
            this.accessToken = string.Empty;
            this.accessTokenFailed = true;
        }
    }

    public bool IsConnected()
    {
        lock (this)
        {
            return this.connected;
        }
    }

    public bool IsConnectDenied()
    {
        lock(this)
        {
            return this.connectDenied;
        }
    }

    /// <summary>
    /// True only after a non-connected report that has not been reset. Before any report both flags
    /// are false, so this returns false.
    /// </summary>
    public bool NeedToRequestLogin()
    {
        lock( this )
        {
            if( this.connected )
            {
                return false;
            }
            else
            {
                return this.connectDenied;
            }
        }
    }

    public void ResetConnectDenied()
    {
        lock (this)
        {
            this.connectDenied = false;
        }
    }

    public string GetAccessToken()
    {
        lock (this)
        {
            return this.accessToken;
        }
    }

    public bool IsAccessTokenFailed()
    {
        lock( this )
        {
            return this.accessTokenFailed;
        }
    }

    public void ResetAccessTokenDenied()
    {
        lock (this)
        {
            this.accessTokenFailed = false;
        }
    }

    public void Init()
    {
        lock(this)
        {
            this.connected = false;
            this.connectDenied = false;
            this.accessToken = null;
            this.accessTokenFailed = false;
        }
    }
}
