/*
 * Managed C# peers let .NET code call a Java Bluetooth service class and interface through JNI,
 * and let Java call back into managed overrides. Each Java method is bridged both ways. The public
 * virtual member calls the Java method through `_members`, keyed by a name-plus-signature string.
 * The static `n_` method is what Java invokes; it finds the managed peer and forwards to that
 * virtual member, and its `Get...Handler` method creates and caches the delegate.
 * `IBluetoothServiceInvoker` wraps any Java object implementing the interface: it checks the
 * object's class, then keeps a global class reference to look up and call `update`.
 */
using Android.Bluetooth;
using Android.Runtime;
using TortaDor.Connection;
using Java.Lang;
using Java.Util;
using System;
using System.Collections.Generic;

namespace TortaDor.Connection
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='VersionService']"
	[Register ("com/dravovia/sdk/connection/VersionService", DoNotGenerateAcw=true)]
	public class VersionService : global::Java.Lang.Object, global::TortaDor.Connection.IBluetoothService
	{
		/// <summary>
		/// Shared JNI lookup for the Java class named here. The constructor and every property and
		/// method below resolve their Java member through it, by the `__id` string each one
		/// declares.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/VersionService", typeof (VersionService));

		/// <summary>
		/// Raw handle of the Java class, read from the same peer type that `_members` holds.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning `_members` makes calls made through the base `Java.Lang.Object` resolve
		/// against this Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with `ThresholdType`, tells the runtime which Java class and managed type this
		/// wrapper stands for, both taken from `_members`.
		/// </summary>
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
	/// Wraps a Java object that already exists; `transfer` says whether this wrapper takes over the
	/// incoming reference or leaves it with the caller.
	/// </summary>
	protected VersionService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='VersionService']/constructor[@name='VersionService' and count(parameter)=0]"
	[Register (".ctor", "()V", "")]
	public unsafe VersionService () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// JNI signature of the no-argument Java constructor: `()` takes nothing and `V` returns
		// void.
		const string __id = "()V";

		// A nonzero handle means a Java object is already attached to this instance, so creating
		// another would leave two Java objects for one managed peer.
		if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
			return;

		try {
			// The object is created for the runtime type of `this`, so a managed subclass is
			// matched to its own Java class. `SetHandle` takes over the local reference before
			// `FinishCreateInstance` runs, so that call can act on this object's handle.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		} finally {
		}
	}

	/// <summary>
	/// Cached delegate for Java's calls to `getAvailableCharacteristics`; it stays null until the
	/// handler below is first asked for it.
	/// </summary>
	static Delegate cb_getAvailableCharacteristics;
#pragma warning disable 0169
	/// <summary>
	/// Named in the `Register` attribute on `AvailableCharacteristics`. On its first call it wraps
	/// `n_GetAvailableCharacteristics` in a delegate, and later calls return that same delegate.
	/// </summary>
	static Delegate GetGetAvailableCharacteristicsHandler ()
	{
		if (cb_getAvailableCharacteristics == null)
			cb_getAvailableCharacteristics = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAvailableCharacteristics);
		return cb_getAvailableCharacteristics;
	}

	/// <summary>
	/// Entry point Java uses. It finds the managed peer for `native__this` without taking ownership
	/// of that reference, then reads the virtual property so that a managed override runs. The
	/// resulting collection goes back to Java as a new local reference.
	/// </summary>
	static IntPtr n_GetAvailableCharacteristics (IntPtr jnienv, IntPtr native__this)
	{
		global::TortaDor.Connection.VersionService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.VersionService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return JavaCollection<global::Android.Bluetooth.BluetoothGattCharacteristic>.ToLocalJniHandle (__this.AvailableCharacteristics);
	}
