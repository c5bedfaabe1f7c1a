using System;
using System.Reflection;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Reads and writes a class or struct field by field: its public instance fields in the order
	/// they are declared, each through the ITypeIO that TypeIOFactory gives for the field's type.
	/// Properties and static fields are not on the wire.
	/// </summary>
	public class CustomSerializer
	{
		private readonly Type m_type;
		private readonly FieldInfo[] m_fields;

		public CustomSerializer(Type type)
		{
			this.m_type = type;
			this.m_fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
			// Reflection does not promise declaration order; the metadata token does.
			Array.Sort(this.m_fields, (lhs, rhs) => lhs.MetadataToken.CompareTo(rhs.MetadataToken));
		}

		public object Read(Reader reader)
		{
			// Boxed, so that the fields of a struct are set on the one copy that is returned.
			object result = Activator.CreateInstance(this.m_type);
			foreach (FieldInfo field in this.m_fields)
			{
				// The serializers are asked for here, not in the constructor, so that a type that
				// holds its own type does not recurse while being built.
				ITypeIO typeIO = TypeIOFactory.Create(field.FieldType);
				field.SetValue(result, typeIO.Read(reader));
			}

			return result;
		}

		public void Write(object value, Writer writer)
		{
			foreach (FieldInfo field in this.m_fields)
			{
				ITypeIO typeIO = TypeIOFactory.Create(field.FieldType);
				typeIO.Write(writer, field.GetValue(value));
			}
		}
	}
}
