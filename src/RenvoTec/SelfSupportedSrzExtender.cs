using System.IO;

namespace RenvoTec
{
    /// <summary>
    /// Hands the stream to the object itself; reading fills the caller's object.
    /// </summary>
    public class SelfSupportedSrzExtender : ISerializationTypeExtender<IDravatroSerializable>
    {
        public IDravatroSerializable FromBinStream(BinaryReader aBinReader, ref IDravatroSerializable aValue)
        {
            aValue.FromBinStream(aBinReader);
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, IDravatroSerializable aValue)
        {
            aValue.ToBinStream(aBinWriter);
        }
    }
}
