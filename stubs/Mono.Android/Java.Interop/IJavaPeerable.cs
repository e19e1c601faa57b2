// Stand-in for Java.Interop (Mono.Android): a managed peer of a Java object.
using System;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }

        JniPeerMembers JniPeerMembers { get; }
    }
}
