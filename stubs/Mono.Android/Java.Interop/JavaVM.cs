// Stand-in for the Java VM behind Mono.Android: there is none here. Java objects are C# objects reached
// through a table of JNI references; the Java classes the bindings call have their methods written in C#
// (java.lang and java.util below, the beacon SDK in BeaconSdk.cs). When that Java code calls a method on
// an object made by managed code (a listener implementor, a managed subclass), the call goes to the
// managed peer through the connector of its [Register] attribute, as the Xamarin runtime does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    /// <summary>
    /// A Java class: instance methods and constructors ("&lt;init&gt;.(sig)V"), static methods and static
    /// fields, each keyed "name.signature".
    /// </summary>
    internal sealed class JavaClass
    {
        public readonly string Name;
        public readonly JavaClass Super;
        public readonly IntPtr Ref;
        public readonly JavaObject ClassObject;
        public readonly Dictionary<string, Func<JavaObject, object[], object>> Methods = new Dictionary<string, Func<JavaObject, object[], object>>();
        public readonly Dictionary<string, Func<object[], object>> StaticMethods = new Dictionary<string, Func<object[], object>>();
        public readonly Dictionary<string, object> StaticFields = new Dictionary<string, object>();

        public JavaClass(string name, JavaClass super)
        {
            Name = name;
            Super = super;
            ClassObject = new JavaObject(null, this);
            Ref = JavaVM.NewRef(ClassObject);
        }
    }

    /// <summary>
    /// A Java object. Value is what its class keeps: the text of a String, the int of an Integer, the
    /// items of a List, the state of an SDK object.
    /// </summary>
    internal sealed class JavaObject
    {
        public readonly JavaClass Class;
        public object Value;
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        public Java.Lang.Object Peer;

        public JavaObject(JavaClass c, object value)
        {
            Class = c;
            Value = value;
        }
    }

    internal static unsafe class JavaVM
    {
        static readonly Dictionary<IntPtr, JavaObject> refs = new Dictionary<IntPtr, JavaObject>();
        static long lastRef;
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly List<string> methodIds = new List<string>();

        static JavaVM()
        {
            var obj = new JavaClass("java/lang/Object", null);
            classes.Add(obj.Name, obj);
            BeaconSdk.Define();
        }

        public static IntPtr NewRef(JavaObject o)
        {
            if (o == null)
                return IntPtr.Zero;
            lock (refs)
            {
                var handle = new IntPtr(++lastRef);
                refs.Add(handle, o);
                return handle;
            }
        }

        public static JavaObject Get(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (refs)
            {
                JavaObject o;
                if (!refs.TryGetValue(handle, out o))
                    throw new ArgumentException("Not a live JNI reference: 0x" + handle.ToString("x"));
                return o;
            }
        }

        public static void DeleteRef(IntPtr handle)
        {
            lock (refs)
                refs.Remove(handle);
        }

        public static JniObjectReference LocalRef(object javaObject) => new JniObjectReference(NewRef((JavaObject)javaObject));

        /// <summary>
        /// The class of that name; one nothing here stands in for has no methods.
        /// </summary>
        public static JavaClass Class(string name) => Define(name, null);

        public static JavaClass Define(string name, JavaClass super)
        {
            lock (classes)
            {
                JavaClass c;
                if (!classes.TryGetValue(name, out c))
                    classes.Add(name, c = new JavaClass(name, super ?? classes["java/lang/Object"]));
                return c;
            }
        }

        /// <summary>
        /// The Java class of a managed type: its [Register] name, or one made from its own name for a
        /// managed subclass, below the class of its base type.
        /// </summary>
        public static JavaClass ClassFor(Type type)
        {
            if (type == typeof(Java.Lang.Object))
                return Class("java/lang/Object");
            var register = type.GetCustomAttribute<RegisterAttribute>(false);
            return Define(register != null ? register.Name : "mono/" + type.FullName.Replace('.', '/').Replace('+', '_'), ClassFor(type.BaseType));
        }

        public static IntPtr NewObject(JavaClass c, object value = null) => NewRef(new JavaObject(c, value));

        public static JavaObject NewString(string text) => text == null ? null : new JavaObject(Class("java/lang/String"), text);

        public static JavaObject NewList(string className, IEnumerable items)
        {
            if (items == null)
                return null;
            var list = new List<JavaObject>();
            foreach (var item in items)
                list.Add(item is string ? NewString((string)item) : item == null ? null : Get(((IJavaObject)item).Handle));
            return new JavaObject(Class(className), list);
        }

        /// <summary>
        /// The Java list's items as managed objects: strings as string, other objects as their peers.
        /// </summary>
        public static List<T> Items<T>(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            if (handle == IntPtr.Zero)
                return null;
            var items = new List<T>();
            foreach (var item in (List<JavaObject>)Get(handle).Value)
                items.Add((T)(item != null && item.Value is string ? item.Value : Java.Lang.Object.GetObject(NewRef(item), JniHandleOwnership.TransferLocalRef, type)));
            JNIEnv.Release(handle, transfer);
            return items;
        }

        public static bool IsInstanceOf(JavaObject o, JavaClass c)
        {
            for (var k = o.Class; k != null; k = k.Super)
                if (k == c)
                    return true;
            if (o.Peer == null)
                return false;
            for (var t = o.Peer.GetType(); t != null; t = t.BaseType)
                foreach (var i in t.GetInterfaces())
                    if (i.GetCustomAttribute<RegisterAttribute>(false)?.Name == c.Name)
                        return true;
            return false;
        }

        public static IntPtr MethodId(string key)
        {
            lock (methodIds)
            {
                var i = methodIds.IndexOf(key);
                if (i < 0)
                {
                    methodIds.Add(key);
                    i = methodIds.Count - 1;
                }
                return new IntPtr(i + 1);
            }
        }

        public static string MethodKey(IntPtr methodId)
        {
            lock (methodIds)
                return methodIds[(int)methodId - 1];
        }

        public static void Construct(JavaObject o, string signature, JniArgumentValue* parameters)
        {
            var key = "<init>." + signature;
            for (var c = o.Class; c != null; c = c.Super)
            {
                Func<JavaObject, object[], object> ctor;
                if (c.Methods.TryGetValue(key, out ctor))
                {
                    ctor(o, Decode(signature, parameters));
                    return;
                }
            }
            if (signature != "()V")
                throw NoSuchMethod(o.Class, key);
        }

        /// <summary>
        /// A call from managed code: the Java method found from class c upwards.
        /// </summary>
        public static object Invoke(JavaClass c, JavaObject o, string key, JniArgumentValue* parameters)
        {
            for (var k = c; k != null; k = k.Super)
            {
                Func<JavaObject, object[], object> method;
                if (k.Methods.TryGetValue(key, out method))
                    return method(o, Decode(key, parameters));
            }
            throw NoSuchMethod(o.Class, key);
        }

        public static object InvokeStatic(JavaClass c, string key, JniArgumentValue* parameters)
        {
            Func<object[], object> method;
            if (!c.StaticMethods.TryGetValue(key, out method))
                throw NoSuchMethod(c, key);
            return method(Decode(key, parameters));
        }

        /// <summary>
        /// A call from Java code: the Java method if the object's class has one, else its managed peer's.
        /// </summary>
        public static object Call(JavaObject o, string key, params object[] args)
        {
            for (var k = o.Class; k != null; k = k.Super)
            {
                Func<JavaObject, object[], object> method;
                if (k.Methods.TryGetValue(key, out method))
                    return method(o, args);
            }
            if (o.Peer == null)
                throw NoSuchMethod(o.Class, key);
            return CallPeer(o, key, args);
        }

        /// <summary>
        /// Finds the [Register] of the Java method on the peer's type or interfaces; its connector names
        /// the static method that gives the native callback (n_*) to call, with JNI references.
        /// </summary>
        static object CallPeer(JavaObject o, string key, object[] args)
        {
            var name = key.Substring(0, key.IndexOf('.'));
            var signature = key.Substring(name.Length + 1);
            var types = new List<Type>();
            for (var t = o.Peer.GetType(); t != null; t = t.BaseType)
                types.Add(t);
            types.AddRange(o.Peer.GetType().GetInterfaces());
            foreach (var t in types)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var register = m.GetCustomAttribute<RegisterAttribute>(false);
                    if (register == null || register.Name != name || register.Signature != signature || string.IsNullOrEmpty(register.Connector))
                        continue;
                    var connector = register.Connector.Split(':');
                    var handlerType = connector.Length == 1 ? t : t.Assembly.GetType(connector[1].Split(',')[0].Trim().Replace('/', '+'), true);
                    var handler = (Delegate)handlerType.GetMethod(connector[0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
                    return CallNative(handler, o, signature, args);
                }
            throw NoSuchMethod(o.Class, key);
        }

        static object CallNative(Delegate handler, JavaObject o, string signature, object[] args)
        {
            var parameterTypes = Parameters(signature);
            var native = new object[args.Length + 2];
            native[0] = IntPtr.Zero;
            native[1] = NewRef(o);
            for (int i = 0; i < args.Length; i++)
                native[i + 2] = IsReference(parameterTypes[i]) ? NewRef((JavaObject)args[i]) : args[i];
            try
            {
                var result = handler.DynamicInvoke(native);
                if (!IsReference(signature.Substring(signature.IndexOf(')') + 1)))
                    return result;
                var value = Get((IntPtr)result);
                DeleteRef((IntPtr)result);
                return value;
            }
            finally
            {
                for (int i = 1; i < native.Length; i++)
                    if (native[i] is IntPtr)
                        DeleteRef((IntPtr)native[i]);
            }
        }

        static bool IsReference(string type) => type[0] == 'L' || type[0] == '[';

        /// <summary>
        /// The parameter types of a JNI signature, e.g. "(ILjava/lang/String;[B)V" gives I, Ljava/lang/String;, [B.
        /// </summary>
        static List<string> Parameters(string signature)
        {
            var types = new List<string>();
            int i = signature.IndexOf('(') + 1;
            while (signature[i] != ')')
            {
                int start = i;
                while (signature[i] == '[')
                    i++;
                i = signature[i] == 'L' ? signature.IndexOf(';', i) + 1 : i + 1;
                types.Add(signature.Substring(start, i - start));
            }
            return types;
        }

        static object[] Decode(string signature, JniArgumentValue* parameters)
        {
            var types = Parameters(signature);
            var args = new object[types.Count];
            for (int i = 0; i < args.Length; i++)
            {
                var v = parameters[i];
                switch (types[i][0])
                {
                    case 'Z': args[i] = v.z; break;
                    case 'B': args[i] = v.b; break;
                    case 'C': args[i] = v.c; break;
                    case 'S': args[i] = v.s; break;
                    case 'I': args[i] = v.i; break;
                    case 'J': args[i] = v.j; break;
                    case 'F': args[i] = v.f; break;
                    case 'D': args[i] = v.d; break;
                    default: args[i] = Get(v.l); break;
                }
            }
            return args;
        }

        static MissingMethodException NoSuchMethod(JavaClass c, string key)
        {
            return new MissingMethodException("java.lang.NoSuchMethodError: " + c.Name + "." + key + " (no Java VM here; nothing stands in for it)");
        }
    }
}
