// Stand-in for the Android platform (Mono.Android): the peer of a java.lang.Byte.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Byte", DoNotGenerateAcw = true)]
    public sealed class Byte : Object
    {
        internal Byte(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
