/*
 * Leaf ITypeIO handlers that TypeIOFactory picks for single scalar types, Vector3, string and
 * enums. Each Read calls the matching Reader method and returns the value boxed as object. Each
 * Write unboxes the object with a cast and passes it to the matching Writer overload. Each
 * CreateArray returns an array of the exact element type, so ArrayTypeIO can store the boxed
 * elements in it with SetValue. EnumTypeIO is the only class with state: it wraps the handler for
 * the enum's underlying integer type and converts between that integer and the enum.
 */
using System;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class ShortTypeIO : ITypeIO
    {
        public ShortTypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadInt16();
        }

        public void Write(Writer writer, object value)
        {
            // The cast unboxes, so the boxed value must be exactly a short; a boxed int, for
            // example, throws InvalidCastException instead of being narrowed.
            writer.Write((short)value);
        }

        public Array CreateArray(int length)
        {
            // The element type must match what Read returns, because ArrayTypeIO stores each value
            // it reads with Array.SetValue.
            return new short[length];
        }

        #endregion
    }

    /// <summary>
    /// Handles any enum by passing the bytes to the handler for its underlying type, which is int
    /// for an enum declared without a base type.
    /// </summary>
    public class EnumTypeIO : ITypeIO
    {
        #region member

        private readonly Type m_enumType;
        private readonly ITypeIO m_underlyingTypeIO;

        #endregion

        public EnumTypeIO(Type enumType)
        {
            this.m_enumType = enumType;
            // An enum whose underlying type TypeIOFactory does not cover, such as uint, makes this
            // constructor throw.
            var t = Enum.GetUnderlyingType(this.m_enumType);
            this.m_underlyingTypeIO = TypeIOFactory.Create(t);
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            var value = this.m_underlyingTypeIO.Read(reader);
            // Turns the raw number back into the enum type; a number with no named member, such as
            // 7, still becomes an enum value without error.
            return Enum.ToObject(this.m_enumType, value);
        }

        public void Write(Writer writer, object value)
        {
            // The boxed enum is passed unchanged; the underlying handler's cast, for example
            // (int)value, unboxes an enum to its underlying type.
            this.m_underlyingTypeIO.Write(writer, value);
        }

        public Array CreateArray(int length)
        {
            // The array is typed as the enum, not the underlying type, so the enum objects that
            // Read returns can be stored with SetValue.
            return Array.CreateInstance(this.m_enumType, length);
        }

        #endregion
    }

    public class Vector3TypeIO : ITypeIO
    {
        public Vector3TypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadVector3();
        }

        public void Write(Writer writer, object value)
        {
            // Reader.ReadVector3 and Writer.Write(Vector3) decide the component layout; this class
            // only forwards to them.
            writer.Write((Vector3)value);
        }

        public Array CreateArray(int length)
        {
            return new Vector3[length];
        }

        #endregion
    }

    public class IntTypeIO : ITypeIO
    {
        public IntTypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadInt32();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((int)value);
        }

        public Array CreateArray(int length)
        {
            return new int[length];
        }

        #endregion
    }

    public class UInt16TypeIO : ITypeIO
    {
        public UInt16TypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadUInt16();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((ushort)value);
        }

        public Array CreateArray(int length)
        {
            return new ushort[length];
        }

        #endregion
    }

    public class Int64TypeIO : ITypeIO
    {
        public Int64TypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadInt64();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((long)value);
        }

        public Array CreateArray(int length)
        {
            return new long[length];
        }

        #endregion
    }

    public class ByteTypeIO : ITypeIO
    {
        public ByteTypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadByte();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((byte)value);
        }

        public Array CreateArray(int length)
        {
            return new byte[length];
        }

        #endregion
    }

    /// <summary>
    /// Signed and unsigned bytes have separate handlers, so each Read returns exactly the boxed
    /// type that the matching field expects.
    /// </summary>
    public class SByteTypeIO : ITypeIO
    {
        public SByteTypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadSByte();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((sbyte)value);
        }

        public Array CreateArray(int length)
        {
            return new sbyte[length];
        }

        #endregion
    }

    public class BoolTypeIO : ITypeIO
    {
        public BoolTypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadBool();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((bool)value);
        }

        public Array CreateArray(int length)
        {
            return new bool[length];
        }

        #endregion
    }

    public class FloatTypeIO : ITypeIO
    {
        public FloatTypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadFloat();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((float)value);
        }

        public Array CreateArray(int length)
        {
            return new float[length];
        }

        #endregion
    }

    public class StringTypeIO : ITypeIO
    {
        public StringTypeIO()
        {
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return reader.ReadString();
        }

        public void Write(Writer writer, object value)
        {
            writer.Write((string)value);
        }

        public Array CreateArray(int length)
        {
            return new String[length];
        }

        #endregion
    }
}
