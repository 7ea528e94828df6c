/*
 * Writes a Color as four floats, r, g, b then a, 16 bytes in all; the four ReadSingle arguments
 * are evaluated left to right, which matches that order.
 */
using System;
using System.IO;
using UnityEngine;

namespace RenvoTec
{
    public class ColorSrzExtender : ISerializationTypeExtender<Color>
    {
        public Color FromBinStream(BinaryReader aBinReader, ref Color aValue)
        {
            aValue = new Color(aBinReader.ReadSingle(), aBinReader.ReadSingle(), aBinReader.ReadSingle(), aBinReader.ReadSingle());
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Color aValue)
        {
            aBinWriter.Write(aValue.r); aBinWriter.Write(aValue.g); aBinWriter.Write(aValue.b); aBinWriter.Write(aValue.a);
        }
    }
}
