/*
 * Writes a UInt64 as BinaryWriter's eight little-endian bytes and reads it back the same way.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class UInt64SrzExtender : ISerializationTypeExtender<UInt64>
    {
        public UInt64 FromBinStream(BinaryReader aBinReader, ref UInt64 aValue)
        {
            // The read value fills aValue and is also returned.
            aValue = aBinReader.ReadUInt64();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, UInt64 aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
