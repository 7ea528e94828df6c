/*
 * Reads and writes one float as four bytes, returning the value read and also storing it in the
 * ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class SingleSrzExtender : ISerializationTypeExtender<Single>
    {
        public Single FromBinStream(BinaryReader aBinReader, ref Single aValue)
        {
            aValue = aBinReader.ReadSingle();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Single aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
