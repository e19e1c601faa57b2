// Stand-in for the Android platform (Mono.Android): one argument of a JNIEnv call, laid out as
// Java.Interop.JniArgumentValue.
using System;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] long value;
        [FieldOffset(0)] IntPtr l;

        public JValue(IntPtr value) : this()
        {
            l = value;
        }
    }
}
