/*
 * Stores a Vector4 as four four-byte floats, x, y, z then w, sixteen bytes in all, and reads them
 * back in that order.
 */
using System;
using System.IO;
using UnityEngine;

namespace RenvoTec
{
    public class Vector4SrzExtender : ISerializationTypeExtender<Vector4>
    {
        public Vector4 FromBinStream(BinaryReader aBinReader, ref Vector4 aValue)
        {
            aValue = new Vector4(aBinReader.ReadSingle(), aBinReader.ReadSingle(), aBinReader.ReadSingle(), aBinReader.ReadSingle());
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Vector4 aValue)
        {
            // This write order must match the read order in FromBinStream, or every component
            // lands in the wrong field.
            aBinWriter.Write(aValue.x); aBinWriter.Write(aValue.y); aBinWriter.Write(aValue.z); aBinWriter.Write(aValue.w);
        }
    }
}
