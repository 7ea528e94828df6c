/*
 * Reads and writes one signed byte, from -128 to 127, returning the value read and also storing it
 * in the ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class SByteSrzExtender : ISerializationTypeExtender<SByte>
    {
        public SByte FromBinStream(BinaryReader aBinReader, ref SByte aValue)
        {
            aValue = aBinReader.ReadSByte();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, SByte aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
