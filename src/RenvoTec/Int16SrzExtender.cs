/*
 * Reads and writes one 16-bit signed integer as two bytes, returning the value read and also
 * storing it in the ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class Int16SrzExtender : ISerializationTypeExtender<Int16>
    {
        public Int16 FromBinStream(BinaryReader aBinReader, ref Int16 aValue)
        {
            aValue = aBinReader.ReadInt16();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Int16 aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
