/*
 * Stores a Vector2 as two four-byte floats, x then y, and reads them back in that order.
 */
using System;
using System.IO;
using UnityEngine;

namespace RenvoTec
{
    public class Vector2SrzExtender : ISerializationTypeExtender<Vector2>
    {
        public Vector2 FromBinStream(BinaryReader aBinReader, ref Vector2 aValue)
        {
            // Arguments are evaluated left to right, so the first float read becomes x.
            aValue = new Vector2(aBinReader.ReadSingle(), aBinReader.ReadSingle());
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Vector2 aValue)
        {
            aBinWriter.Write(aValue.x); aBinWriter.Write(aValue.y);
        }
    }
}
