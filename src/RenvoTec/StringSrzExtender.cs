/*
 * Writes a string with BinaryWriter's length prefix ahead of its encoded bytes; ReadString reads
 * that prefix to know how many bytes to take.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class StringSrzExtender : ISerializationTypeExtender<String>
    {
        public String FromBinStream(BinaryReader aBinReader, ref String aValue)
        {
            aValue = aBinReader.ReadString();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, String aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
