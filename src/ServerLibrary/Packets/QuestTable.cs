/*
 * Parses quest rows from a CSV stream into a static table of QuestInfo keyed by quest ID, plus an
 * index of quest IDs grouped by required level; both dictionaries are shared by every caller.
 * LoadForServer opens the data file relative to the executing assembly's directory and passes the
 * stream to Load. Get and GetNextQuestIDs read the two dictionaries, and Clear must run before any
 * reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace ServerLibrary.Packets
{
    public static class QuestTable
    {
        /// <summary>
        /// Combined with the assembly's directory, so the file lies two directory levels above the
        /// binaries.
        /// </summary>
        private const String ServerFilePath = "../../data/QuestTable.csv";
        /// <summary>
        /// Add in Load throws ArgumentException when a row repeats an ID already loaded.
        /// </summary>
        private static readonly Dictionary<QuestID, QuestInfo> m_table = new Dictionary<QuestID, QuestInfo>();
        private static readonly Dictionary<Level, List<QuestID>> m_questsAtLevel = new Dictionary<Level, List<QuestID>>();

        public static void LoadForServer()
        {
            var directoryPath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
            var filePath = Path.Combine( directoryPath, ServerFilePath );

            using( var fileStream = File.OpenRead( filePath ) )
            {
                Load( fileStream );
            }
        }

        public static void Load(Stream stream)
        {
            // MapID, RewardGold, RewardItems and RewardExp are read through SafeGetString with
            // fallback text "-1", "0", empty and "0"; the other columns use GetString.
            var data = CSVLoader.Load( stream, ',' );

            foreach( var row in data )
            {
                var questID = QuestID.Parse( row.GetString( "ID" ) );
                var name = row.GetString( "Name" );
                var mapID = MapID.Parse( row.SafeGetString( "MapID", "-1" ) );
                var requiredLevel = Level.Parse( row.GetString( "RequiredLevel" ) );
                var imagePath = row.GetString( "ImagePath" );
                var missions = row.GetString( "Missions" );
                var rewardGold = Gold.Parse( row.SafeGetString( "RewardGold", "0" ) );
                var rewardItems = row.SafeGetString( "RewardItems", String.Empty );
                var rewardExp = Exp.Parse( row.SafeGetString( "RewardExp", "0" ) );

                var questInfo = new QuestInfo( questID, name, mapID, requiredLevel, imagePath, ParseMissions( missions ), rewardGold, ParseRewardItems( rewardItems ), rewardExp );
                // A failing row stops the load, leaving earlier rows in m_table and the level
                // index not built.
                m_table.Add( questID, questInfo );
            }

            // Runs over every entry in m_table, so loading new IDs without Clear would add the
            // earlier quests to their level lists a second time.
            foreach( var questInfo in m_table.Values )
            {
                List<QuestID> list;
                if( !m_questsAtLevel.TryGetValue( questInfo.RequiredLevel, out list ) )
                {
                    list = new List<QuestID>();
                    m_questsAtLevel.Add( questInfo.RequiredLevel, list );
                }

                list.Add( questInfo.ID );
            }
        }

        /// <summary>
        /// Empty text gives an empty array; otherwise each parenthesised group becomes one
        /// MissionInfo, and text between groups is ignored.
        /// </summary>
        private static MissionInfo[] ParseMissions( String missionsString )
        {
            var missionInfoList = new List<MissionInfo>();

            if( missionsString == String.Empty )
            {
                return missionInfoList.ToArray();
            }

            // Parentheses are outside the character class, so groups cannot nest and each match
            // captures one mission's fields as find.
            var r = new Regex( @"\((?<find>(\w|\s|[!#$%&'*+,./:;<=>?@\^_`{|}~-])+)\)" );
            var matches = r.Matches( missionsString );
            for( int i = 0; i < matches.Count; ++i )
            {
                // Fields are type name, monster ID, count and description: (Name,101,5,Hunt),
                // where Name must be a MissionType member, gives ID 101, count 5 and desc Hunt.
                // Text after a fourth comma is dropped, so descriptions cannot hold commas, and
                // fewer than four fields throws IndexOutOfRangeException.
                var arg = matches[ i ].Groups[ "find" ].Value.Split( new char[] { ',' } );
                var missionType = (MissionType)Enum.Parse( typeof( MissionType ), arg[ 0 ] );
                var catchMonsterId = Int32.Parse( arg[ 1 ] );
                var catchMonsterCount = Int32.Parse( arg[ 2 ] );
                var missionDesc = arg[ 3 ];
                var missionInfo = new MissionInfo( missionType, catchMonsterId, catchMonsterCount, missionDesc );
                missionInfoList.Add( missionInfo );
            }

            return missionInfoList.ToArray();
        }

        /// <summary>
        /// Comma-separated item IDs, each optionally followed by x and a count: "1001x3,1002"
        /// yields item 1001 with count 3 and item 1002 with count 1.
        /// </summary>
        private static RewardItemInfo[] ParseRewardItems( String rewardItemsString )
        {
            var result = new List<RewardItemInfo>();

            if( rewardItemsString == String.Empty )
            {
                return result.ToArray();
            }

            var arg = rewardItemsString.Split( new char[] { ',' } );
            foreach( var each in arg )
            {
                ItemTableID itemTableId;
                ushort count = 1;
                var splited = each.Split( new char[] { 'x' } );
                // Only a single lowercase x separates ID and count; an entry with two x characters
                // falls to the else branch, where Int32.Parse throws FormatException, as it does
                // for an empty entry left by a trailing comma.
                if( splited.Length == 2 )
                {
                    itemTableId = new ItemTableID( Int32.Parse( splited[ 0 ] ) );
                    // Counts above 65535 throw OverflowException.
                    count = UInt16.Parse( splited[ 1 ] );
                }
                else
                {
                    itemTableId = new ItemTableID( Int32.Parse( each ) );
                }

                result.Add( new RewardItemInfo( itemTableId, count ) );
            }

            return result.ToArray();
        }

        /// <summary>
        /// Throws KeyNotFoundException for an ID that was not loaded.
        /// </summary>
        public static QuestInfo Get(QuestID id)
        {
            return m_table[ id ];
        }

        /// <summary>
        /// Load adds to both dictionaries rather than replacing them, so a reload needs this first.
        /// </summary>
        public static void Clear()
        {
            m_table.Clear();
            m_questsAtLevel.Clear();
        }

        /// <summary>
        /// Gathers quests whose required level lies above fromLevel and up to toLevel: from 3 to 5
        /// it returns the level 4 quests, then the level 5 quests, and it returns nothing when
        /// toLevel is not above fromLevel.
        /// </summary>
        public static QuestID[] GetNextQuestIDs( Level fromLevel, Level toLevel )
        {
            var result = new List<QuestID>();

            for( int level = fromLevel.RawValue +1; level <= toLevel.RawValue; level += 1 )
            {
                var key = new Level( level );
                List<QuestID> questIds;
                if( m_questsAtLevel.TryGetValue( key, out questIds ) )
                {
                    result.AddRange( questIds );
                }
            }

            return result.ToArray();
        }

        public class QuestInfo
        {
            public QuestID ID;
            public String Name;
            public MapID MapID;
            public Level RequiredLevel;
            public String ImagePath;
            public MissionInfo[] Missions;
            public Gold RewardGold;
            public RewardItemInfo[] RewardItems;
            public Exp RewardExp;

            public QuestInfo( QuestID id, String name, MapID mapID, Level requiredLevel, String imagePath, MissionInfo[] missions, Gold rewardGold, RewardItemInfo[] rewardItems, Exp rewardExp )
            {
                this.ID = id;
                this.Name = name;
                this.MapID = mapID;
                this.RequiredLevel = requiredLevel;
                this.ImagePath = imagePath;
                this.Missions = missions;
                this.RewardGold = rewardGold;
                this.RewardItems = rewardItems;
                this.RewardExp = rewardExp;
            }

            public QuestInfo()
            {
            }

            /// <summary>
            /// Joins mission descriptions with newlines: descriptions A and B give "A\nB", and an
            /// empty Missions array gives an empty string.
            /// </summary>
            public String GetDesc()
            {
                // Set true once the first description is appended, so only later descriptions get
                // a newline in front.
                var first = false;
                var result = String.Empty;
                foreach( var each in this.Missions )
                {
                    if( first )
                    {
                        result += "\n";
                    }

                    first = true;
                    result += each.Desc;
                }

                return result;
            }
        }

        /// <summary>
        /// One mission from a parenthesised group: type, monster class ID, required count and text.
        /// </summary>
        public class MissionInfo
        {
            public MissionType MissionType;
            public Int32 CatchMonsterClassID;
            public Int32 CatchMonsterCount;
            public String Desc;

            public MissionInfo( MissionType missionType, Int32 catchMonsterClassId, Int32 catchMonsterCount, String desc )
            {
                this.MissionType = missionType;
                this.CatchMonsterClassID = catchMonsterClassId;
                this.CatchMonsterCount = catchMonsterCount;
                this.Desc = desc;
            }
        }
    }
}
