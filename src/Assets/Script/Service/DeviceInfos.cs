/*
 * Provides device details. GetPhoneNumber always returns an empty string, on every platform.
 */
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Script.Service {
    public static class DeviceInfos {
        public static string GetPhoneNumber() {
            return string.Empty;
        }
    }

}
