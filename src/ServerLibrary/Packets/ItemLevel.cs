/*
 * Wraps a signed byte item level in a struct with value equality, ordering and parsing. It defines
 * no arithmetic.
 */
namespace ServerLibrary.Packets {
  public struct ItemLevel {
    public sbyte m_value;

    public ItemLevel(sbyte id) {
      m_value = id;
    }

    /// <summary>
    /// Invalid holds -1. Because the field is an sbyte, levels can only range from -128 to 127.
    /// </summary>
    public static ItemLevel Invalid = new ItemLevel(-1);

    // for dictionry key
    public override int GetHashCode() {
      return m_value.GetHashCode();
    }
    
    // for dictionary key
    public override bool Equals(object obj) {
      if (!(obj is ItemLevel))
        return false;

      var data = (ItemLevel)obj;
      // Any object that is not an ItemLevel, null included, compares unequal.
      return m_value == data.m_value;
    }

    public override string ToString() {
      return string.Format("ItemLevel: {0}", m_value);
    }

    public int CompareTo(ItemLevel other) {
      return this.m_value.CompareTo(other.m_value);
    }

    public long RawValue {
      // Widened to long on read, although the value still lies between -128 and 127.
      get { return m_value; }
    }

    public static ItemLevel Parse(string s) {
      // sbyte.Parse throws OverflowException outside -128 to 127, so the text "200" fails.
      return new ItemLevel(sbyte.Parse(s));
    }

    public static bool operator ==(ItemLevel lhs, ItemLevel rhs) {
      return lhs.m_value == rhs.m_value;
    }

    public static bool operator !=(ItemLevel lhs, ItemLevel rhs) {
      return !(lhs.m_value == rhs.m_value);
    }
  }
}