#pragma warning restore 0169

	/// <summary>
	/// Calls Java's `getAvailableCharacteristics` on this object and wraps the returned
	/// `java.util.Collection` as a managed collection of characteristics.
	/// </summary>
	public virtual unsafe global::System.Collections.Generic.ICollection<global::Android.Bluetooth.BluetoothGattCharacteristic> AvailableCharacteristics {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='VersionService']/method[@name='getAvailableCharacteristics' and count(parameter)=0]"
		[Register ("getAvailableCharacteristics", "()Ljava/util/Collection;", "GetGetAvailableCharacteristicsHandler")]
		get {
			// The part after the dot is the JNI signature: no arguments, returning
			// `java.util.Collection`.
			const string __id = "getAvailableCharacteristics.()Ljava/util/Collection;";
			try {
				// The argument pointer is null because the Java method takes no parameters.
				// `TransferLocalRef` below hands the returned local reference over to the
				// collection wrapper.
				global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JavaCollection<global::Android.Bluetooth.BluetoothGattCharacteristic>.FromJniHandle (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// Cached delegate for Java's calls to `getHardwareVersion`, filled lazily by the handler
	/// below.
	/// </summary>
	static Delegate cb_getHardwareVersion;
#pragma warning disable 0169
	static Delegate GetGetHardwareVersionHandler ()
	{
		if (cb_getHardwareVersion == null)
			cb_getHardwareVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHardwareVersion);
		return cb_getHardwareVersion;
	}

	/// <summary>
	/// Reads the managed `HardwareVersion` property, which may be overridden, and returns it to
	/// Java as a new Java string.
	/// </summary>
	static IntPtr n_GetHardwareVersion (IntPtr jnienv, IntPtr native__this)
	{
		global::TortaDor.Connection.VersionService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.VersionService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return JNIEnv.NewString (__this.HardwareVersion);
	}
#pragma warning restore 0169

	/// <summary>
	/// Calls Java's `getHardwareVersion` and converts the returned Java string to a .NET string.
	/// `TransferLocalRef` lets the conversion release the local reference afterwards.
	/// </summary>
	public virtual unsafe string HardwareVersion {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='VersionService']/method[@name='getHardwareVersion' and count(parameter)=0]"
		[Register ("getHardwareVersion", "()Ljava/lang/String;", "GetGetHardwareVersionHandler")]
		get {
			const string __id = "getHardwareVersion.()Ljava/lang/String;";
			try {
				global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// Follows the same pattern as the hardware-version members, but for `getSoftwareVersion`.
	/// </summary>
	static Delegate cb_getSoftwareVersion;
#pragma warning disable 0169
	static Delegate GetGetSoftwareVersionHandler ()
	{
		if (cb_getSoftwareVersion == null)
			cb_getSoftwareVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSoftwareVersion);
		return cb_getSoftwareVersion;
	}

	/// <summary>
	/// Called from Java. It reads the managed `SoftwareVersion` property and returns it as a new
	/// Java string.
	/// </summary>
	static IntPtr n_GetSoftwareVersion (IntPtr jnienv, IntPtr native__this)
	{
		global::TortaDor.Connection.VersionService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.VersionService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		return JNIEnv.NewString (__this.SoftwareVersion);
	}
#pragma warning restore 0169

	/// <summary>
	/// Calls Java's `getSoftwareVersion` and converts its result to a .NET string, releasing the
	/// local reference.
	/// </summary>
	public virtual unsafe string SoftwareVersion {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='VersionService']/method[@name='getSoftwareVersion' and count(parameter)=0]"
		[Register ("getSoftwareVersion", "()Ljava/lang/String;", "GetGetSoftwareVersionHandler")]
		get {
			const string __id = "getSoftwareVersion.()Ljava/lang/String;";
			try {
				global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	/// <summary>
	/// Cached delegate for Java's calls to `processGattServices`, created on first request by the
	/// handler below.
	/// </summary>
	static Delegate cb_processGattServices_Ljava_util_List_;
#pragma warning disable 0169
	static Delegate GetProcessGattServices_Ljava_util_List_Handler ()
	{
		if (cb_processGattServices_Ljava_util_List_ == null)
			cb_processGattServices_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ProcessGattServices_Ljava_util_List_);
		return cb_processGattServices_Ljava_util_List_;
	}

	/// <summary>
	/// Called from Java with a `java.util.List`. The list is wrapped with `DoNotTransfer`, so the
	/// reference Java passed in stays owned by the caller; the wrapper is then handed to the
	/// virtual `ProcessGattServices`.
	/// </summary>
	static void n_ProcessGattServices_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::TortaDor.Connection.VersionService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.VersionService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::System.Collections.Generic.IList<global::Android.Bluetooth.BluetoothGattService>? p0 = JavaList<global::Android.Bluetooth.BluetoothGattService>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
		__this.ProcessGattServices (p0!);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='VersionService']/method[@name='processGattServices' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;android.bluetooth.BluetoothGattService&gt;']]"
	[Register ("processGattServices", "(Ljava/util/List;)V", "GetProcessGattServices_Ljava_util_List_Handler")]
	public virtual unsafe void ProcessGattServices (global::System.Collections.Generic.IList<global::Android.Bluetooth.BluetoothGattService>? p0)
	{
		// JNI signature: one `java.util.List` argument, void result.
		const string __id = "processGattServices.(Ljava/util/List;)V";
		// Converted before the `try`, so the `finally` block can always delete the local reference
		// this call creates.
		IntPtr native_p0 = JavaList<global::Android.Bluetooth.BluetoothGattService>.ToLocalJniHandle (p0);
		try {
			// One stack-allocated slot, matching the single parameter in the signature.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			// Frees the local reference made above. `KeepAlive` keeps `p0` from being collected
			// before the Java call has returned.
			JNIEnv.DeleteLocalRef (native_p0);
			GC.KeepAlive (p0);
		}
	}

	/// <summary>
	/// Cached delegate for Java's calls to `update` on this class, created lazily.
	/// </summary>
	static Delegate cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
	static Delegate GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
	{
		if (cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
			cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_);
		return cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;
	}

	/// <summary>
	/// Called from Java. It wraps the characteristic without taking over the caller's reference and
	/// forwards it to the virtual `Update`.
	/// </summary>
	static void n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
	{
		global::TortaDor.Connection.VersionService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.VersionService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::Android.Bluetooth.BluetoothGattCharacteristic? p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p0, JniHandleOwnership.DoNotTransfer)!;
		__this.Update (p0!);
	}
#pragma warning restore 0169

	// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/class[@name='VersionService']/method[@name='update' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothGattCharacteristic']]"
	[Register ("update", "(Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
	public virtual unsafe void Update (global::Android.Bluetooth.BluetoothGattCharacteristic? p0)
	{
		// JNI signature: one `BluetoothGattCharacteristic` argument, void result.
		const string __id = "update.(Landroid/bluetooth/BluetoothGattCharacteristic;)V";
		try {
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null `p0` is passed to Java as a zero handle, that is, Java null. Otherwise the
			// existing handle is passed directly, and since no new reference is made, the
			// `finally` has nothing to delete.
			__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		} finally {
			// Keeps `p0` reachable until the Java call completes, so its handle stays valid during
			// the call.
			GC.KeepAlive (p0);
		}
	}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dravovia.sdk.connection']/interface[@name='BluetoothService']"
	[Register ("com/dravovia/sdk/connection/BluetoothService", "", "TortaDor.Connection.IBluetoothServiceInvoker")]
	public interface IBluetoothService : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dravovia.sdk.connection']/interface[@name='BluetoothService']/method[@name='update' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothGattCharacteristic']]"
		[Register ("update", "(Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler:TortaDor.Connection.IBluetoothServiceInvoker, DravoviaBinding")]
		void Update (global::Android.Bluetooth.BluetoothGattCharacteristic? p0);

	}
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dravovia.sdk.connection']/interface[@name='BluetoothService']"
	[Register ("com/dravovia/sdk/connection/BluetoothService", DoNotGenerateAcw=true)]
	internal class IBluetoothServiceInvoker : global::Java.Lang.Object, IBluetoothService {

		/// <summary>
		/// Lookup keyed to the Java interface name rather than to a concrete class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/BluetoothService", typeof (IBluetoothServiceInvoker));

		/// <summary>
		/// Handle of the interface type. `Validate` uses it to test wrapped objects.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Base-class calls resolve against the interface through `_members`.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Unlike `VersionService`, this returns the per-instance `class_ref`, which is the
			// concrete Java class of the wrapped object.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's Java class. It is set in the constructor, used
		/// for method lookup, and released in `Dispose`.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed `IBluetoothService` for a Java handle, with `transfer` deciding who
		/// owns the reference.
		/// </summary>
		public static new IBluetoothService? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::TortaDor.Connection.IBluetoothService> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle. If the Java object does not implement
		/// `BluetoothService`, it throws `InvalidCastException` naming the object's actual class
		/// and the interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dravovia.sdk.connection.BluetoothService"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The global reference is deleted at most once: it is zeroed afterwards, so a second
			// `Dispose` skips the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBluetoothServiceInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// `GetObjectClass` returns a local reference, valid only for the current native frame.
			// It is promoted to a global reference so `class_ref` outlives this constructor, and
			// then the local one is freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for Java's calls to `update` made through the interface.
		/// </summary>
		static Delegate? cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
		static Delegate GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_);
			return cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Called from Java. It finds the managed `IBluetoothService` peer and forwards the wrapped
		/// characteristic to its `Update`.
		/// </summary>
		static void n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.Connection.IBluetoothService? __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.IBluetoothService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattCharacteristic? p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.Update (p0!);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for `update`. It stays zero until the first `Update` call looks it up on
		/// `class_ref`, and that ID is reused afterwards.
		/// </summary>
		IntPtr id_update_Landroid_bluetooth_BluetoothGattCharacteristic_;
		public unsafe void Update (global::Android.Bluetooth.BluetoothGattCharacteristic? p0)
		{
			if (id_update_Landroid_bluetooth_BluetoothGattCharacteristic_ == IntPtr.Zero)
				id_update_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNIEnv.GetMethodID (class_ref, "update", "(Landroid/bluetooth/BluetoothGattCharacteristic;)V");
			// Builds a one-slot argument array, with a null characteristic passed as a zero
			// handle. `CallVoidMethod` then dispatches virtually on the Java object, so the
			// object's own implementation runs.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_update_Landroid_bluetooth_BluetoothGattCharacteristic_, __args);
		}

	}

}
