/*
 * Stores a Vector3 as three four-byte floats, x, y then z, twelve bytes in all, and reads them
 * back in the same order.
 */
using System;
using System.IO;
using UnityEngine;

namespace RenvoTec
{
    public class Vector3SrzExtender : ISerializationTypeExtender<Vector3>
    {
        public Vector3 FromBinStream(BinaryReader aBinReader, ref Vector3 aValue)
        {
            // Left-to-right argument evaluation maps the three reads to x, y and z.
            aValue = new Vector3(aBinReader.ReadSingle(), aBinReader.ReadSingle(), aBinReader.ReadSingle());
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Vector3 aValue)
        {
            aBinWriter.Write(aValue.x); aBinWriter.Write(aValue.y); aBinWriter.Write(aValue.z);
        }
    }
}
