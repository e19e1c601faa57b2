// Stand-in for the Android platform (Mono.Android): the peer base of a Java enum.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
