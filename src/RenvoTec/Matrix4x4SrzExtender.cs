/*
 * Writes the 16 floats of a Matrix4x4 in the order of its single index and reads them back into
 * the caller's matrix by the same index, so both sides agree on element order.
 */
using System.IO;
using UnityEngine;

namespace RenvoTec
{
    public class Matrix4x4SrzExtender : ISerializationTypeExtender<Matrix4x4>
    {
        public Matrix4x4 FromBinStream(BinaryReader aBinReader, ref Matrix4x4 aValue)
        {
            for (int i = 0; i < 16; i++)
                aValue[i] = aBinReader.ReadSingle();
            return aValue;
        }

        public void ToBinStream(BinaryWriter aBinWriter, Matrix4x4 aValue)
        {
            for (int i = 0; i < 16; i++)
                aBinWriter.Write(aValue[i]);
        }
    }
}
