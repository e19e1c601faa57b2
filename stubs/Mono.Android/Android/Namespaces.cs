// Stand-in for the Android platform (Mono.Android): namespaces the app imports and uses nothing from (a namespace needs a type to exist).
namespace Android.App.Job { internal static class NamespaceMark { } }
namespace Android.Provider { internal static class NamespaceMark { } }
namespace Android.Views.Animations { internal static class NamespaceMark { } }
namespace AndroidX.Fragment.App { internal static class NamespaceMark { } }
namespace Java.Net { internal static class NamespaceMark { } }
namespace Java.Text { internal static class NamespaceMark { } }
