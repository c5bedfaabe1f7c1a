/*
 * Loads a CSV of clear-stage dialog lines into a static table keyed by Filtering_Num, where each
 * key holds an ordered list of dialog and region entries. Get returns the dialog lines for one key
 * and region in file order, or an empty array for an unknown key. Load clears the whole table
 * before reading, so a later Load replaces earlier data rather than adding to it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Assets.Script.Engine
{
    public static class ClearStageDialogTable
    {
        private const string Filtering_Num = "Filtering_Num";
        private const string Dialog = "Dialog";
        private const string Region_Num = "Region_Num";

        /// <summary>
        /// Builds a new array on each access, so callers may change the result freely.
        /// </summary>
        public static string[] ColumnNames
        {
            get
            {
                return new string[] { Filtering_Num,
				Dialog ,
				Region_Num ,
			};
            }
        }

        public class ClearStageDialog
        {
            private readonly List<Element> m_elements = new List<Element>();

            public ClearStageDialog()
            {
            }

            public void Add(string dialog, int regionNum)
            {
                m_elements.Add(new Element(dialog, regionNum));
            }

            /// <summary>
            /// Returns the dialogs whose region matches, in insertion order; the array is empty
            /// when none match.
            /// </summary>
            public string[] Get(int regionNum)
            {
                var query = from element in m_elements
                            where element.RegionNum == regionNum
                            select element.Dialog;

                return query.ToArray();
            }

            public class Element
            {
                public Element(
                    string dialog,
                    int regionNum)
                {
                    Dialog = dialog;
                    RegionNum = regionNum;
                }

                public int RegionNum { get; private set; }

                private string _Dialog;
                /// <summary>
                /// Substitutions are applied on every read, not at load time, so the stored text
                /// stays raw.
                /// </summary>
                public string Dialog
                {
                    get
                    {
                        return Util.ReplaceCommonSubstitutions(_Dialog);
                    }
                    private set
                    {
                        _Dialog = value;
                    }
                }
            }
        }

        private static readonly Dictionary<int, ClearStageDialog> elements = new Dictionary<int, ClearStageDialog>();

        /// <summary>
        /// Rows sharing a Filtering_Num are appended to one ClearStageDialog in file order, and a
        /// row without Dialog text stores an empty string.
        /// </summary>
        public static void Load(Stream stream)
        {
            elements.Clear();

            var data = CSVLoader.Load(stream, ',');
            for (var i = 0; i < data.RowCount; ++i)
            {
                var row = data.GetRow(i);

                var filteringNum = row.GetInt(Filtering_Num);
                if (!elements.ContainsKey(filteringNum))
                    elements.Add(filteringNum, new ClearStageDialog());

                elements[filteringNum].Add(row.SafeGetString(Dialog, string.Empty),
                                    row.GetInt(Region_Num));
            }
        }

        /// <summary>
        /// An unknown filteringNum yields an empty array rather than null or an exception.
        /// </summary>
        public static string[] Get(int filteringNum, int regionNum)
        {
            if (!elements.ContainsKey(filteringNum))
                return new string[0];
            return elements[filteringNum].Get(regionNum);
        }

        public static void Clear()
        {
            elements.Clear();
        }
    }
}
