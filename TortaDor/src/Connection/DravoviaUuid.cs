/*
 * Gives managed code access to a Java class's static UUID fields and to a Java service class's
 * instance methods through JNI. DravoviaUuid reads each UUID field by name on every property
 * access and wraps the returned reference as a Java.Util.UUID. DravoviaService sends each managed
 * property and method call to the Java method with the same JNI signature. Each of those members
 * is paired with a static n_ callback and a lazily built delegate, so Java code can call back into
 * a managed subclass override. Each type looks up its Java class, fields and methods through its
 * own static _members table, built from the class path.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TortaDor.Connection {
	/// <summary>
	/// DoNotGenerateAcw=true marks a Java class that already exists, so no Java wrapper class is
	/// emitted for it; the path must be the same one passed to _members below.
	/// </summary>
	[Android.Runtime.RegisterAttribute ("com/dravovia/sdk/connection/DravoviaUuid", DoNotGenerateAcw=true)]
	public class DravoviaUuid : Java.Lang.Object {
		[global::Android.Runtime.Register ("ADVERTISING_INTERVAL_CHAR")]
			public static Java.Util.UUID AdvertisingIntervalChar {
				get {
					// Nothing is cached, so every read makes a fresh JNI static-field lookup; the
					// key is the field name, a dot, then the JNI type descriptor. TransferLocalRef
					// hands the returned local reference to the wrapper, which then owns releasing
					// it.
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("ADVERTISING_INTERVAL_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("AUTH_SEED_CHAR")]
			public static Java.Util.UUID AuthSeedChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("AUTH_SEED_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("AUTH_SERVICE")]
			public static Java.Util.UUID AuthService {
				get {
					// Same lookup pattern as above; only the field name in the key differs, and it
					// must match the Java field name exactly or the lookup fails at run time.
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("AUTH_SERVICE.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("AUTH_VECTOR_CHAR")]
			public static Java.Util.UUID AuthVectorChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("AUTH_VECTOR_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("BATTERY_CHAR")]
			public static Java.Util.UUID BatteryChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("BATTERY_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("DRAVOVIA_SERVICE")]
			public static Java.Util.UUID DravoviaService {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("DRAVOVIA_SERVICE.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("HARDWARE_VERSION_CHAR")]
			public static Java.Util.UUID HardwareVersionChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("HARDWARE_VERSION_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("MAJOR_CHAR")]
			public static Java.Util.UUID MajorChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("MAJOR_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("MINOR_CHAR")]
			public static Java.Util.UUID MinorChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("MINOR_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("POWER_CHAR")]
			public static Java.Util.UUID PowerChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("POWER_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("SOFTWARE_VERSION_CHAR")]
			public static Java.Util.UUID SoftwareVersionChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("SOFTWARE_VERSION_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("TEMP_CHAR")]
			public static Java.Util.UUID TempChar {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("TEMP_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("UUID_NORMAL_CHAR")]
			public static Java.Util.UUID UuidNormalChar {
				get {
					// As with every UUID property here, a null Java field value becomes a null
					// managed UUID despite the non-nullable return type.
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("UUID_NORMAL_CHAR.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		[global::Android.Runtime.Register ("VERSION_SERVICE")]
			public static Java.Util.UUID VersionService {
				get {
					return Java.Lang.Object.GetObject<Java.Util.UUID>(_members.StaticFields.GetObjectValue ("VERSION_SERVICE.Ljava/util/UUID;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		/// <summary>
		/// Raw JNI handle of the Java class resolved by _members; it is the same value that
		/// ThresholdClass returns.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the base class which Java class and which managed
		/// type this wrapper level stands for.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

			/// <summary>
			/// Wraps a Java object that already exists, for example one handed over from Java;
			/// transfer says whether this wrapper takes over the given reference.
			/// </summary>
			protected DravoviaUuid (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			[global::Android.Runtime.Register (".ctor", "()V", "")]
			public unsafe DravoviaUuid () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// If a handle is already bound, the Java object exists and creating another one
				// would orphan it, so construction stops here.
				if (Handle != IntPtr.Zero)
					return;

				// Start obtains a Java instance for the runtime type (GetType, not the declared
				// type), SetHandle binds it and takes the local reference, and Finish runs the
				// no-argument constructor. The handle is bound before Finish, so the Java object
				// already has its managed peer when construction completes.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			}

		/// <summary>
		/// One table is shared by every instance and every static member of DravoviaUuid; the class
		/// path must match the Register attribute above.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/DravoviaUuid", typeof (DravoviaUuid));
	}

	/// <summary>
	/// The same Java class wrapper pattern, plus the IBluetoothService interface; each virtual
	/// member has a static callback path that lets Java reach managed overrides.
	/// </summary>
	[Register ("com/dravovia/sdk/connection/DravoviaService", DoNotGenerateAcw=true)]
	public class DravoviaService : Java.Lang.Object, global::TortaDor.Connection.IBluetoothService {

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		protected DravoviaService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe DravoviaService () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Caches the callback delegate; it stays null until the runtime first asks for the
		/// handler.
		/// </summary>
		static Delegate? cb_getAdvertisingIntervalMillis;

		/// <summary>
		/// The Register attribute on the property names this method, and the runtime calls it when
		/// a managed subclass overrides the getter. The delegate is created on the first call and
		/// reused after that.
		/// </summary>
		static Delegate GetGetAdvertisingIntervalMillisHandler ()
		{
			if (cb_getAdvertisingIntervalMillis == null)
				cb_getAdvertisingIntervalMillis = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetAdvertisingIntervalMillis));
			return cb_getAdvertisingIntervalMillis;
		}

		/// <summary>
		/// Java-to-managed entry point. It finds the managed peer for native__this without taking
		/// ownership (the JVM still owns that reference), reads the property, which may be an
		/// override, and returns a new local reference for Java. The ! means a missing peer throws
		/// here rather than passing on null.
		/// </summary>
		static IntPtr n_GetAdvertisingIntervalMillis (IntPtr jnienv, IntPtr native__this)
		{
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.AdvertisingIntervalMillis);
		}

		/// <summary>
		/// Calls the Java getter virtually, so a Java subclass's version runs. A Java null becomes
		/// a null Integer.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? AdvertisingIntervalMillis {
			[global::Android.Runtime.Register ("getAdvertisingIntervalMillis", "()Ljava/lang/Integer;", "GetGetAdvertisingIntervalMillisHandler")]
			get {
				const string __id = "getAdvertisingIntervalMillis.()Ljava/lang/Integer;";
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer>(_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		/// <summary>
		/// Each further member repeats the same triple: a cached delegate field, a handler that
		/// builds it lazily, and an n_ callback that unwraps JNI arguments.
		/// </summary>
		static Delegate? cb_getAvailableCharacteristics;

		static Delegate GetGetAvailableCharacteristicsHandler ()
		{
			if (cb_getAvailableCharacteristics == null)
				cb_getAvailableCharacteristics = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetAvailableCharacteristics));
			return cb_getAvailableCharacteristics;
		}

		static IntPtr n_GetAvailableCharacteristics (IntPtr jnienv, IntPtr native__this)
		{
			// Converts the managed collection returned by the property into a java.util.Collection
			// local reference for the Java caller.
			return global::Android.Runtime.JavaCollection<global::Android.Bluetooth.BluetoothGattCharacteristic>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.AvailableCharacteristics);
		}

		public virtual unsafe global::System.Collections.Generic.ICollection<global::Android.Bluetooth.BluetoothGattCharacteristic> AvailableCharacteristics {
			[global::Android.Runtime.Register ("getAvailableCharacteristics", "()Ljava/util/Collection;", "GetGetAvailableCharacteristicsHandler")]
			get {
				const string __id = "getAvailableCharacteristics.()Ljava/util/Collection;";
				// Wraps the returned java.util.Collection as a managed ICollection of
				// characteristics; it takes over the local reference.
				return global::Android.Runtime.JavaCollection<global::Android.Bluetooth.BluetoothGattCharacteristic>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		static Delegate? cb_getBatteryPercent;

		static Delegate GetGetBatteryPercentHandler ()
		{
			if (cb_getBatteryPercent == null)
				cb_getBatteryPercent = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetBatteryPercent));
			return cb_getBatteryPercent;
		}

		static IntPtr n_GetBatteryPercent (IntPtr jnienv, IntPtr native__this)
		{
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.BatteryPercent);
		}

		/// <summary>
		/// A boxed Integer, so a Java null means no value is available and shows up as null, not as
		/// zero.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? BatteryPercent {
			[global::Android.Runtime.Register ("getBatteryPercent", "()Ljava/lang/Integer;", "GetGetBatteryPercentHandler")]
			get {
				const string __id = "getBatteryPercent.()Ljava/lang/Integer;";
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer>(_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		static Delegate? cb_getPowerDBM;

		static Delegate GetGetPowerDBMHandler ()
		{
			if (cb_getPowerDBM == null)
				cb_getPowerDBM = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetPowerDBM));
			return cb_getPowerDBM;
		}

		static IntPtr n_GetPowerDBM (IntPtr jnienv, IntPtr native__this)
		{
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.PowerDBM);
		}

		/// <summary>
		/// java.lang.Byte is signed, so any value read here lies in -128 to 127; a Java null comes
		/// back as null.
		/// </summary>
		public virtual unsafe global::Java.Lang.Byte? PowerDBM {
			[global::Android.Runtime.Register ("getPowerDBM", "()Ljava/lang/Byte;", "GetGetPowerDBMHandler")]
			get {
				const string __id = "getPowerDBM.()Ljava/lang/Byte;";
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Byte>(_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		/// <summary>
		/// The long name encodes the Java method name and parameter types, which keeps fields and
		/// handlers for overloads apart.
		/// </summary>
		static Delegate? cb_beforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_;

		static Delegate GetBeforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_Handler ()
		{
			if (cb_beforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_ == null)
				cb_beforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_L (n_BeforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_));
			return cb_beforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_;
		}

		/// <summary>
		/// Both object arguments are wrapped with DoNotTransfer because their local references
		/// belong to the JVM frame of this call. The returned characteristic is turned into a new
		/// local reference for Java.
		/// </summary>
		static IntPtr n_BeforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::TortaDor.Connection.DravoviaService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Util.UUID> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			var p1 = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.BeaconConnection.IWriteCallback> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.BeforeCharacteristicWrite (p0, p1));
		}

		[global::Android.Runtime.Register ("beforeCharacteristicWrite", "(Ljava/util/UUID;Lcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)Landroid/bluetooth/BluetoothGattCharacteristic;", "GetBeforeCharacteristicWrite_Ljava_util_UUID_Lcom_tortador_connection_BeaconConnection_WriteCallback_Handler")]
		public virtual unsafe global::Android.Bluetooth.BluetoothGattCharacteristic? BeforeCharacteristicWrite (global::Java.Util.UUID? p0, global::TortaDor.Connection.BeaconConnection.IWriteCallback? p1)
		{
			const string __id = "beforeCharacteristicWrite.(Ljava/util/UUID;Lcom/dravovia/sdk/connection/BeaconConnection$WriteCallback;)Landroid/bluetooth/BluetoothGattCharacteristic;";
			try {
				// Two argument slots on the stack; a null managed argument is passed as
				// IntPtr.Zero, which Java receives as null.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Only raw handles went into the argument array, so the wrappers are kept
				// reachable until the JNI call returns; otherwise their Java references could be
				// released mid-call.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		static Delegate? cb_hasCharacteristic_Ljava_util_UUID_;

		static Delegate GetHasCharacteristic_Ljava_util_UUID_Handler ()
		{
			if (cb_hasCharacteristic_Ljava_util_UUID_ == null)
				cb_hasCharacteristic_Ljava_util_UUID_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_Z (n_HasCharacteristic_Ljava_util_UUID_));
			return cb_hasCharacteristic_Ljava_util_UUID_;
		}

		/// <summary>
		/// The boolean is returned to Java directly, since a primitive result needs no handle
		/// conversion.
		/// </summary>
		static bool n_HasCharacteristic_Ljava_util_UUID_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.Connection.DravoviaService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Util.UUID> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			bool __result = __this.HasCharacteristic (p0);
			return __result;
		}

		[global::Android.Runtime.Register ("hasCharacteristic", "(Ljava/util/UUID;)Z", "GetHasCharacteristic_Ljava_util_UUID_Handler")]
		public virtual unsafe bool HasCharacteristic (global::Java.Util.UUID? p0)
		{
			const string __id = "hasCharacteristic.(Ljava/util/UUID;)Z";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Uses the boolean-returning JNI invoke to match the Z return in the signature; a
				// wrong invoke kind would not match the Java method.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate? cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_I;

		static Delegate GetOnCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler ()
		{
			if (cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_I == null)
				cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLI_V (n_OnCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_I));
			return cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_I;
		}

		/// <summary>
		/// The int status arrives as a plain value; only the characteristic needs to be looked up
		/// as a managed peer.
		/// </summary>
		static void n_OnCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::TortaDor.Connection.DravoviaService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.OnCharacteristicWrite (p0, p1);
		}

		[global::Android.Runtime.Register ("onCharacteristicWrite", "(Landroid/bluetooth/BluetoothGattCharacteristic;I)V", "GetOnCharacteristicWrite_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler")]
		public virtual unsafe void OnCharacteristicWrite (global::Android.Bluetooth.BluetoothGattCharacteristic? p0, int p1)
		{
			const string __id = "onCharacteristicWrite.(Landroid/bluetooth/BluetoothGattCharacteristic;I)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// A primitive int goes into the slot by value, so only p0 needs KeepAlive below.
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate? cb_processGattServices_Ljava_util_List_;

		static Delegate GetProcessGattServices_Ljava_util_List_Handler ()
		{
			if (cb_processGattServices_Ljava_util_List_ == null)
				cb_processGattServices_Ljava_util_List_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_ProcessGattServices_Ljava_util_List_));
			return cb_processGattServices_Ljava_util_List_;
		}

		/// <summary>
		/// The incoming java.util.List is wrapped as an IList without taking ownership, because
		/// Java keeps the reference.
		/// </summary>
		static void n_ProcessGattServices_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.Connection.DravoviaService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Android.Runtime.JavaList<global::Android.Bluetooth.BluetoothGattService>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.ProcessGattServices (p0);
		}

		[global::Android.Runtime.Register ("processGattServices", "(Ljava/util/List;)V", "GetProcessGattServices_Ljava_util_List_Handler")]
		public virtual unsafe void ProcessGattServices (global::System.Collections.Generic.IList<global::Android.Bluetooth.BluetoothGattService>? p0)
		{
			const string __id = "processGattServices.(Ljava/util/List;)V";
			// Unlike the other methods, this one creates a new local reference for the list before
			// the call. So the finally block must delete it, or local references would pile up
			// across calls.
			IntPtr native_p0 = global::Android.Runtime.JavaList<global::Android.Bluetooth.BluetoothGattService>.ToLocalJniHandle (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				// The managed list is kept reachable until the Java call has finished with the
				// handle made from it.
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate? cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;

		static Delegate GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_));
			return cb_update_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Same callback shape as OnCharacteristicWrite, without the status argument; the managed
		/// peer and the characteristic are both looked up without taking ownership.
		/// </summary>
		static void n_Update_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.Connection.DravoviaService __this = global::Java.Lang.Object.GetObject<global::TortaDor.Connection.DravoviaService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.Update (p0);
		}

		[global::Android.Runtime.Register ("update", "(Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetUpdate_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe void Update (global::Android.Bluetooth.BluetoothGattCharacteristic? p0)
		{
			const string __id = "update.(Landroid/bluetooth/BluetoothGattCharacteristic;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// DravoviaService's own lookup table, separate from DravoviaUuid's. Every method id string
		/// above is resolved against this class path.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/connection/DravoviaService", typeof (DravoviaService));
	}
}
