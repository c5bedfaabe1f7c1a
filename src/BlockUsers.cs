/*
 * Keeps a process-wide map from blocked user id to name, capped at BLOCKED_USER_MAX_COUNT. It
 * stores the map as one id,name line per entry in BlockUsers.dat under Unity's persistent data
 * path. LoadFromData reads the file at most once per run. Set and Remove change the map and raise
 * a dirty flag, and SaveData rewrites the whole file only while that flag is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class BlockUsers
{
    public const int BLOCKED_USER_MAX_COUNT = 50;

    public struct UserInfo
    {
        public long userId;
        public string userName;
    }

    private static readonly string BlockUsersDataPath = Application.persistentDataPath + "/" + "BlockUsers" + ".dat"; 

    private static bool m_loaded = false;
    private static bool g_saveDirty = false;
    private static readonly Dictionary<long, string> m_dicBlockUsers = new Dictionary<long, string>();

    public static int BlockUserCount
    {
        get { return m_dicBlockUsers.Count; }
    }

    public static UserInfo[] GetBlockUsers()
    {
        var iter = m_dicBlockUsers.GetEnumerator();
        var userList = new List<UserInfo>();
       
        while (iter.MoveNext())
        {
            var item = new UserInfo();
            item.userId = iter.Current.Key;
            item.userName = iter.Current.Value;
            userList.Add(item);
        }

        return userList.ToArray();
    }

    public static bool IsBlockUser(long userId)
    {
        return m_dicBlockUsers.ContainsKey(userId);
    }

    public static bool IsValidName(string name)
    {
        return string.IsNullOrEmpty(name) == false;
    }

    /// <summary>
    /// Returns false and changes nothing for a null or empty name, an id already listed, or a full
    /// list. saveNow writes the file immediately instead of waiting for a later SaveData.
    /// </summary>
    public static bool Set(long userId, string userName, bool saveNow = false)
    {
        if(IsValidName(userName) == false)
        {
            return false;
        }

        if (IsBlockUser(userId))
        {
            return false;
        }

        if (m_dicBlockUsers.Count >= BLOCKED_USER_MAX_COUNT)
        {
            return false;
        }

        m_dicBlockUsers.Add(userId, userName);
        g_saveDirty = true;

        if (saveNow)
        {
            SaveData();
        }

        return true;
    }

    /// <summary>
    /// Marks the data dirty even when the id was not listed, so the next SaveData rewrites the file
    /// anyway.
    /// </summary>
    public static void Remove(long userId)
    {
        if (m_dicBlockUsers.ContainsKey(userId))
        {
            m_dicBlockUsers.Remove(userId);
        }

        g_saveDirty = true;
    }

    public static void LoadFromData()
    {
        if (m_loaded)
        {
            return;
        }

        // Set before reading, so a failed or partial load is never retried.
        m_loaded = true;

        Stream stream = null;

        try
        {
            if (File.Exists(BlockUsersDataPath))
            {
                stream = File.OpenRead(BlockUsersDataPath);
                var sr = new StreamReader(stream);

                while (true)
                {
                    if (sr.EndOfStream)
                    {
                        break;
                    }

                    var line = sr.ReadLine();
                    // Splitting into at most two parts keeps commas inside names; for example,
                    // "42,ab,c" gives id 42 and name "ab,c".
                    var data = line.Split(new char[] { ',' }, 2);

                    if (data.Length < 2)
                    {
                        continue;
                    }

                    var userId = 0L;
                    var userName = data[1];

                    if (long.TryParse(data[0], out userId))
                    {
                        // Add throws on an id already in the map, such as a repeated line or one
                        // added by Set before loading. The catch then ends the load and keeps the
                        // entries read so far. Loaded entries do not raise the dirty flag and are
                        // not checked against the cap.
                        m_dicBlockUsers.Add(userId, userName);
                    }
                }
            }
        }
        catch(Exception)
        {
        }
        finally
        {
            if( stream != null )
                stream.Close();
        }
    }

    public static void SaveData()
    {
        if( !g_saveDirty )
            return;

        g_saveDirty = false;

        var saveFile = File.Create(BlockUsersDataPath);
        var sw = new StreamWriter(saveFile);
        var iter = m_dicBlockUsers.GetEnumerator();

        while (iter.MoveNext())
        {
            var line = string.Format("{0},{1}", iter.Current.Key, iter.Current.Value);
            sw.WriteLine(line);
        }

        sw.Flush();
        sw.Close();
    }
}
