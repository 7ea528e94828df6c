/*
 * Writes a UInt32 as BinaryWriter's four little-endian bytes and reads it back the same way.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class UInt32SrzExtender : ISerializationTypeExtender<UInt32>
    {
        public UInt32 FromBinStream(BinaryReader aBinReader, ref UInt32 aValue)
        {
            // The read value fills aValue and is also returned.
            aValue = aBinReader.ReadUInt32();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, UInt32 aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
