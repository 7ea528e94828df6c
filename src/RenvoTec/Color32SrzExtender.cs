/*
 * Writes a Color32 as four bytes in r, g, b, a order; reading passes four ReadByte calls to the
 * constructor, which C# evaluates left to right, so the channels come back in the same order.
 */
using System;
using System.IO;
using UnityEngine;

namespace RenvoTec
{
    public class Color32SrzExtender : ISerializationTypeExtender<Color32>
    {
        public Color32 FromBinStream(BinaryReader aBinReader, ref Color32 aValue)
        {
            aValue = new Color32(aBinReader.ReadByte(), aBinReader.ReadByte(), aBinReader.ReadByte(), aBinReader.ReadByte());
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Color32 aValue)
        {
            aBinWriter.Write(aValue.r); aBinWriter.Write(aValue.g); aBinWriter.Write(aValue.b); aBinWriter.Write(aValue.a);
        }
    }
}
