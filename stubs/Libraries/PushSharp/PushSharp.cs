// Stand-in for PushSharp's Android client (PushSharp.Client): imported by the app, nothing used from it.
namespace PushSharp.Client
{
    internal class NamespaceHolder
    {
    }
}
