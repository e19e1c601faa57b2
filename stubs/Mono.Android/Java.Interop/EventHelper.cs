// Stand-in for Java.Interop (Mono.Android): how a binding's C# event shares one Java listener among its handlers.
using System;

namespace Java.Interop
{
    public static class EventHelper
    {
        /// <summary>
        /// The first handler makes the implementor and registers it with Java; later ones join it.
        /// </summary>
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            var impl = implementor == null ? null : implementor.Target as TImplementor;
            if (impl == null)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        /// <summary>
        /// When the last handler leaves, the Java listener is cleared and the implementor released.
        /// </summary>
        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            var impl = implementor == null ? null : implementor.Target as TImplementor;
            if (impl == null)
                return;
            remove(impl);
            if (empty(impl))
            {
                unsetListener(impl);
                implementor = null;
                impl.Dispose();
            }
        }
    }
}
