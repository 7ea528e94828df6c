/*
 * Writes a bool as BinaryWriter's one byte and reads it back, storing the result both in the ref
 * argument and in the return value.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class BooleanSrzExtender : ISerializationTypeExtender<Boolean>
    {
        public Boolean FromBinStream(BinaryReader aBinReader, ref Boolean aValue)
        {
            aValue = aBinReader.ReadBoolean();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Boolean aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
