/*
 * Reads and writes values of one type as object; CreateArray builds an Array of a requested length
 * for that type.
 */
using System;

namespace ServerLibrary.Packets
{
    public interface ITypeIO
    {
        object Read(Reader reader);

        void Write(Writer writer, object value);

        Array CreateArray(int length);
    }
}
