/*
 * Reads and writes one double as eight bytes, returning the value read and also storing it in the
 * ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class DoubleSrzExtender : ISerializationTypeExtender<Double>
    {
        public Double FromBinStream(BinaryReader aBinReader, ref Double aValue)
        {
            aValue = aBinReader.ReadDouble();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Double aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
