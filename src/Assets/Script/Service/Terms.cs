/*
 * Resolves the terms, privacy and cancellation page addresses, starting from built-in defaults.
 * Connect is a coroutine making up to three requests. Only a response whose Terms and Privacy are
 * both non-empty replaces the defaults, so GetResult never returns null.
 */
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Script.Service {
    public class Terms {
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        public class Result {
            public string Terms;
            public string Privacy;
            public string Cancel;
        }
        
        private const string LiveUrl = "http://notice.gamepublisher.example:10015/Service/Terms.aspx";

        private Result m_result;
        private string m_error;

        /// <summary>
        /// The defaults keep GetResult filled even if Connect never runs or every attempt fails.
        /// </summary>
        public Terms() {
            this.m_result = new Result();
            this.m_result.Terms = "http://www.gamestudio.example/terms/terms.html/";
            this.m_result.Privacy = "http://www.gamestudio.example/terms/privacy.html";
            this.m_result.Cancel = "http://www.gamestudio.example/terms/cancel.html/";
        }

        public IEnumerator Connect(bool isLive) {
            string reqUrl = string.Format("{0}?ssn={1}&market={2}&zone={3}", LiveUrl, 48, Config.Market, 1);

            for (int i = 0; i < 3; ++i) {
                yield return null;

                using (WWW www = new WWW(reqUrl)) {
                    while (!www.isDone) {
                        yield return null;
                    }

                    // m_error is not cleared between attempts. It becomes empty only once a
                    // response arrives, and is then overwritten if parsing or validation fails.
                    if (www.error != null) {
                        m_error = www.error;
                        Debug.LogError("terms error : " + m_error);
                        continue;
                    }

                    m_error = string.Empty;
                    var result = JsonConvert.DeserializeObject<Result>(www.text);
                    if (result == null) {
                        m_error = "can not deserialize json to Result";
                        break;
                    }

                    // An empty or missing Cancel is still accepted. A rejected response ends the
                    // loop without a retry, leaving the defaults in place.
                    if (string.IsNullOrEmpty(result.Terms) || string.IsNullOrEmpty(result.Privacy)) {
                        m_error = "term or privacy is empty";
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
}
