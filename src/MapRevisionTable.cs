/*
 * Adjusts a player's offence and defence for a map, using a CSV table. The constructor keeps, in
 * file order, the rows whose Map_Seq equals the given map. Adjust picks one of those rows by group
 * ID and replaces any modifiers it attached to that player earlier with new percent modifiers. It
 * also caps defence when the result exceeds the row's maximum.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class MapRevisionTable
{
    private const string _Map_Seq = "Map_Seq";
    private const string _RecommendLevel = "RecommendLevel";

    /// <summary>
    /// Indexed directly by groupID, so group 0 is the first matching row; an index past the
    /// matching rows throws.
    /// </summary>
    private readonly List<RecommendInfo> m_recommendInfos = new List<RecommendInfo>();
    /// <summary>
    /// One modifier handle per player NetID in each map, disposed before it is replaced.
    /// </summary>
    private readonly Dictionary<NetID, IAttachValueHandle> m_offenceHandle = new Dictionary<NetID, IAttachValueHandle>();
    private readonly Dictionary<NetID, IAttachValueHandle> m_defenceHandle = new Dictionary<NetID, IAttachValueHandle>();

    public MapRevisionTable(TextAsset tableFile, int mapSeq)
    {
        using (MemoryStream memoryStream = new MemoryStream(tableFile.bytes))
        {
            CSVData csvData = CSVLoader.Load(memoryStream);

            foreach (CSVRow row in csvData)
            {
                int tableValue = row.GetInt(_Map_Seq);

                if(tableValue != mapSeq) continue;

                int recommandLevel = row.GetInt(_RecommendLevel);

                var recommendInfo = new RecommendInfo(recommandLevel, row);

                m_recommendInfos.Add(recommendInfo);

            }
        }
    }

    public void Adjust(CreatureScript player, int groupID)
    {
        NetID id = player.NetID;
        // Earlier handles are disposed first so that repeated Adjust calls for the same player do
        // not stack.
        if (m_offenceHandle.ContainsKey(id))
        {
            m_offenceHandle[id].Dispose();
            m_offenceHandle.Remove(id);
        }
        if (m_defenceHandle.ContainsKey(id))
        {
            m_defenceHandle[id].Dispose();
            m_defenceHandle.Remove(id);
        }

        int attackOffset;
        int defendOffset;
        int defendMax;
        // The chosen row computes both percent offsets and the defence cap from the player's
        // stats.
        m_recommendInfos[groupID].AdjustMapRecommandGap(player.Stat, out attackOffset, out defendOffset, out defendMax);
        m_offenceHandle.Add(id, player.Stat.TotalOffence.AddIntPercent(attackOffset));
        m_defenceHandle.Add(id, player.Stat.TotalDefence.AddIntPercent(defendOffset));

        // When the adjusted defence is over the cap, the percent handle is swapped for an overlap
        // that holds the total at the cap; a later Adjust disposes it, so base defence and the
        // other modifiers come back.
        if (player.Stat.TotalDefence.Int > defendMax)
        {
            m_defenceHandle[id].Dispose();
            m_defenceHandle[id] = player.Stat.TotalDefence.StackIntOverlap(defendMax);
        }

        // ReSharper disable once InconsistentNaming
        System.Text.StringBuilder __debugText = new System.Text.StringBuilder();

        __debugText.AppendLine(string.Format("- Adjusted Offence : {0}", player.Stat.FinalOffenceValue));
        __debugText.AppendLine(string.Format("- Adjusted Defence : {0}", player.Stat.FinalDefenceValue));
    }

    public Level GetCreatureLevel(int groupID)
    {
        // Uses the same indexing as Adjust, so groupID must fall within the matching rows.
        return m_recommendInfos[groupID].CreatureLevel;
    }
}
