/*
 * Gives each distinct string a stable index in order of first appearance, and ToArray returns the
 * strings so that array[i] is the string for index i.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServerLibrary.Packets
{
    public class StringIndexer
    {
        private readonly List<string> m_elements;
        private readonly Dictionary<string,int> m_mappingIndices;
        public StringIndexer()
        {
            m_elements = new List<string>();
            m_mappingIndices = new Dictionary<string, int>();
        }

        /// <summary>
        /// A repeated string returns its first index, so adding "a", "b", "a" gives 0, 1, 0; a null
        /// string makes the dictionary throw ArgumentNullException.
        /// </summary>
        public int Add(string str)
        {
            int index;
            if (!m_mappingIndices.TryGetValue(str, out index))
            {
                index = m_elements.Count;
                m_elements.Add(str);
                m_mappingIndices.Add(str, index);
            }
            return index;
        }

        public string[] ToArray()
        {
            return m_elements.ToArray();
        }
    }
}
