/*
 * Exposes two Java classes to .NET through JNI: a static helper class with two long-valued
 * operations, and AuthService, a Bluetooth service object. Each outgoing call packs its arguments
 * into a stack-allocated JniArgumentValue buffer and invokes the Java method by name and JNI
 * signature through the class's single static JniPeerMembers. AuthService also works in the other
 * direction. Each Register attribute names a connector method that lazily builds and caches a
 * delegate. Java invokes that delegate, and the matching n_ method finds the managed peer and
 * calls the virtual member, so managed overrides run when Java code calls these methods.
 */
namespace TortaDor.Internal {
	/// <summary>
	/// DoNotGenerateAcw=true binds this type to a Java class that already exists instead of
	/// emitting a Java wrapper class for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/dravovia/sdk/internal/UnsignedLongs", DoNotGenerateAcw=true)]
	public sealed class UnsignedLongs : global::Java.Lang.Object {

		/// <summary>
		/// Stored as the signed long -1, whose 64-bit pattern is all ones; read as unsigned, that
		/// is 2^64−1 (18446744073709551615).
		/// </summary>
		[global::Android.Runtime.Register ("MAX_VALUE")]
		public const long MaxValue = -1;

		/// <summary>
		/// Passes both longs unchanged as jlong arguments to the Java static method and returns its
		/// int result as is.
		/// </summary>
		[global::Android.Runtime.Register ("compare", "(JJ)I", "")]
		public static unsafe int Compare (long p0, long p1)
		{
			// The argument buffer lives on the stack and is valid only for the duration of this
			// call, so nothing is heap-allocated per invocation.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			__args [1] = new global::Java.Interop.JniArgumentValue (p1);
			// The key "compare.(JJ)I" joins the Java method name and its JNI signature. It must
			// match the Java declaration exactly or the method lookup fails at run time.
			return _members.StaticMethods.InvokeInt32Method ("compare.(JJ)I", __args);
		}

		/// <summary>
		/// Passes both longs unchanged to the Java static method and returns its 64-bit result
		/// without conversion.
		/// </summary>
		[global::Android.Runtime.Register ("remainder", "(JJ)J", "")]
		public static unsafe long Remainder (long p0, long p1)
		{
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			__args [1] = new global::Java.Interop.JniArgumentValue (p1);
			return _members.StaticMethods.InvokeInt64Method ("remainder.(JJ)J", __args);
		}

		/// <summary>
		/// One instance is shared by every call on this class, and every member lookup goes through
		/// it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/dravovia/sdk/internal/UnsignedLongs", typeof (UnsignedLongs));

		/// <summary>
		/// Raw JNI handle of the Java class object, taken from the shared peer members.
		/// </summary>
		internal static new nint class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report the bound Java class and managed type to the
		/// base-class machinery.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override nint ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer states whether this wrapper takes ownership
		/// of that reference.
		/// </summary>
		internal UnsignedLongs (nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}

namespace TortaDor.Connection {
	/// <summary>
	/// Binds the existing Java class and implements IBluetoothService. Its members are virtual so a
	/// subclass can override them and have Java calls reach the override.
	/// </summary>
	[global::Android.Runtime.Register ("com/dravovia/sdk/connection/AuthService", DoNotGenerateAcw=true)]
	public class AuthService : global::Java.Lang.Object, global::TortaDor.Connection.IBluetoothService {

		/// <summary>
		/// Callback delegates start as null, are built on the first request from the connector that
		/// owns each one, and are then reused.
		/// </summary>
		static global::System.Delegate? cb_getAuthSeedCharacteristic;
		static global::System.Delegate? cb_getAuthVectorCharacteristic;
		static global::System.Delegate? cb_isAvailable;
		static global::System.Delegate? cb_isAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_;
		static global::System.Delegate? cb_isAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_;
		static global::System.Delegate? cb_processGattServices_Ljava_util_List_;
		static global::System.Delegate? cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;

		/// <summary>
		/// Shared by all AuthService instances and subclasses for Java method lookup and
		/// invocation.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/dravovia/sdk/connection/AuthService", typeof (AuthService));

