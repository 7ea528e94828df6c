/*
 * Serializes values of one type to and from binary streams by choosing a matching handler once per
 * value type and then forwarding every Read and Write call to it. The static constructor tests the
 * type parameter against fixed primitives, then Unity structs, then byte and int arrays, and last
 * any type implementing IDravatroSerializable. The first match wins, and a type matching none of
 * them throws. After that, Read and Write reach the stored handler directly, with no lookup or
 * branching.
 */
using UnityEngine;
using System;
using System.IO;

namespace RenvoTec
{
    //should be very fast, because it uses Direct Typing
    public class DravatroSerializer<TValue> : DravatroSerializerBase
    {
        /// <summary>
        /// Each closed generic type such as DravatroSerializer&lt;int&gt; has its own copy of this
        /// field, so the handler is picked once per TValue and Read and Write need no type test.
        /// </summary>
        private static ISerializationTypeExtender<TValue> mValSrzTypeExt; 

        /// <summary>
        /// The runtime runs this once per closed type, on first use, before any Read or Write for
        /// that TValue. If it throws, the runtime wraps the exception in a
        /// TypeInitializationException, and every later use of that same closed type fails as well.
        /// </summary>
        static DravatroSerializer()
        {
            // The tests compare exact types, so only the listed types match. For example, an enum
            // whose underlying type is int is not typeof(Int32) and is not an array. Enums also
            // cannot implement IDravatroSerializable, so DravatroSerializer of such an enum
            // reaches the final throw.
            Type valSrzType = typeof(TValue);

            //primitive types

            if (valSrzType == typeof(SByte))
                mValSrzTypeExt = new SByteSrzExtender() as ISerializationTypeExtender<TValue>;
            else if(valSrzType == typeof(Byte))
                mValSrzTypeExt = new ByteSrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Char))
                mValSrzTypeExt = new CharSrzExtender() as ISerializationTypeExtender<TValue>;

            else if (valSrzType == typeof(Int16))
                mValSrzTypeExt = new Int16SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(UInt16))
                mValSrzTypeExt = new UInt16SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Int32))
                mValSrzTypeExt = new Int32SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(UInt32))
                mValSrzTypeExt = new UInt32SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Int64))
                mValSrzTypeExt = new Int64SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(UInt64))
                mValSrzTypeExt = new UInt64SrzExtender() as ISerializationTypeExtender<TValue>;

            else if (valSrzType == typeof(Single))
                mValSrzTypeExt = new SingleSrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Double))
                mValSrzTypeExt = new DoubleSrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Decimal))
                mValSrzTypeExt = new DecimalSrzExtender() as ISerializationTypeExtender<TValue>;

            else if (valSrzType == typeof(Boolean))
                mValSrzTypeExt = new BooleanSrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(String))
                mValSrzTypeExt = new StringSrzExtender() as ISerializationTypeExtender<TValue>;

            //UnityEngine Types
            else if (valSrzType == typeof(Vector2))
                mValSrzTypeExt = new Vector2SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Vector3))
                mValSrzTypeExt = new Vector3SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Vector4))
                mValSrzTypeExt = new Vector4SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Quaternion))
                mValSrzTypeExt = new QuaternionSrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Matrix4x4))
                mValSrzTypeExt = new Matrix4x4SrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Color))
                mValSrzTypeExt = new ColorSrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType == typeof(Color32))
                mValSrzTypeExt = new Color32SrzExtender() as ISerializationTypeExtender<TValue>;
            //for simple array
            else if (valSrzType.IsArray && valSrzType.GetElementType() == typeof(byte))
                mValSrzTypeExt = new ByteArraySrzExtender() as ISerializationTypeExtender<TValue>;
            else if (valSrzType.IsArray && valSrzType.GetElementType() == typeof(int))
                mValSrzTypeExt = new IntArraySrzExtender() as ISerializationTypeExtender<TValue>;

            //for self supported classes (extends IDravatroSerializable)
            else if (typeof(IDravatroSerializable).IsAssignableFrom(valSrzType))
                mValSrzTypeExt = new SelfSupportedSrzExtender<TValue>() as ISerializationTypeExtender<TValue>;


            else
                throw CreateUnsuportedTypeException(typeof(TValue));
        }



        /// <summary>
        /// Passes the caller's variable to the handler by reference and returns whatever the
        /// handler yields. That lets a handler use or fill the existing value as well as produce a
        /// result. The reader must be at the position where the matching Write for the same TValue
        /// began.
        /// </summary>
        public static TValue Read(BinaryReader aBinReader, ref TValue aValue)
        {
            return mValSrzTypeExt.FromBinStream(aBinReader, ref aValue);
        }

        /// <summary>
        /// Adds nothing to the stream beyond what the handler writes. The reading side must
        /// therefore call Read with the same TValue, in the same order, to get the value back.
        /// </summary>
        public static void Write(BinaryWriter aBinWriter, TValue aValue)
        {
            mValSrzTypeExt.ToBinStream(aBinWriter, aValue);
        }


    }
}
