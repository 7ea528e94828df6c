/*
 * Reads and writes one 16-bit unsigned integer as two bytes, returning the value read and also
 * storing it in the ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class UInt16SrzExtender : ISerializationTypeExtender<UInt16>
    {
        public UInt16 FromBinStream(BinaryReader aBinReader, ref UInt16 aValue)
        {
            aValue = aBinReader.ReadUInt16();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, UInt16 aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
