// Stand-in for the Android platform (Mono.Android): the peer of a java.lang.Integer.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed class Integer : Object
    {
        internal Integer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