		internal static new nint class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override nint ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists, rather than creating a
		/// new one.
		/// </summary>
		protected AuthService (nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public virtual unsafe global::Android.Bluetooth.BluetoothGattCharacteristic AuthSeedCharacteristic {
			[global::Android.Runtime.Register ("getAuthSeedCharacteristic", "()Landroid/bluetooth/BluetoothGattCharacteristic;", "GetGetAuthSeedCharacteristicHandler")]
			get {
				// Passing null as the argument pointer means the Java getter takes no arguments.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getAuthSeedCharacteristic.()Landroid/bluetooth/BluetoothGattCharacteristic;", this, null);
				// TransferLocalRef hands the returned local reference to the wrapper, which takes
				// ownership of it; the caller must not delete it.
				return global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		public virtual unsafe global::Android.Bluetooth.BluetoothGattCharacteristic AuthVectorCharacteristic {
			[global::Android.Runtime.Register ("getAuthVectorCharacteristic", "()Landroid/bluetooth/BluetoothGattCharacteristic;", "GetGetAuthVectorCharacteristicHandler")]
			get {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getAuthVectorCharacteristic.()Landroid/bluetooth/BluetoothGattCharacteristic;", this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Asks the Java object through its isAvailable()Z method and returns the boolean it gives.
		/// </summary>
		public virtual unsafe bool IsAvailable {
			[global::Android.Runtime.Register ("isAvailable", "()Z", "GetIsAvailableHandler")]
			get {
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isAvailable.()Z", this, null);
			}
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe AuthService () : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object already exists for this instance, so creating a
			// second one is skipped.
			if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
				return;

			global::Java.Interop.JniObjectReference o;

			// Passing the runtime type lets a managed subclass get an instance of its own Java
			// class rather than the base class.
			o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			// The handle must be attached before FinishCreateInstance runs the Java ()V
			// constructor, so that callbacks made during construction resolve to this object.
			SetHandle (o.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// The runtime calls this connector by the name given in the getter's Register attribute
		/// and registers the returned delegate as the Java native implementation.
		/// </summary>
		private static global::System.Delegate GetGetAuthSeedCharacteristicHandler ()
		{
			if (cb_getAuthSeedCharacteristic == null)
				cb_getAuthSeedCharacteristic = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetAuthSeedCharacteristic));

			return cb_getAuthSeedCharacteristic;
		}

		/// <summary>
		/// Entry point from Java. It resolves the managed peer without taking ownership of the
		/// incoming reference, reads the virtual property (which may be overridden), and returns a
		/// new local reference to Java.
		/// </summary>
		private static nint n_GetAuthSeedCharacteristic (nint jnienv, nint native__this)
		{
			TortaDor.Connection.AuthService __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.AuthService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.AuthSeedCharacteristic);
		}

		private static global::System.Delegate GetGetAuthVectorCharacteristicHandler ()
		{
			if (cb_getAuthVectorCharacteristic == null)
				cb_getAuthVectorCharacteristic = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetAuthVectorCharacteristic));

			return cb_getAuthVectorCharacteristic;
		}

		/// <summary>
		/// Same path as the seed getter, but reads AuthVectorCharacteristic.
		/// </summary>
		private static nint n_GetAuthVectorCharacteristic (nint jnienv, nint native__this)
		{
			TortaDor.Connection.AuthService __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.AuthService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.AuthVectorCharacteristic);
		}

		/// <summary>
		/// Connector for isAvailable; the delegate type matches a JNI call that takes no arguments
		/// and returns a boolean.
		/// </summary>
		private static global::System.Delegate GetIsAvailableHandler ()
		{
			if (cb_isAvailable == null)
				cb_isAvailable = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_IsAvailable));

			return cb_isAvailable;
		}

		/// <summary>
		/// Returns the managed property, so an override's value is what Java sees.
		/// </summary>
		private static bool n_IsAvailable (nint jnienv, nint native__this)
		{
			TortaDor.Connection.AuthService __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.AuthService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			return __this.IsAvailable;
		}

		/// <summary>
		/// Asks the Java object whether the given characteristic is the seed characteristic, and
		/// returns its boolean answer.
		/// </summary>
		[global::Android.Runtime.Register ("isAuthSeedCharacteristic", "(Landroid/bluetooth/BluetoothGattCharacteristic;)Z", "GetIsAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe bool IsAuthSeedCharacteristic (global::Android.Bluetooth.BluetoothGattCharacteristic? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null characteristic is sent as a zero handle, which Java receives as null.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isAuthSeedCharacteristic.(Landroid/bluetooth/BluetoothGattCharacteristic;)Z", this, __args);
			} finally {
				// Keeps the managed wrapper, and with it the handle, alive until the Java call has
				// returned.
				global::System.GC.KeepAlive (p0);
			}
		}

