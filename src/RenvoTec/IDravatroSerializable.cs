using System.IO;

namespace RenvoTec
{
    /// <summary>
    /// A class that writes and reads itself.
    /// </summary>
    public interface IDravatroSerializable
    {
        void ToBinStream(BinaryWriter aBinWriter);
        void FromBinStream(BinaryReader aBinReader);
    }
}
