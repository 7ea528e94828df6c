/*
 * Builds, without throwing it, the NotSupportedException for a type that cannot be serialized,
 * giving the type's full name.
 */
using System;

namespace RenvoTec
{
    public class DravatroSerializerBase
    {
        protected static Exception CreateUnsuportedTypeException(Type type)
        {
            return new NotSupportedException("DravatroSerializer: type " + type.FullName + " is not supported");
        }
    }
}
