using ServerLibrary.Packets;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Assets.Script.Engine;

/// <summary>
/// Pet grade table: the upgrade exp each grade needs and the sockets a pet of it has.
/// </summary>
public static class PetGradeTable
{
    private const string _Grade = "Pet_Grade";
    private const string _NeedUpgradeExp = "Need_UpgradeExp";
    private const string _SocketCount = "SocketCount";

    private static Dictionary<GradeType, int> m_dicInfos = new Dictionary<GradeType, int>();
    private static Dictionary<GradeType, int> m_socketCounts = new Dictionary<GradeType, int>();

    public static void Clear()
    {
        m_dicInfos.Clear();
        m_socketCounts.Clear();
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');
        for (int i = 0; i < csvData.RowCount; ++i)
        {
            CSVRow row = csvData.GetRow(i);
            GradeType grade = row.GetEnum<GradeType>(_Grade);
            int exp = row.GetInt(_NeedUpgradeExp);
            // A repeated grade makes Add throw.
            m_dicInfos.Add(grade, exp);
            m_socketCounts.Add(grade, row.SafeGetInt(_SocketCount));
        }
    }

    /// <summary>
    /// Returns 0 for a grade with no row.
    /// </summary>
    public static int GetExp(GradeType type)
    {
        if (m_dicInfos.ContainsKey(type)) return m_dicInfos[type];
        return 0;
    }

    /// <summary>
    /// Most sockets a pet of the grade has; 0 for a grade with no row or no SocketCount.
    /// </summary>
    public static int GetSocketCount(GradeType type)
    {
        if (m_socketCounts.ContainsKey(type)) return m_socketCounts[type];
        return 0;
    }
}
