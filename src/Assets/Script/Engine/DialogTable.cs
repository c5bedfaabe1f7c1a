/*
 * Keeps dialog rows from a comma-separated table in two static maps: one by ID and one by group
 * ID. Load clears both maps and then fills them row by row. Get and GetByGroupID read from them,
 * returning empty results for unknown keys. DialogInfo applies Util.ReplaceCommonSubstitutions to
 * its text each time it is read.
 */
using System.Collections.Generic;
using System.IO;

namespace Assets.Script.Engine
{
    public static class DialogTable
    {
        // 테이블의 헤더명들을 상수로 가지고 있습니다. 
        private const string ID = "ID";
        private const string GroupID = "GroupID";
        private const string Dialog = "Dialog";
        private const string NPCName = "NPCName";

        // Look-Up 테이블 데이터입니다. 
        private static readonly Dictionary<int, DialogInfo> elements = new Dictionary<int, DialogInfo>();
        private static readonly Dictionary<int, List<DialogInfo>> elementsByGroupID = new Dictionary<int, List<DialogInfo>>();

        public static string[] ColumnNames
        {
            // A new array is built on each read, so callers cannot change the stored names.
            get { return new[] {ID, GroupID, Dialog, NPCName}; }
        }

        public static void Load(Stream stream)
        {
            // 로딩 전 혹시 모를 데이터 초기화 추가.
            elements.Clear();
            elementsByGroupID.Clear();

            // 로딩용 파일 스트림을 파싱해 메모리로 읽어들입니다. 
            var csvData = CSVLoader.Load(stream, ',');
            for (var i = 0; i < csvData.RowCount; i++)
            {
                var row = csvData.GetRow(i);

                var id = row.GetInt(ID);
                var groupID = row.GetInt(GroupID);
                var info = new DialogInfo(id, groupID, row.SafeGetString(Dialog, string.Empty), row.SafeGetString(NPCName, string.Empty));

                // When two rows share an ID, the first one stays in the ID map, while the later
                // one still goes into its group.
                bool exist = elements.ContainsKey(id);
                if (!exist)
                {
                    elements.Add(id, info);
                }

                if (!elementsByGroupID.ContainsKey(groupID))
                {
                    elementsByGroupID.Add(groupID, new List<DialogInfo>());
                }
                // Group lists keep every row in file order, so a group's array follows the table's
                // order.
                elementsByGroupID[groupID].Add(info);
            }
        }

        public static DialogInfo Get(int id)
        {
            // An unknown ID yields a new empty DialogInfo instead of null, with index and group 0.
            if (!elements.ContainsKey(id))
                return new DialogInfo();

            return elements[id];
        }

        public static DialogInfo[] GetByGroupID(int groupID)
        {
            if (!elementsByGroupID.ContainsKey(groupID))
                return new DialogInfo[0];
            // ToArray returns a copy, so changes to the array do not affect the stored list.
            return elementsByGroupID[groupID].ToArray();
        }

        public static void Clear()
        {
            elements.Clear();
            elementsByGroupID.Clear();
        }

        /// <summary>
        /// Desc and NPCName return substituted text on every read, while the raw strings are kept;
        /// the NPC name can only be set through the constructor.
        /// </summary>
        public class DialogInfo
        {
            public int Index;
            public int GroupID;
            private string _Desc;
            private string _NPCName;  // NPC 이름

            public DialogInfo()
            {
            }

            public DialogInfo(int index, int groupID, string desc, string npcName)
            {
                Index = index;
                GroupID = groupID;
                Desc = desc;
                _NPCName = npcName;
            }

            public string Desc
            {
                get { return Util.ReplaceCommonSubstitutions(_Desc); }
                set { _Desc = value; }
            }

            public string NPCName
            {
                get { return Util.ReplaceCommonSubstitutions(_NPCName); }
            }
        }
    }
}
