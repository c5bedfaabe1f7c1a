/*
 * Maps a CLR type to the ITypeIO handler that reads and writes it, builds each handler once, and
 * caches it in a static dictionary. The array, enum and packet handlers call back into Create, so
 * one call can add several cache entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public static class TypeIOFactory
    {
        public static Dictionary<Type, ITypeIO> m_typeIOs;

        public static ITypeIO Create(Type t)
        {
            if (m_typeIOs == null)
            {
                m_typeIOs = new Dictionary<Type, ITypeIO>();
            }

            ITypeIO result;

            if (m_typeIOs.TryGetValue(t, out result))
            {
                return result;
            }

            // Scalar, string and Vector3 checks come first. An unlisted scalar such as double,
            // char or uint fails every branch and ends in the exception below.
            if (t == typeof(int))
            {
                result = new IntTypeIO();
            }
            else if (t == typeof(ushort))
            {
                result = new UInt16TypeIO();
            }
            else if (t == typeof(sbyte))
            {
                result = new SByteTypeIO();
            }
            else if (t == typeof(byte))
            {
                result = new ByteTypeIO();
            }
            else if (t == typeof(long))
            {
                result = new Int64TypeIO();
            }
            else if (t == typeof(bool))
            {
                result = new BoolTypeIO();
            }
            else if (t == typeof(float))
            {
                result = new FloatTypeIO();
            }
            else if (t == typeof(string))
            {
                result = new StringTypeIO();
            }
            else if (t == typeof(Vector3))
            {
                result = new Vector3TypeIO();
            }
            else if (t == typeof(short))
            {
                result = new ShortTypeIO();
            }
            else if (typeof(IPacket).IsAssignableFrom(t))
            {
                // This test comes before the IsClass branch, so packet classes nest as whole
                // packets through PacketTypeIO instead of going to UserTypeIO.
                result = new PacketTypeIO(t);
            }
            else if (t.IsArray)
            {
                // Arrays are classes too, so this branch must stay ahead of the IsClass branch.
                result = new ArrayTypeIO(t.GetElementType());
            }
            else if (t.IsEnum)
            {
                // Enums are non-primitive value types and would otherwise reach UserTypeIO.
                result = new EnumTypeIO(t);
            }
            // 명시하지 않은 UserType인 CreatureInfo 가 있기 때문에 제외 처리 했습니다.
            else if (t.IsClass || (t.IsValueType && !t.IsPrimitive))
            {
                result = new UserTypeIO(t);
            }

            if (result == null)
            {
                string message = "Not Implemented TypeIO. for Type : " + t.Name;
                Debug.LogError(message);
                throw new Exception(message);
            }

            // The entry is added after the handler is built, so nested Create calls made during
            // construction are cached first; building int[], for example, caches int first.
            m_typeIOs.Add(t, result);

            return result;
        }
    }
}