		private static global::System.Delegate GetIsAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_isAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_isAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_Z (n_IsAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_));

			return cb_isAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Called from Java. Wraps the characteristic without taking ownership, so the reference
		/// still belongs to Java. A zero handle arrives here as null.
		/// </summary>
		private static bool n_IsAuthSeedCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_ (nint jnienv, nint native__this, nint native_p0)
		{
			TortaDor.Connection.AuthService __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.AuthService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Bluetooth.BluetoothGattCharacteristic? p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsAuthSeedCharacteristic (p0);
			return __ret;
		}

		/// <summary>
		/// Same marshalling as IsAuthSeedCharacteristic, directed at the vector-characteristic
		/// check.
		/// </summary>
		[global::Android.Runtime.Register ("isAuthVectorCharacteristic", "(Landroid/bluetooth/BluetoothGattCharacteristic;)Z", "GetIsAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe bool IsAuthVectorCharacteristic (global::Android.Bluetooth.BluetoothGattCharacteristic? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isAuthVectorCharacteristic.(Landroid/bluetooth/BluetoothGattCharacteristic;)Z", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		private static global::System.Delegate GetIsAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_isAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_isAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_Z (n_IsAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_));

			return cb_isAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Called from Java; dispatches to the virtual IsAuthVectorCharacteristic with the wrapped
		/// argument.
		/// </summary>
		private static bool n_IsAuthVectorCharacteristic_Landroid_bluetooth_BluetoothGattCharacteristic_ (nint jnienv, nint native__this, nint native_p0)
		{
			TortaDor.Connection.AuthService __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.AuthService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Bluetooth.BluetoothGattCharacteristic? p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsAuthVectorCharacteristic (p0);
			return __ret;
		}

		/// <summary>
		/// Hands a managed list of GATT services to the Java method.
		/// </summary>
		[global::Android.Runtime.Register ("processGattServices", "(Ljava/util/List;)V", "GetProcessGattServices_Ljava_util_List_Handler")]
		public virtual unsafe void ProcessGattServices (global::System.Collections.Generic.IList<global::Android.Bluetooth.BluetoothGattService>? p0)
		{
			// Produces a new JNI local reference to a Java list holding the elements; this method
			// owns that reference and must delete it.
			nint native_p0 = global::Android.Runtime.JavaList<global::Android.Bluetooth.BluetoothGattService>.ToLocalJniHandle (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("processGattServices.(Ljava/util/List;)V", this, __args);
			} finally {
				// Deleting the local reference in finally releases it even if the Java call
				// throws, so repeated calls do not fill the JNI local reference table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				global::System.GC.KeepAlive (p0);
			}
		}

		private static global::System.Delegate GetProcessGattServices_Ljava_util_List_Handler ()
		{
			if (cb_processGattServices_Ljava_util_List_ == null)
				cb_processGattServices_Ljava_util_List_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_ProcessGattServices_Ljava_util_List_));

			return cb_processGattServices_Ljava_util_List_;
		}

		/// <summary>
		/// Called from Java. Wraps the incoming java.util.List as an IList view without taking
		/// ownership, then passes it to the virtual method.
		/// </summary>
		private static void n_ProcessGattServices_Ljava_util_List_ (nint jnienv, nint native__this, nint native_p0)
		{
			TortaDor.Connection.AuthService __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.AuthService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Android.Bluetooth.BluetoothGattService>? p0 = global::Android.Runtime.JavaList<global::Android.Bluetooth.BluetoothGattService>.FromJniHandle (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ProcessGattServices (p0);
		}

		/// <summary>
		/// Sends a characteristic, or null as a zero handle, to the Java void method and returns
		/// nothing.
		/// </summary>
		[global::Android.Runtime.Register ("update", "(Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe void Update (global::Android.Bluetooth.BluetoothGattCharacteristic? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("update.(Landroid/bluetooth/BluetoothGattCharacteristic;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Connector for update; the delegate type matches a JNI call that takes one object
		/// argument and returns void.
		/// </summary>
		private static global::System.Delegate GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_));

			return cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Called from Java. Resolves this object and the characteristic without taking ownership,
		/// then calls the virtual Update so an override receives it.
		/// </summary>
		private static void n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_ (nint jnienv, nint native__this, nint native_p0)
		{
			TortaDor.Connection.AuthService __this = global::Java.Lang.Object.GetObject<TortaDor.Connection.AuthService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Bluetooth.BluetoothGattCharacteristic? p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Update (p0);
		}
	}
}
