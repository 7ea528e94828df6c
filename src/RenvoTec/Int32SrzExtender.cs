/*
 * Reads and writes one 32-bit signed integer as four bytes, returning the value read and also
 * storing it in the ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class Int32SrzExtender : ISerializationTypeExtender<Int32>
    {
        public Int32 FromBinStream(BinaryReader aBinReader, ref Int32 aValue)
        {
            aValue = aBinReader.ReadInt32();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Int32 aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
