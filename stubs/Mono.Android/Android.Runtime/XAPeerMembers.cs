// Stand-in for the Android platform (Mono.Android): the peer members the Xamarin binding generator uses.
using System;
using Java.Interop;

namespace Android.Runtime
{
    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }
}
