using System.IO;

namespace RenvoTec
{
    /// <summary>
    /// Hands the stream to the object itself, for any T that implements IDravatroSerializable;
    /// reading fills the caller's object.
    /// </summary>
    public class SelfSupportedSrzExtender<T> : ISerializationTypeExtender<T>
    {
        public T FromBinStream(BinaryReader aBinReader, ref T aValue)
        {
            ((IDravatroSerializable)aValue).FromBinStream(aBinReader);
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, T aValue)
        {
            ((IDravatroSerializable)aValue).ToBinStream(aBinWriter);
        }
    }
}
