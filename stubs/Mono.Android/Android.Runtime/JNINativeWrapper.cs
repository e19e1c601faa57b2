// Stand-in for the Android platform (Mono.Android): the native callbacks are called as they are.
using System;

namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }
}
