using System.IO;

namespace RenvoTec
{
    /// <summary>
    /// Reads and writes one type to a binary stream; Read must mirror Write.
    /// </summary>
    public interface ISerializationTypeExtender<T>
    {
        T FromBinStream(BinaryReader aBinReader, ref T aValue);
        void ToBinStream(BinaryWriter aBinWriter, T aValue);
    }
}
