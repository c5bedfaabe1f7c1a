/*
 * ITypeIO for user-defined classes and structs. Reading and writing go to a CustomSerializer that
 * is built once for each type, and arrays are created with the exact element type.
 */
using System;

namespace ServerLibrary.Packets
{
    public class UserTypeIO : ITypeIO
    {
        #region Members

        private readonly CustomSerializer m_serializer;
        private readonly Type m_type;

        #endregion

        public UserTypeIO(Type type)
        {
            this.m_type = type;
            this.m_serializer = new CustomSerializer(type);
        }

        #region ITypeIO member

        public object Read(Reader reader)
        {
            return this.m_serializer.Read(reader);
        }

        public void Write(Writer writer, object value)
        {
            this.m_serializer.Write(value, writer);
        }

        public System.Array CreateArray(int length)
        {
            // The array is typed to the user type, so ArrayTypeIO can store each object it reads
            // with SetValue.
            return Array.CreateInstance(this.m_type, length);
        }

        #endregion
    }
}
