/*
 * Static wrappers that ask GoogleHandler for network type, mobile network type, strength and
 * connectivity, and switch its receiver on or off. In the editor each returns a fixed fallback
 * (None, "Unknown", 0, false) without calling through.
 */
using System;
using UnityEngine;

namespace Assets.Script.Service.NetworkState {
    public class NetworkStateInfo {

        /// <summary>
        /// The native integer is cast straight to this enum, so unlisted values become unnamed
        /// NetworkType values. Cellular is an alias equal to Mobile (0).
        /// </summary>
        public enum NetworkType
        {
            None = -1,
            Mobile = 0,
            Wifi = 1,
            Unknown = 99,
            Cellular = Mobile,
        };

        public const int MAX_NETWORK_STRENGTH = 100;

        public static NetworkType GetCurrentNetworkType() {
            if (Application.isEditor) {
                return NetworkType.None;
            }

            return (NetworkType)GoogleHandler.GetCurrentNetworkType();
        }

        public static string GetMobileNetworkType() {
            if (Application.isEditor) {
                return "Unknown";
            }

            return GoogleHandler.GetMobileNetworkType();
        }

        public static int GetNetworkStrength() {
            int strength = 0;
            if (Application.isEditor) {
                return 0;
            }

            strength = GoogleHandler.GetNetworkLevel();
            // Caps the level at 100; for example, 130 becomes 100, while negative values pass
            // through unchanged.
            return Math.Min(strength, MAX_NETWORK_STRENGTH);
        }

        public static bool IsNetworkConnected() {
            if (Application.isEditor) {
                return false;
            }

            return GoogleHandler.IsNetworkConnected();
        }

        public static void SetActivateReceiver( bool _isActive )
        {
            if (Application.isEditor)
            {
                return;
            }

            GoogleHandler.SetActivateReceiver( _isActive );
        }
    }
}
