/*
 * Reads and writes one 64-bit signed integer as eight bytes, returning the value read and also
 * storing it in the ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class Int64SrzExtender : ISerializationTypeExtender<Int64>
    {
        public Int64 FromBinStream(BinaryReader aBinReader, ref Int64 aValue)
        {
            aValue = aBinReader.ReadInt64();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Int64 aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
