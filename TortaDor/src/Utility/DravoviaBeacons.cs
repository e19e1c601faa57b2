/*
 * Binds the Java class com/dravovia/sdk/utils/DravoviaBeacons: three UUID string constants plus
 * static boolean checks on a Beacon peer or a name string. Each check puts its single argument
 * into a one-slot JNI argument array, calls the Java static method named by its id string through
 * _members, and returns the boolean unchanged. Beacon arguments are passed by their Java handle,
 * with null sent as a null reference, and are kept alive until the call returns. The string
 * argument is copied into a Java local string that is deleted afterwards.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using TortaDor;
using Java.Lang;

namespace TortaDor.Utility
{
    /// <summary>
    /// Static checks for beacon makes and names. Each check is a single call into the Java class
    /// com/dravovia/sdk/utils/DravoviaBeacons.
    /// </summary>
    [Register("com/dravovia/sdk/utils/DravoviaBeacons", DoNotGenerateAcw=true)]
    public class DravoviaBeacons : Java.Lang.Object
    {
        /// <summary>
        /// Register ties the constant to the Java static field of the same name. Because the value
        /// is a C# const, it is compiled into every caller instead of being read from Java at run
        /// time.
        /// </summary>
        [Register("DRAVOVIA_IOS_PROXIMITY_UUID")]
        public const string DravoviaIosProximityUuid = (string) "8492E75F-4FD6-469D-B132-043FE94921D8";

        /// <summary>
        /// Same binding as DravoviaIosProximityUuid: a compile-time copy of the Java static field
        /// named in Register.
        /// </summary>
        [Register("DRAVOVIA_MAC_PROXIMITY_UUID")]
        public const string DravoviaMacProximityUuid = (string) "08D4A950-80F0-4D42-A14B-D53E063516E6";

        /// <summary>
        /// Same binding as the two constants above; callers get this literal without any call into
        /// Java.
        /// </summary>
        [Register("DRAVOVIA_PROXIMITY_UUID")]
        public const string DravoviaProximityUuid = (string) "B9407F30-F5F8-466E-AFF9-25556B57FE6D";

        /// <summary>
        /// Handle of the Java class that _members resolves, for code that needs a raw class
        /// reference.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object handle; transfer decides whether this peer takes ownership
        /// of the reference.
        /// </summary>
        protected DravoviaBeacons(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        
        [Register (".ctor", "()V", "")]
        public unsafe DravoviaBeacons () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
                {
            // If a Java object is already attached, the method returns early so that a second Java
            // instance is never created for this peer.
            if (Handle != IntPtr.Zero)
                return;
            Java.Interop.JniObjectReference __objectRef;
            // The Java object is created for the runtime type. SetHandle takes over its local
            // reference before FinishCreateInstance runs the ()V constructor.
            __objectRef = _members.InstanceMethods.StartCreateInstance ("()V", (((object) this).GetType ()), null);
            SetHandle (__objectRef.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }
        
        [Register ("isDravoviaBeacon", "(Lcom/dravovia/sdk/Beacon;)Z", "")]
        public unsafe static bool IsDravoviaBeacon (global::TortaDor.Beacon p0)
        {
            // (Lcom/dravovia/sdk/Beacon;)Z means one Beacon argument and a Java boolean result,
            // which InvokeBooleanMethod returns as a C# bool.
            const string __id = "isDravoviaBeacon.(Lcom/dravovia/sdk/Beacon;)Z";
            try {
                Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
                // A null Beacon is passed as a null Java reference instead of failing on the
                // managed side; otherwise the peer's Handle is passed.
                __args [0] = new Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
                return __rm;
            } finally {
                // Keeps p0 reachable until the Java call has returned, so the handle in __args
                // cannot be released in between by collection of the peer.
                GC.KeepAlive (p0);
            }
        }

        [Register ("isIOSBeacon", "(Lcom/dravovia/sdk/Beacon;)Z", "")]
        public unsafe static bool IsIOSBeacon (global::TortaDor.Beacon p0)
        {
            // The id differs from IsDravoviaBeacon only in the Java method name; the signature is
            // the same.
            const string __id = "isIOSBeacon.(Lcom/dravovia/sdk/Beacon;)Z";
            try {
                Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
                // Same null handling and lifetime rule as IsDravoviaBeacon.
                __args [0] = new Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
                return __rm;
            } finally {
                GC.KeepAlive (p0);
            }
        }

        [Register ("isMacBeacon", "(Lcom/dravovia/sdk/Beacon;)Z", "")]
        public unsafe static bool IsMacBeacon (global::TortaDor.Beacon p0)
        {
            // Same signature as the other Beacon checks; only the Java method name isIOSBeacon
            // changes to isMacBeacon.
            const string __id = "isMacBeacon.(Lcom/dravovia/sdk/Beacon;)Z";
            try {
                Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
                // Same null handling and lifetime rule as IsDravoviaBeacon.
                __args [0] = new Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
                return __rm;
            } finally {
                GC.KeepAlive (p0);
            }
        }

        [Register ("isOriginalDravoviaUuid", "(Lcom/dravovia/sdk/Beacon;)Z", "")]
        public unsafe static bool IsOriginalDravoviaUuid (global::TortaDor.Beacon p0)
        {
            // The id names isOriginalDravoviaUuid with the same one-Beacon, boolean-result
            // signature.
            const string __id = "isOriginalDravoviaUuid.(Lcom/dravovia/sdk/Beacon;)Z";
            try {
                Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
                // Same null handling and lifetime rule as IsDravoviaBeacon.
                __args [0] = new Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
                return __rm;
            } finally {
                GC.KeepAlive (p0);
            }
        }

        [Register ("isValidName", "(Ljava/lang/String;)Z", "")]
        public unsafe static bool IsValidName (string p0)
        {
            const string __id = "isValidName.(Ljava/lang/String;)Z";
            // NewString makes a Java string local reference for p0; the finally block deletes it
            // whether the call returns or throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
                __args [0] = new Java.Interop.JniArgumentValue (native_p0);
                // The boolean comes straight from the Java method; nothing is checked or cached on
                // the managed side.
                var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
                return __rm;
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }
        
        /// <summary>
        /// Member cache for DravoviaBeacons. Every method lookup above resolves through it.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/utils/DravoviaBeacons", typeof (DravoviaBeacons));
    }
}
