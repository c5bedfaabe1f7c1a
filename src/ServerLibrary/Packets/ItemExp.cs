/*
 * Wraps an int item experience value in a struct with value equality, ordering, parsing and
 * addition.
 */
namespace ServerLibrary.Packets {
  public struct ItemExp {
    public int m_value;

    public ItemExp(int id) {
      m_value = id;
    }

    public static ItemExp Invalid = new ItemExp(-1);
    public static ItemExp Zero = new ItemExp(0);

    // for dictionary key
    public override int GetHashCode() {
      // Hashing only the wrapped int keeps hash codes consistent with Equals and ==, which also
      // compare m_value alone.
      return m_value.GetHashCode();
    }

    // for dictionary key
    public override bool Equals(object obj) {
      // Any object that is not an ItemExp compares unequal, including null and a boxed int holding
      // the same number.
      if (!(obj is ItemExp))
        return false;

      var data = (ItemExp)obj;
      return m_value == data.m_value;
    }

    public override string ToString() {
      return string.Format("ItemExp: {0}", m_value);
    }

    public int CompareTo(ItemExp other) {
      return this.m_value.CompareTo(other.m_value);
    }

    public int RawValue {
      get { return m_value; }
    }

    public static ItemExp Parse(string s) {
      // int.Parse throws on text that is not a whole number or that lies outside the int range.
      return new ItemExp(int.Parse(s));
    }

    public static bool operator ==(ItemExp lhs, ItemExp rhs) {
      return lhs.m_value == rhs.m_value;
    }

    public static bool operator !=(ItemExp lhs, ItemExp rhs) {
      return !(lhs.m_value == rhs.m_value);
    }

    public static ItemExp operator +(ItemExp lhs, ItemExp rhs) {
      // C# arithmetic is unchecked by default, so a sum past int.MaxValue wraps to a negative
      // value.
      return new ItemExp(lhs.m_value + rhs.m_value);
    }
  }
}
