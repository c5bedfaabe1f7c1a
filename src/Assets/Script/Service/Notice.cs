/*
 * Fetches notice and event lists as JSON over up to three attempts, as a coroutine that must
 * finish before GetResult or GetError are read. A request error records its message and retries. A
 * response that deserializes to null stops without retrying. A good response is stored, and its
 * Notice2 string becomes WebEvent.Url.
 */
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Script.Service {
    public class Notice {
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Result {
            public InfoList Event;
            public InfoList Notice;
            public string Notice2;
        }

        public class InfoList {
            public int Count;
            public Info[] List;
        }

        public class Info {
            public string URL;
            public string Link;
        }

        private const string LiveUrl = "http://notice.gamepublisher.example:10015/Service/KR.aspx";

        private Result m_result;
        private string m_error;

        public IEnumerator Connect(bool isLive) {
            // The query is built once from fixed ssn and zone values plus Config.Market, and
            // reused on every attempt.
            string url = string.Format("{0}?ssn={1}&market={2}&&zone={3}", LiveUrl, 48, Config.Market, 1);
            for (int i = 0; i < 3; ++i) {
                // m_error is cleared at the start of each attempt. After three failed requests it
                // holds the last error, and after a success it is null.
                m_error = null;
                yield return null;

                using (WWW www = new WWW(url)) {
                    while (!www.isDone) {
                        yield return null;
                    }

                    if (www.error != null) {
                        m_error = www.error;
                        Debug.LogError("notice error : " + m_error);
                        continue;
                    }

                    var result = JsonConvert.DeserializeObject<Result>(www.text);
                    if (result == null) {
                        m_error = "can not deserialize json to Result";
                        break;
                    }

                    m_result = result;
                    WebEvent.Url = m_result.Notice2;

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
}
