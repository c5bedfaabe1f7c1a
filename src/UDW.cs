/*
 * Asks an update-check server for version status and server addresses, as a coroutine making up to
 * five attempts. State 2 skips the network and builds a successful result with code "0" from the
 * given fallback addresses. Otherwise a result with code "-1" and a no-connection message stays in
 * place until a response replaces it. State 1 selects a different host from all other states.
 */
using System.Collections;
using Assets.Script.Engine;
using Newtonsoft.Json;
using UnityEngine;
using System.Reflection;

public class UDW {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Result {
        public string Code { get; set; }
        public string Url { get; set; }
        public string Msg { get; set; }
        public string Ext { get; set; }
        public UdwData Data = new UdwData();

        /// <summary>
        /// UdwData is a struct, so Data always holds a value. A response without it leaves
        /// versionStatus at 0, which names no VersionStatus member.
        /// </summary>
        public struct UdwData {
            public VersionStatus versionStatus;

            public enum VersionStatus {
                KeepLive = 4,
                Review = 5,
            }

            public override string ToString() {
                return string.Format("[versionStatus: \"{0}\"]", versionStatus);
            }
        }

        public override string ToString() {
            return string.Format("code: \"{0}\", url: \"{1}\", msg: \"{2}\", ext: \"{3}\", data: \"{4}\"", Code, Url, Msg, Ext, Data);
        }
    }

	private Result m_result;
	private string m_error;

    public IEnumerator Connect(int state, string noUdwServerURL, string noUdwPatchUrl, string version) {
        if (state == 2) {
            m_result = new Result();
            m_result.Code = "0";
            m_result.Msg = string.Empty;
            m_result.Url = noUdwServerURL;
            m_result.Ext = noUdwPatchUrl;
            yield break;
        }

        m_result = new Result();
        m_result.Code = "-1";
        m_result.Msg = SystemMessage.Get(SystemMessage.Key.UDWConnect_None);

        string url;
        if (state == 1) {
            url = "http://ts-udw-v2.gamepublisher.example:10030/1/updatechecker.aspx";
        } else {
            url = "http://udw-v2.gamepublisher.example:10030/1/updatechecker.aspx";
        }

        // Values are inserted without escaping, so they must already be valid in a query string.
        // filesetno is always 0.
        string param = string.Format("ssn={0}&bundleid={1}&market={2}&version={3}&filesetno=0", 48, Config.BundleID, Config.Market, version);
        string reqUrl = string.Format("{0}?{1}", url, param);
        for (int i = 0; i < 5; ++i) {
            yield return null;
            
            using (WWW www = new WWW(reqUrl)) {
                while (!www.isDone) {
                    yield return null;
                }

                if (www.error != null) {
                    m_error = www.error;
                    Debug.LogError("UDW error :" + www.error);
                    // After an error, one extra frame passes before the next attempt's own wait,
                    // and m_error keeps the latest message. After five failures m_result still
                    // holds the "-1" result.
                    yield return null;
                    continue;
                } else {
                    m_error = string.Empty;
                }

                // A successful parse replaces m_result whole, so the default code and message are
                // lost even when the server omits them.
                var result = JsonConvert.DeserializeObject<Result>(www.text);
                if (result == null) {
                    m_error = "can not deserialize json to Result";
                    break;
                }

                m_result = result;
                break;
            }
        }
    }

    public Result GetResult() {
        return m_result;
    }

    public string GetError() {
        return m_error;
    }
}
