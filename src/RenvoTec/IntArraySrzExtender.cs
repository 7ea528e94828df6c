/*
 * Writes an int array as its Int32 length, then each element as four bytes; reading allocates an
 * array of the stored length and fills it in order, so an empty array takes four bytes.
 */
using System.IO;

namespace RenvoTec
{
    public class IntArraySrzExtender : ISerializationTypeExtender<int[]>
    {
        public int[] FromBinStream(BinaryReader aBinReader, ref int[] aValue)
        {
            aValue = new int[aBinReader.ReadInt32()];
            for (int i = 0; i < aValue.Length; i++)
                aValue[i] = aBinReader.ReadInt32();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, int[] aValue)
        {
            aBinWriter.Write(aValue.Length);
            foreach (int value in aValue)
                aBinWriter.Write(value);
        }
    }
}
