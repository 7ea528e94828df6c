/*
 * Reads and writes one char through the encoding of BinaryReader and BinaryWriter, so the number
 * of bytes per char depends on that encoding.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class CharSrzExtender : ISerializationTypeExtender<Char>
    {
        public Char FromBinStream(BinaryReader aBinReader, ref Char aValue)
        {
            aValue = aBinReader.ReadChar();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Char aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
