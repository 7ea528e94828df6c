/*
 * Reads and writes one decimal as the 16 bytes BinaryWriter uses for it, returning the value and
 * also storing it in the ref argument.
 */
using System;
using System.IO;

namespace RenvoTec
{
    public class DecimalSrzExtender : ISerializationTypeExtender<Decimal>
    {
        public Decimal FromBinStream(BinaryReader aBinReader, ref Decimal aValue)
        {
            aValue = aBinReader.ReadDecimal();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Decimal aValue)
        {
            aBinWriter.Write(aValue);
        }
    }
}
