// Stand-in for Java.Interop (Mono.Android): the members of a bound Java class, reached by "name.signature".
// There is no Java VM: each call goes to the Java class's stand-in in JavaVM.cs.
using System;

namespace Java.Interop
{
    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            // Any class name is accepted here: one that nothing stands in for becomes an empty
            // class, whereas Mono.Android's lookup of an unknown Java class throws.
            JniPeerType = new JniType(JavaVM.Class(jniPeerTypeName));
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticFields = new JniStaticFields(this);
        }

        public JniType JniPeerType { get; }

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public JniInstanceFields InstanceFields { get; }

        public JniStaticFields StaticFields { get; }
    }

    public sealed class JniType
    {
        internal readonly JavaClass Class;

        internal JniType(JavaClass c)
        {
            Class = c;
        }

        public string Name => Class.Name;

        public JniObjectReference PeerReference => new JniObjectReference(Class.Ref);
    }

    /// <summary>
    /// Virtual and abstract calls start at the object's own class, non-virtual ones at the bound class.
    /// </summary>
    public sealed unsafe class JniInstanceMethods
    {
        readonly JniPeerMembers members;

        internal JniInstanceMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        /// <summary>
        /// A managed subclass gets a Java class of its own, below the bound one.
        /// </summary>
        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
        {
            var c = declaringType == members.ManagedPeerType ? members.JniPeerType.Class : JavaVM.ClassFor(declaringType);
            return new JniObjectReference(JavaVM.NewObject(c));
        }

        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
        {
            JavaVM.Construct(JavaVM.Get(self.PeerReference.Handle), constructorSignature, parameters);
        }

        object Virtual(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
            var o = JavaVM.Get(self.PeerReference.Handle);
            return JavaVM.Invoke(o.Class, o, encodedMember, parameters);
        }

        object Nonvirtual(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
        {
            return JavaVM.Invoke(members.JniPeerType.Class, JavaVM.Get(self.PeerReference.Handle), encodedMember, parameters);
        }

        public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Virtual(encodedMember, self, parameters);

        public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)Virtual(encodedMember, self, parameters);

        public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JavaVM.LocalRef(Virtual(encodedMember, self, parameters));

        public bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)Nonvirtual(encodedMember, self, parameters);

        public int InvokeNonvirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Nonvirtual(encodedMember, self, parameters);

        public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JavaVM.LocalRef(Nonvirtual(encodedMember, self, parameters));

        public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Virtual(encodedMember, self, parameters);

        public int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Virtual(encodedMember, self, parameters);

        public long InvokeAbstractInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (long)Virtual(encodedMember, self, parameters);

        public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JavaVM.LocalRef(Virtual(encodedMember, self, parameters));
    }

    public sealed unsafe class JniStaticMethods
    {
        readonly JniPeerMembers members;

        internal JniStaticMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        object Invoke(string encodedMember, JniArgumentValue* parameters) => JavaVM.InvokeStatic(members.JniPeerType.Class, encodedMember, parameters);

        public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => Invoke(encodedMember, parameters);

        public bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) => (bool)Invoke(encodedMember, parameters);

        public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)Invoke(encodedMember, parameters);

        public long InvokeInt64Method(string encodedMember, JniArgumentValue* parameters) => (long)Invoke(encodedMember, parameters);

        public double InvokeDoubleMethod(string encodedMember, JniArgumentValue* parameters) => (double)Invoke(encodedMember, parameters);

        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => JavaVM.LocalRef(Invoke(encodedMember, parameters));
    }

    /// <summary>
    /// Instance fields live on the Java object; one never set reads as Java's default.
    /// </summary>
    public sealed class JniInstanceFields
    {
        readonly JniPeerMembers members;

        internal JniInstanceFields(JniPeerMembers members)
        {
            this.members = members;
        }

        static object Get(string encodedMember, IJavaPeerable self)
        {
            object value;
            // Any member name is accepted and one never set reads as null, so GetInt64Value gives
            // 0 and GetObjectValue a zero reference; in Mono.Android, naming a field the class
            // does not declare throws.
            JavaVM.Get(self.PeerReference.Handle).Fields.TryGetValue(encodedMember, out value);
            return value;
        }

        public long GetInt64Value(string encodedMember, IJavaPeerable self) => (long)(Get(encodedMember, self) ?? 0L);

        public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => JavaVM.LocalRef(Get(encodedMember, self));

        public void SetValue(string encodedMember, IJavaPeerable self, long value)
        {
            JavaVM.Get(self.PeerReference.Handle).Fields[encodedMember] = value;
        }

        public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value)
        {
            JavaVM.Get(self.PeerReference.Handle).Fields[encodedMember] = JavaVM.Get(value.Handle);
        }
    }

    public sealed class JniStaticFields
    {
        readonly JniPeerMembers members;

        internal JniStaticFields(JniPeerMembers members)
        {
            this.members = members;
        }

        public JniObjectReference GetObjectValue(string encodedMember)
        {
            object value;
            // A static field never set throws here, while in Java a declared static field that was
            // never assigned reads as null.
            if (!members.JniPeerType.Class.StaticFields.TryGetValue(encodedMember, out value))
                throw new MissingFieldException("java.lang.NoSuchFieldError: " + members.JniPeerType.Name + "." + encodedMember + " (no Java VM here)");
            return JavaVM.LocalRef(value);
        }

        public void SetValue(string encodedMember, JniObjectReference value)
        {
            // The value is stored under any name, with no check that the class declares such a
            // field.
            members.JniPeerType.Class.StaticFields[encodedMember] = JavaVM.Get(value.Handle);
        }
    }
}
