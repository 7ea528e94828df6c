/*
 * Reads and writes one unsigned byte; the value read goes both into the ref argument and into the
 * return value.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class ByteSrzExtender : ISerializationTypeExtender<Byte>
    {
        public Byte FromBinStream(BinaryReader aBinReader, ref Byte aValue)
        {
            aValue = aBinReader.ReadByte();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Byte aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
