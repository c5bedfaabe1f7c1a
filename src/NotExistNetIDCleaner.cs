/*
 * Removes event sockets whose receiver net ID is zero or negative. It also finds every container
 * in the scene that holds sockets, and collects the net IDs present there. CleaningAll scans the
 * whole scene for IEventReceiverContainer scripts, while the list overload takes prepared pairs.
 * Both build the ID set once and then call the per-container Cleaning for each container.
 */
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

public static class EventReceiverSocketsCleaner
{
    public static EventReceiveSocket[] Cleaning(this EventReceiveSocket[] before)
    {
        if (before == null)
        {
            return before;
        }

        var hasInvalid = false;
        for (int i = 0; i < before.Length; i++)
        {
            if (before[i].m_receiverNetID <= 0)
            {
                hasInvalid = true;
                break;
            }
        }

        // When nothing is invalid, the same array is returned and no new one is allocated.
        if (hasInvalid == false)
        {
            return before;
        }

        // Valid sockets keep their original order in the new array.
        var after = new List<EventReceiveSocket>();
        for (int i = 0; i < before.Length; i++)
        {
            if (before[i].m_receiverNetID > 0)
            {
                after.Add(before[i]);
            }
        }
        return after.ToArray();
    }
}

public static class NotExistNetIDCleaner
{
    public static void CleaningAll(bool checkBg, bool checkLevel)
    {
        var checker = GetNetIdExistChecker(checkBg, checkLevel);
        var receiverArray = Util.FindObjectsOfTypeInScene<MonoBehaviour>();
        foreach (var receiver in receiverArray)
        {
            var receiverContainer = receiver as IEventReceiverContainer;
            if (receiverContainer == null)
            {
                continue;
            }

            Cleaning(receiverContainer, receiver, checker, checkBg, checkLevel);
        }
    }

    public static void Cleaning(List<KeyValuePair<IEventReceiverContainer, MonoBehaviour>> pairs, bool checkBg, bool checkLevel)
    {
        var checker = GetNetIdExistChecker(checkBg, checkLevel);

        foreach (var pair in pairs)
        {
            Cleaning(pair.Key, pair.Value, checker, checkBg, checkLevel);
        }
    }

    private static HashSet<int> GetNetIdExistChecker(bool checkBg, bool checkLevel)
    {
        // Collects raw net ID values. BG IDs are collected when checkBg is set and level IDs when
        // checkLevel is set. A value seen twice is logged as an error with its GameObject and kept
        // once.
        var checker = new HashSet<int>();
        var netIdScripts = Util.FindObjectsOfTypeInScene<NetIDScript>();
        foreach (var netidScript in netIdScripts)
        {
            // Invalid IDs are never added to the set.
            if (netidScript.NetID == NetID.Invalid)
            {
                continue;
            }

            if (checkBg)
            {
                if (netidScript.NetID.IsBg == true)
                {
                    if (checker.Contains(netidScript.NetID.RawValue))
                    {
                        var message = string.Format("[NetID Cleaning] netid {0} receiver is already exsit", netidScript.NetID.RawValue);
                        UnityEngine.Debug.LogError(message, netidScript.gameObject);
                    }
                    else
                    {
                        checker.Add(netidScript.NetID.RawValue);
                    }
                }
            }

            if (checkLevel)
            {
                if (netidScript.NetID.IsLevel == true)
                {
                    if (checker.Contains(netidScript.NetID.RawValue))
                    {
                        var message = string.Format("[NetID Cleaning] netid {0} receiver is already exsit", netidScript.NetID.RawValue);
                        UnityEngine.Debug.LogError(message, netidScript.gameObject);
                    }
                    else
                    {
                        checker.Add(netidScript.NetID.RawValue);
                    }
                }
            }
        }
        return checker;
    }

    private static void Cleaning(IEventReceiverContainer container, MonoBehaviour script, HashSet<int> netIdExistChecker, bool checkBg, bool checkLevel)
    {
    }
}
