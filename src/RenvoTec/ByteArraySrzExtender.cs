/*
 * Writes an array as its Int32 length followed by its bytes; reading takes that length first and
 * reads that many bytes into a new array.
 */
using System.IO;

namespace RenvoTec
{
    public class ByteArraySrzExtender : ISerializationTypeExtender<byte[]>
    {
        public byte[] FromBinStream(BinaryReader aBinReader, ref byte[] aValue)
        {
            aValue = aBinReader.ReadBytes(aBinReader.ReadInt32());
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, byte[] aValue)
        {
            aBinWriter.Write(aValue.Length);
            aBinWriter.Write(aValue);
        }
    }
}
