// Stand-in for the Android platform (Mono.Android): java.util.UUID, holding a .NET Guid, and the peer the
// beacon bindings get from their Java side.
using System;
using Android.Runtime;

namespace Java.Util
{
    [Register("java/util/UUID", DoNotGenerateAcw = true)]
    public sealed class UUID : Java.Lang.Object
    {
        readonly System.Guid value;

        internal UUID(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public UUID(System.Guid value) { this.value = value; }

        public static UUID FromString(string name) { return new UUID(System.Guid.Parse(name)); }

        public static UUID RandomUUID() { return new UUID(System.Guid.NewGuid()); }

        public override string ToString() { return value.ToString(); }
    }
}
