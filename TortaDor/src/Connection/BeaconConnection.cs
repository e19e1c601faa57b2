/*
 * Wraps a Java beacon-connection class so .NET code can create and drive it over JNI.
 * BeaconConnection builds its Java object from a context, a beacon and a connection callback. Its
 * methods, such as authenticate, close, isConnected and the write setters, forward to the Java
 * methods through one shared JniPeerMembers table, keyed by "name.signature" strings. When Java
 * calls back into managed overrides, the call enters through static n_ entry points; each handler
 * getter named in a Register attribute builds and caches the delegate for one of them.
 * BeaconCharacteristics reads beacon values from its Java object. Each of the two callback
 * interfaces has an invoker class that wraps Java-side implementations, validates their type and
 * caches class and method IDs.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using System;
using System.Collections;

namespace TortaDor.Connection {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']"
	[global::Android.Runtime.Register ("com/dravovia/sdk/connection/BeaconConnection", DoNotGenerateAcw=true)]
	public class BeaconConnection : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/field[@name='ALLOWED_POWER_LEVELS']"
		[Register ("ALLOWED_POWER_LEVELS")]
		public static global::System.Collections.ICollection AllowedPowerLevels {
			// Reads the Java static field by an id of field name plus JNI type. GetObjectValue
			// returns a local reference, and TransferLocalRef gives that reference to the JavaSet
			// wrapper, so the getter must not delete it. The Java type is java.util.Set, so the
			// result is a nongeneric ICollection with no element type known here.
			get {
				const string __id = "ALLOWED_POWER_LEVELS.Ljava/util/Set;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return Android.Runtime.JavaSet.FromJniHandle (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// The managed collection becomes a temporary local reference that is stored in the
			// Java static field. The finally block frees that temporary even if SetValue throws,
			// because after the store the field no longer depends on this local reference.
			set  {
				const string __id = "ALLOWED_POWER_LEVELS.Ljava/util/Set;";
				IntPtr native_value = Android.Runtime.JavaSet.ToLocalJniHandle (value);
				try {
					_members.StaticFields.SetValue (__id, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// JNI handle of the Java class, read from the shared _members table rather than looked up
		/// again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// One table per Java class. Every field, constructor and method id in this class is
		/// resolved through it, so an id string that does not match the Java member fails only at
		/// run time, when that member is first used.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/BeaconConnection", typeof (BeaconConnection));

		/// <summary>
		/// Hands the base Object this class's member table, so inherited helpers resolve members
		/// against the same Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and the managed type this wrapper
		/// is bound to. The base Object uses them when choosing between a virtual and a non-virtual
		/// Java call.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type registered in _members, here BeaconConnection itself from the typeof
		/// given at construction.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java instance that already exists. The transfer value says
		/// whether the wrapper takes over the passed reference or leaves it with the caller.
		/// </summary>
		protected BeaconConnection (nint javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "(Landroid/content/Context;Lcom/dravovia/sdk/Beacon;Lcom/dravovia/sdk/connection/BeaconConnection$ConnectionCallback;)V", "")]
		public unsafe BeaconConnection (global::Android.Content.Context? p0, Beacon? p1, global::TortaDor.Connection.BeaconConnection.IConnectionCallback? p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Bare JNI constructor signature. It must match the Register attribute above, or
			// StartCreateInstance will not find the Java constructor that takes context, beacon
			// and callback.
			const string __id = "(Landroid/content/Context;Lcom/dravovia/sdk/Beacon;Lcom/dravovia/sdk/connection/BeaconConnection$ConnectionCallback;)V";

			// A non-zero handle means this managed object is already bound to a Java instance.
			// Creating another would give one peer two Java objects, so the constructor returns
			// early.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// One stack slot per Java parameter, in declared order. A null argument becomes
				// IntPtr.Zero, which Java receives as null.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((p0 is null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 is null) ? IntPtr.Zero : p1.Handle);
				// p2 is typed as an interface, so this cast throws InvalidCastException at run
				// time when the implementing object does not derive from Java.Lang.Object.
				__args [2] = new JniArgumentValue ((p2 is null) ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
				// Passes the actual runtime type, not the static type, so a derived managed type
				// is created against its own Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// SetHandle takes ownership of the returned local reference. It must run before
				// FinishCreateInstance, which completes construction on the handle set here, so
				// these two steps cannot be swapped.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps each argument reachable until the JNI calls are done, so a finalizer
				// cannot release a Java reference whose raw handle is still in __args.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
				global::System.GC.KeepAlive (p2);
			}
		}

		/// <summary>
		/// Cached delegate for the isConnected entry point. It stays null until
		/// GetIsConnectedHandler first runs.
		/// </summary>
		static Delegate? cb_isConnected;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name from the Register attribute on IsConnected, not by direct calls, which
		/// is why the unused-member warning is silenced. The delegate is built on the first call
		/// and the same instance is returned afterwards.
		/// </summary>
		static Delegate GetIsConnectedHandler ()
		{
			if (cb_isConnected is null)
				cb_isConnected = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_IsConnected));
			return cb_isConnected;
		}

		/// <summary>
		/// Entry point used when Java calls isConnected on an object backed by a managed subclass.
		/// It finds the managed peer for native__this without taking over Java's reference, then
		/// reads the virtual property, so an override's value is returned to Java as a JNI boolean.
		/// </summary>
		static bool n_IsConnected (IntPtr jnienv, IntPtr native__this)
		{
			return GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.IsConnected;
		}
#pragma warning restore 0169

		/// <summary>
		/// Asks the Java object on every read. Nothing is cached on the managed side, so two reads
		/// can differ.
		/// </summary>
		public virtual unsafe bool IsConnected {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='isConnected' and count(parameter)=0]"
			[Register ("isConnected", "()Z", "GetIsConnectedHandler")]
			get {
				const string __id = "isConnected.()Z";
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}

		static Delegate? cb_authenticate;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy build-once pattern as GetIsConnectedHandler. The delegate signature has two
		/// pointers and a void return, matching n_Authenticate.
		/// </summary>
		static Delegate GetAuthenticateHandler ()
		{
			if (cb_authenticate is null)
				cb_authenticate = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_Authenticate));
			return cb_authenticate;
		}

		/// <summary>
		/// Java-to-managed path for authenticate. It takes no arguments and returns nothing, so it
		/// only looks up the peer and calls the virtual method.
		/// </summary>
		static void n_Authenticate (IntPtr jnienv, IntPtr native__this)
		{
			GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Authenticate ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='authenticate' and count(parameter)=0]"
		[Register ("authenticate", "()V", "GetAuthenticateHandler")]
		public virtual unsafe void Authenticate ()
		{
			// The Java signature has no parameters, so null is passed as the argument array.
			const string __id = "authenticate.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate? cb_close;
#pragma warning disable 0169
		static Delegate GetCloseHandler ()
		{
			if (cb_close is null)
				cb_close = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_Close));
			return cb_close;
		}

		/// <summary>
		/// Java-to-managed path for close. It runs a managed override of Close when one exists.
		/// </summary>
		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Close ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='close' and count(parameter)=0]"
		[Register ("close", "()V", "GetCloseHandler")]
		public virtual unsafe void Close ()
		{
			// Only runs the Java close method. The managed wrapper is not disposed here and its
			// handle stays valid until Dispose.
			const string __id = "close.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		/// <summary>
		/// Cached delegate for the writeAdvertisingInterval entry point. The same setup repeats for
		/// each write method below.
		/// </summary>
		static Delegate? cb_writeAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
#pragma warning disable 0169
		static Delegate GetWriteAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler ()
		{
			// The _JniMarshal_PPIL_V delegate has the same shape as the n_ method it wraps: two
			// pointers, an int, an object reference and no return value.
			if (cb_writeAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_ is null)
				cb_writeAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_WriteAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_));
			return cb_writeAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
		}

		/// <summary>
		/// Converts the native callback handle into a managed IWriteCallback without taking
		/// ownership, then calls the virtual method. A callback implemented in Java arrives here
		/// wrapped by IWriteCallbackInvoker.
		/// </summary>
		static void n_WriteAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			var __this = GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p1 = GetObject<TortaDor.Connection.BeaconConnection.IWriteCallback> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.WriteAdvertisingInterval (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='writeAdvertisingInterval' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.dravovia.sdk.connection.BeaconConnection.WriteCallback']]"
		[Register ("writeAdvertisingInterval", "(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V", "GetWriteAdvertisingInterval_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler")]
		public virtual unsafe void WriteAdvertisingInterval (int p0, global::TortaDor.Connection.BeaconConnection.IWriteCallback? p1)
		{
			// p0 is passed to Java as a plain JNI int. No range check is made on the managed side.
			const string __id = "writeAdvertisingInterval.(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				// p1 is interface-typed, so the cast throws if the callback object does not derive
				// from Java.Lang.Object. A null callback reaches Java as null.
				__args [1] = new JniArgumentValue ((p1 is null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Only p1 needs KeepAlive, because p0 is a value copied into the argument slot.
				GC.KeepAlive (p1);
			}
		}

		static Delegate? cb_writeBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
#pragma warning disable 0169
		static Delegate GetWriteBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler ()
		{
			if (cb_writeBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_ is null)
				cb_writeBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_WriteBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_));
			return cb_writeBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
		}

		/// <summary>
		/// Java-to-managed path for writeBroadcastingPower. It has the same conversions as the
		/// advertising-interval entry point.
		/// </summary>
		static void n_WriteBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			var __this = GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p1 = GetObject<TortaDor.Connection.BeaconConnection.IWriteCallback> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.WriteBroadcastingPower (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='writeBroadcastingPower' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.dravovia.sdk.connection.BeaconConnection.WriteCallback']]"
		[Register ("writeBroadcastingPower", "(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V", "GetWriteBroadcastingPower_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler")]
		public virtual unsafe void WriteBroadcastingPower (int p0, global::TortaDor.Connection.BeaconConnection.IWriteCallback? p1)
		{
			// The power value is not compared with AllowedPowerLevels here. It goes to Java
			// unchanged as an int.
			const string __id = "writeBroadcastingPower.(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue ((p1 is null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p1);
			}
		}

		static Delegate? cb_writeMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
#pragma warning disable 0169
		static Delegate GetWriteMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler ()
		{
			if (cb_writeMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_ is null)
				cb_writeMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_WriteMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_));
			return cb_writeMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
		}

		/// <summary>
		/// Java-to-managed path for writeMajor. The int arrives unchanged and the callback handle
		/// is wrapped without taking ownership.
		/// </summary>
		static void n_WriteMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			var __this = GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p1 = GetObject<TortaDor.Connection.BeaconConnection.IWriteCallback> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.WriteMajor (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='writeMajor' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.dravovia.sdk.connection.BeaconConnection.WriteCallback']]"
		[Register ("writeMajor", "(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V", "GetWriteMajor_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler")]
		public virtual unsafe void WriteMajor (int p0, global::TortaDor.Connection.BeaconConnection.IWriteCallback? p1)
		{
			// Major is passed as an int like the other numeric writes. No range or sign check is
			// made in this method.
			const string __id = "writeMajor.(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue ((p1 is null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p1);
			}
		}

		static Delegate? cb_writeMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the writeMinor delegate once and then returns the cached one.
		/// </summary>
		static Delegate GetWriteMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler ()
		{
			if (cb_writeMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_ is null)
				cb_writeMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_WriteMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_));
			return cb_writeMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_;
		}

		/// <summary>
		/// Java-to-managed path for writeMinor. It has the same conversions as writeMajor.
		/// </summary>
		static void n_WriteMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			var __this = GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p1 = GetObject<TortaDor.Connection.BeaconConnection.IWriteCallback> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.WriteMinor (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='writeMinor' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.dravovia.sdk.connection.BeaconConnection.WriteCallback']]"
		[Register ("writeMinor", "(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V", "GetWriteMinor_ILcom_tortador_connection_BeaconConnection_WriteCallback_Handler")]
		public virtual unsafe void WriteMinor (int p0, global::TortaDor.Connection.BeaconConnection.IWriteCallback? p1)
		{
			// Minor is passed as an int, and the same callback handling applies as for writeMajor.
			const string __id = "writeMinor.(ILcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue ((p1 is null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Cached delegate for writeProximityUuid. Its marshal type takes two object references,
		/// the string and the callback.
		/// </summary>
		static Delegate? cb_writeProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_;
#pragma warning disable 0169
		static Delegate GetWriteProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_Handler ()
		{
			if (cb_writeProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_ is null)
				cb_writeProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_V (n_WriteProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_));
			return cb_writeProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_;
		}

		/// <summary>
		/// The Java string argument is copied into a managed string with DoNotTransfer, because the
		/// reference belongs to Java's call frame and must not be deleted here.
		/// </summary>
		static void n_WriteProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = GetObject<BeaconConnection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			var p1 = GetObject<TortaDor.Connection.BeaconConnection.IWriteCallback> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.WriteProximityUuid (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/method[@name='writeProximityUuid' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.dravovia.sdk.connection.BeaconConnection.WriteCallback']]"
		[Register ("writeProximityUuid", "(Ljava/lang/String;Lcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V", "GetWriteProximityUuid_Ljava_lang_String_Lcom_tortador_connection_BeaconConnection_WriteCallback_Handler")]
		public virtual unsafe void WriteProximityUuid (string? p0, global::TortaDor.Connection.BeaconConnection.IWriteCallback? p1)
		{
			const string __id = "writeProximityUuid.(Ljava/lang/String;Lcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)V";
			// NewString creates a local reference that this method owns. It is freed in the
			// finally block below.
			var native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue ((p1 is null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Frees the temporary Java string even when the call throws. The string is not
				// checked as a UUID format on the managed side.
				JNIEnv.DeleteLocalRef (native_p0);
				GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='BeaconCharacteristics']"
		[Register ("com/dravovia/sdk/connection/BeaconConnection$BeaconCharacteristics", DoNotGenerateAcw=true)]
		public class BeaconCharacteristics : global::Java.Lang.Object {
			/// <summary>
			/// Each BeaconCharacteristics getter pairs a cached delegate, a handler getter and an
			/// n_ entry point with the managed property. This first set serves the advertising
			/// interval.
			/// </summary>
			static Delegate? cb_getAdvertisingIntervalMillis;
#pragma warning disable 0169
			static Delegate GetGetAdvertisingIntervalMillisHandler ()
			{
				if (cb_getAdvertisingIntervalMillis is null)
					cb_getAdvertisingIntervalMillis = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetAdvertisingIntervalMillis));
				return cb_getAdvertisingIntervalMillis;
			}

			/// <summary>
			/// Returns the managed property to Java as a new local reference made by
			/// ToLocalJniHandle, which Java owns once this method returns.
			/// </summary>
			static IntPtr n_GetAdvertisingIntervalMillis (IntPtr jnienv, IntPtr native__this)
			{
				return Android.Runtime.JNIEnv.ToLocalJniHandle(GetObject<TortaDor.Connection.BeaconConnection.BeaconCharacteristics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.AdvertisingIntervalMillis);
			}
#pragma warning restore 0169

			/// <summary>
			/// The Java return type is java.lang.Integer, not int, so the value can be null.
			/// Callers must check for null before calling IntValue.
			/// </summary>
			public virtual unsafe global::Java.Lang.Integer? AdvertisingIntervalMillis {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='BeaconCharacteristics']/method[@name='getAdvertisingIntervalMillis' and count(parameter)=0]"
				[Register ("getAdvertisingIntervalMillis", "()Ljava/lang/Integer;", "GetGetAdvertisingIntervalMillisHandler")]
				get {
					const string __id = "getAdvertisingIntervalMillis.()Ljava/lang/Integer;";
					// TransferLocalRef gives the returned local reference to the new Integer
					// wrapper, so nothing is left to delete here.
					return GetObject<global::Java.Lang.Integer> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate? cb_getBatteryPercent;
#pragma warning disable 0169
			static Delegate GetGetBatteryPercentHandler ()
			{
				if (cb_getBatteryPercent is null)
					cb_getBatteryPercent = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetBatteryPercent));
				return cb_getBatteryPercent;
			}

			/// <summary>
			/// Java-to-managed path for the battery percent. The managed value goes back as a new
			/// local reference.
			/// </summary>
			static IntPtr n_GetBatteryPercent (IntPtr jnienv, IntPtr native__this)
			{
				return Android.Runtime.JNIEnv.ToLocalJniHandle(GetObject<TortaDor.Connection.BeaconConnection.BeaconCharacteristics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.BatteryPercent);
			}
#pragma warning restore 0169

			/// <summary>
			/// Also a boxed Integer that can be null. No clamping to a 0 to 100 range happens in
			/// this wrapper.
			/// </summary>
			public virtual unsafe global::Java.Lang.Integer? BatteryPercent {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='BeaconCharacteristics']/method[@name='getBatteryPercent' and count(parameter)=0]"
				[Register ("getBatteryPercent", "()Ljava/lang/Integer;", "GetGetBatteryPercentHandler")]
				get {
					const string __id = "getBatteryPercent.()Ljava/lang/Integer;";
					return GetObject<global::Java.Lang.Integer> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate? cb_getBroadcastingPower;
#pragma warning disable 0169
			static Delegate GetGetBroadcastingPowerHandler ()
			{
				if (cb_getBroadcastingPower is null)
					cb_getBroadcastingPower = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetBroadcastingPower));
				return cb_getBroadcastingPower;
			}

			/// <summary>
			/// Java-to-managed path for the broadcasting power, returning a Java Byte reference.
			/// </summary>
			static IntPtr n_GetBroadcastingPower (IntPtr jnienv, IntPtr native__this)
			{
				return Android.Runtime.JNIEnv.ToLocalJniHandle(GetObject<TortaDor.Connection.BeaconConnection.BeaconCharacteristics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.BroadcastingPower);
			}
#pragma warning restore 0169

			/// <summary>
			/// Java bytes are signed, so ByteValue gives an sbyte in the range -128 to 127, not 0
			/// to 255.
			/// </summary>
			public virtual unsafe global::Java.Lang.Byte? BroadcastingPower {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='BeaconCharacteristics']/method[@name='getBroadcastingPower' and count(parameter)=0]"
				[Register ("getBroadcastingPower", "()Ljava/lang/Byte;", "GetGetBroadcastingPowerHandler")]
				get {
					const string __id = "getBroadcastingPower.()Ljava/lang/Byte;";
					return GetObject<global::Java.Lang.Byte> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate? cb_getHardwareVersion;
#pragma warning disable 0169
			static Delegate GetGetHardwareVersionHandler ()
			{
				if (cb_getHardwareVersion is null)
					cb_getHardwareVersion = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetHardwareVersion));
				return cb_getHardwareVersion;
			}

			/// <summary>
			/// The managed string is copied into a new Java string whose local reference is
			/// returned to the Java caller.
			/// </summary>
			static IntPtr n_GetHardwareVersion (IntPtr jnienv, IntPtr native__this)
			{
				return JNIEnv.NewString (GetObject<TortaDor.Connection.BeaconConnection.BeaconCharacteristics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.HardwareVersion);
			}
#pragma warning restore 0169

			public virtual unsafe string? HardwareVersion {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='BeaconCharacteristics']/method[@name='getHardwareVersion' and count(parameter)=0]"
				[Register ("getHardwareVersion", "()Ljava/lang/String;", "GetGetHardwareVersionHandler")]
				get {
					const string __id = "getHardwareVersion.()Ljava/lang/String;";
					// GetString with TransferLocalRef copies the Java string into a managed string
					// and takes care of the returned local reference.
					return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate? cb_getSoftwareVersion;
#pragma warning disable 0169
			static Delegate GetGetSoftwareVersionHandler ()
			{
				if (cb_getSoftwareVersion is null)
					cb_getSoftwareVersion = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetSoftwareVersion));
				return cb_getSoftwareVersion;
			}

			/// <summary>
			/// Java-to-managed path for the software version. It uses the same string conversion as
			/// the hardware version.
			/// </summary>
			static IntPtr n_GetSoftwareVersion (IntPtr jnienv, IntPtr native__this)
			{
				return JNIEnv.NewString (GetObject<TortaDor.Connection.BeaconConnection.BeaconCharacteristics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.SoftwareVersion);
			}
#pragma warning restore 0169

			public virtual unsafe string? SoftwareVersion {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='BeaconCharacteristics']/method[@name='getSoftwareVersion' and count(parameter)=0]"
				[Register ("getSoftwareVersion", "()Ljava/lang/String;", "GetGetSoftwareVersionHandler")]
				get {
					const string __id = "getSoftwareVersion.()Ljava/lang/String;";
					// Same conversion as HardwareVersion. Each read calls into Java again.
					return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// JNI handle of the nested Java class, separate from the outer class's handle.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Key uses JNI's "$" form for a nested Java class. It must match the Register
			/// attribute on this class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/BeaconConnection$BeaconCharacteristics", typeof (BeaconCharacteristics));

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java instance of the nested class, with the same ownership rule as
			/// the outer class's protected constructor.
			/// </summary>
			protected BeaconCharacteristics (nint javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='BeaconCharacteristics']/constructor[@name='BeaconConnection.BeaconCharacteristics' and count(parameter)=2 and parameter[1][@type='com.dravovia.sdk.connection.DravoviaService'] and parameter[2][@type='com.dravovia.sdk.connection.VersionService']]"
			[Register (".ctor", "(Lcom/dravovia/sdk/connection/DravoviaService;Lcom/dravovia/sdk/connection/VersionService;)V", "")]
			public unsafe BeaconCharacteristics (global::TortaDor.Connection.DravoviaService? p0, global::TortaDor.Connection.VersionService? p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns early when the object is already bound to a Java instance, as in the
				// outer constructor.
				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					// p0 and p1 are class-typed, so no cast is needed to read Handle. A null
					// argument becomes a Java null.
					__args [0] = new JniArgumentValue ((p0 is null) ? IntPtr.Zero : p0.Handle);
					__args [1] = new JniArgumentValue ((p1 is null) ? IntPtr.Zero : p1.Handle);
					// Unlike the outer constructor, the signature is written inline twice. Both
					// copies and the Register attribute must stay identical.
					var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/dravovia/sdk/connection/DravoviaService;Lcom/dravovia/sdk/connection/VersionService;)V", ((object) this).GetType (), __args);
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("(Lcom/dravovia/sdk/connection/DravoviaService;Lcom/dravovia/sdk/connection/VersionService;)V", this, __args);
				} finally {
					// Keeps both service arguments reachable until construction has finished with
					// their handles.
					global::System.GC.KeepAlive (p0);
					global::System.GC.KeepAlive (p1);
				}
			}

		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='ConnectionCallback']"
		[Register ("com/dravovia/sdk/connection/BeaconConnection$ConnectionCallback", "", "TortaDor.Connection.BeaconConnection/IConnectionCallbackInvoker")]
		public interface IConnectionCallback : IJavaObject, IDisposable, IJavaPeerable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='ConnectionCallback']/method[@name='onAuthenticated' and count(parameter)=1 and parameter[1][@type='com.dravovia.sdk.connection.BeaconConnection.BeaconCharacteristics']]"
			[Register ("onAuthenticated", "(Lcom/dravovia/sdk/connection/BeaconConnection$BeaconCharacteristics;)V", "GetOnAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_Handler:TortaDor.Connection.BeaconConnection/IConnectionCallbackInvoker, DravoviaBinding")]
			void OnAuthenticated (global::TortaDor.Connection.BeaconConnection.BeaconCharacteristics? p0);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='ConnectionCallback']/method[@name='onAuthenticationError' and count(parameter)=0]"
			[Register ("onAuthenticationError", "()V", "GetOnAuthenticationErrorHandler:TortaDor.Connection.BeaconConnection/IConnectionCallbackInvoker, DravoviaBinding")]
			void OnAuthenticationError ();

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='ConnectionCallback']/method[@name='onDisconnected' and count(parameter)=0]"
			[Register ("onDisconnected", "()V", "GetOnDisconnectedHandler:TortaDor.Connection.BeaconConnection/IConnectionCallbackInvoker, DravoviaBinding")]
			void OnDisconnected ();

		}

		/// <summary>
		/// Wraps a Java ConnectionCallback that has no managed implementation, so .NET code can
		/// call it through IConnectionCallback. The interface's Register attribute names this type,
		/// and its connector strings name the handler getters below together with the assembly
		/// DravoviaBinding. Renaming any of them breaks registration.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/connection/BeaconConnection$ConnectionCallback", DoNotGenerateAcw=true)]
		internal class IConnectionCallbackInvoker : global::Java.Lang.Object, IConnectionCallback {
			/// <summary>
			/// Member table for the callback interface's Java class. It is used for the interface
			/// type check, not for calling methods.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/BeaconConnection$ConnectionCallback", typeof (IConnectionCallbackInvoker));

			/// <summary>
			/// Class handle of the interface itself. Validate uses it to test that a wrapped object
			/// implements it.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				// Returns the per-instance class_ref, the concrete class of the wrapped Java
				// object, not the interface class in _members.
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference owned by this invoker. The constructor creates it and Dispose
			/// releases it, and the method IDs below are looked up against it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Hides the inherited GetObject to return an interface-typed peer. The null-forgiving
			/// operator means a zero handle is not expected by callers.
			/// </summary>
			public static new IConnectionCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IConnectionCallback> (handle, transfer)!;
			}

			/// <summary>
			/// Runs as the base-constructor argument, before the base stores the handle, so an
			/// object of the wrong Java type is rejected before any wrapper exists. The exception
			/// message names the object's actual Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dravovia.sdk.connection.BeaconConnection.ConnectionCallback"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference, then zeroes it so a second Dispose does not
			/// delete it twice. The base disposal runs last.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// The local reference from GetObjectClass is valid only in the current JNI frame. It
			/// is promoted to a global reference so later calls can use it, and the local one is
			/// deleted at once.
			/// </summary>
			public IConnectionCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate? cb_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_;
			/// <summary>
			/// Named in the interface's Register connector strings. The runtime uses it when Java
			/// calls onAuthenticated on an object implemented in managed code.
			/// </summary>
			static Delegate GetOnAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_Handler ()
			{
				if (cb_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_ is null)
					cb_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_OnAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_));
				return cb_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_;
			}

			/// <summary>
			/// Looks up the managed callback and wraps the characteristics handle as
			/// BeaconCharacteristics, taking ownership of neither reference.
			/// </summary>
			static void n_OnAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				var __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.BeaconConnection.IConnectionCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				var p0 = global::Java.Lang.Object.GetObject<TortaDor.Connection.BeaconConnection.BeaconCharacteristics> (native_p0, JniHandleOwnership.DoNotTransfer)!;
				__this.OnAuthenticated (p0);
			}

			/// <summary>
			/// Per-instance cache for the method ID. Zero means it has not been looked up yet on
			/// this object's class.
			/// </summary>
			IntPtr id_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_;
			public unsafe void OnAuthenticated (global::TortaDor.Connection.BeaconConnection.BeaconCharacteristics? p0)
			{
				if (id_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_ == IntPtr.Zero)
					id_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_ = JNIEnv.GetMethodID (class_ref, "onAuthenticated", "(Lcom/dravovia/sdk/connection/BeaconConnection$BeaconCharacteristics;)V");
				// Single argument slot. A null characteristics object reaches Java as null.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue ((p0 is null) ? IntPtr.Zero : p0.Handle);
				// Calls the Java implementation directly through JNI, using the ID resolved on the
				// concrete class.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAuthenticated_Lcom_tortador_connection_BeaconConnection_BeaconCharacteristics_, __args);
			}

			static Delegate? cb_onAuthenticationError;
			static Delegate GetOnAuthenticationErrorHandler ()
			{
				if (cb_onAuthenticationError is null)
					cb_onAuthenticationError = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnAuthenticationError));
				return cb_onAuthenticationError;
			}

			/// <summary>
			/// Java-to-managed path for onAuthenticationError, which takes no arguments.
			/// </summary>
			static void n_OnAuthenticationError (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<TortaDor.Connection.BeaconConnection.IConnectionCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.OnAuthenticationError ();
			}

			IntPtr id_onAuthenticationError;
			/// <summary>
			/// Resolves the method ID on first use and then calls the Java implementation with no
			/// arguments.
			/// </summary>
			public void OnAuthenticationError ()
			{
				if (id_onAuthenticationError == IntPtr.Zero)
					id_onAuthenticationError = JNIEnv.GetMethodID (class_ref, "onAuthenticationError", "()V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAuthenticationError);
			}

			static Delegate? cb_onDisconnected;
			static Delegate GetOnDisconnectedHandler ()
			{
				if (cb_onDisconnected is null)
					cb_onDisconnected = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnDisconnected));
				return cb_onDisconnected;
			}

			/// <summary>
			/// Java-to-managed path for onDisconnected. It calls the managed implementation's
			/// OnDisconnected.
			/// </summary>
			static void n_OnDisconnected (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<TortaDor.Connection.BeaconConnection.IConnectionCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.OnDisconnected ();
			}

			IntPtr id_onDisconnected;
			/// <summary>
			/// Same lazy method-ID lookup as the other invoker methods, then a void call into Java.
			/// </summary>
			public void OnDisconnected ()
			{
				if (id_onDisconnected == IntPtr.Zero)
					id_onDisconnected = JNIEnv.GetMethodID (class_ref, "onDisconnected", "()V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onDisconnected);
			}

		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='WriteCallback']"
		[Register ("com/dravovia/sdk/connection/BeaconConnection$WriteCallback", "", "TortaDor.Connection.BeaconConnection/IWriteCallbackInvoker")]
		public interface IWriteCallback : IJavaObject, IDisposable, IJavaPeerable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='WriteCallback']/method[@name='onError' and count(parameter)=0]"
			[Register ("onError", "()V", "GetOnErrorHandler:TortaDor.Connection.BeaconConnection/IWriteCallbackInvoker, DravoviaBinding")]
			void OnError ();

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='BeaconConnection']/interface[@name='WriteCallback']/method[@name='onSuccess' and count(parameter)=0]"
			[Register ("onSuccess", "()V", "GetOnSuccessHandler:TortaDor.Connection.BeaconConnection/IWriteCallbackInvoker, DravoviaBinding")]
			void OnSuccess ();

		}

		/// <summary>
		/// Wraps a Java-implemented WriteCallback for managed callers in the same way as
		/// IConnectionCallbackInvoker, with two methods. It is the type the write methods' n_ entry
		/// points receive when the callback comes from Java.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/connection/BeaconConnection$WriteCallback", DoNotGenerateAcw=true)]
		internal class IWriteCallbackInvoker : global::Java.Lang.Object, IWriteCallback {
			/// <summary>
			/// Keyed on the WriteCallback interface class, used for the type check in Validate.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/BeaconConnection$WriteCallback", typeof (IWriteCallbackInvoker));

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				// Returns the concrete class of the wrapped object, held in class_ref, rather than
				// the interface class.
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global class reference created in the constructor and released in Dispose. Method
			/// IDs are resolved against it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the interface-typed peer for a handle, hiding the inherited GetObject.
			/// </summary>
			public static new IWriteCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IWriteCallback> (handle, transfer)!;
			}

			/// <summary>
			/// Rejects, before the base constructor keeps the handle, any object that does not
			/// implement the WriteCallback interface. It throws InvalidCastException with both
			/// class names.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dravovia.sdk.connection.BeaconConnection.WriteCallback"));
				return handle;
			}

			/// <summary>
			/// Frees the global class reference once and zeroes it, so a repeated Dispose is
			/// harmless, then disposes the base.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Promotes the object's class to a global reference for later method-ID lookups and
			/// frees the temporary local reference.
			/// </summary>
			public IWriteCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate? cb_onError;
			/// <summary>
			/// Named in the onError connector string on IWriteCallback. It builds the delegate once
			/// and then returns the cached one.
			/// </summary>
			static Delegate GetOnErrorHandler ()
			{
				if (cb_onError is null)
					cb_onError = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnError));
				return cb_onError;
			}

			/// <summary>
			/// Entry point when Java reports a failed write to a managed callback. It forwards to
			/// the managed OnError.
			/// </summary>
			static void n_OnError (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<TortaDor.Connection.BeaconConnection.IWriteCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.OnError ();
			}

			IntPtr id_onError;
			/// <summary>
			/// Calls the Java callback's onError, looking up and caching the method ID on the first
			/// call only.
			/// </summary>
			public void OnError ()
			{
				if (id_onError == IntPtr.Zero)
					id_onError = JNIEnv.GetMethodID (class_ref, "onError", "()V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onError);
			}

			static Delegate? cb_onSuccess;
			/// <summary>
			/// Named in the onSuccess connector string. It follows the same caching as
			/// GetOnErrorHandler.
			/// </summary>
			static Delegate GetOnSuccessHandler ()
			{
				if (cb_onSuccess is null)
					cb_onSuccess = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnSuccess));
				return cb_onSuccess;
			}

			/// <summary>
			/// Entry point when Java reports a successful write to a managed callback. It forwards
			/// to OnSuccess.
			/// </summary>
			static void n_OnSuccess (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<TortaDor.Connection.BeaconConnection.IWriteCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.OnSuccess ();
			}

			IntPtr id_onSuccess;
			/// <summary>
			/// Calls the Java callback's onSuccess, using the per-instance cached method ID once it
			/// has been resolved.
			/// </summary>
			public void OnSuccess ()
			{
				if (id_onSuccess == IntPtr.Zero)
					id_onSuccess = JNIEnv.GetMethodID (class_ref, "onSuccess", "()V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSuccess);
			}

		}

	}
}
