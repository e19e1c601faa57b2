// Stand-in for Java.Interop (Mono.Android): a JNI reference is a handle into the table of JavaVM.cs.
using System;

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
