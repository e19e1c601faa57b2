// Stand-in for AndroidX Fragment (AndroidX.Fragment.App): imported by the app, nothing used from it.
namespace AndroidX.Fragment.App
{
    internal class NamespaceHolder
    {
    }
}
