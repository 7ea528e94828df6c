/*
 * Writes a quaternion as four floats in x, y, z, w order, 16 bytes in all; the four ReadSingle
 * calls in the constructor run left to right, so they return the components in that same order.
 */
using System;
using System.IO;
using UnityEngine;

namespace RenvoTec
{
    public class QuaternionSrzExtender : ISerializationTypeExtender<Quaternion>
    {
        public Quaternion FromBinStream(BinaryReader aBinReader, ref Quaternion aValue)
        {
            aValue = new Quaternion(aBinReader.ReadSingle(), aBinReader.ReadSingle(), aBinReader.ReadSingle(), aBinReader.ReadSingle());
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Quaternion aValue)
        {
            aBinWriter.Write(aValue.x); aBinWriter.Write(aValue.y); aBinWriter.Write(aValue.z); aBinWriter.Write(aValue.w);
        }
    }
}
