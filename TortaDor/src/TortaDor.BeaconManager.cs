/*
 * Exposes a Java BeaconManager class and its nested listener and callback interfaces to managed
 * code through JNI. Managed calls such as Connect, StartRanging or SetErrorListener look up the
 * Java method by name and signature through the shared _members table and forward their arguments
 * as JNI handles. Calls coming from Java go the other way: each Register attribute names a static
 * handler getter, whose delegate turns raw handles back into managed wrappers and calls the
 * managed member. The Error, EnteredRegion, ExitedRegion and Ranging events are built on one
 * managed listener object per Java setter; it is created and registered on the first add and
 * unregistered once all of its handlers are removed.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace TortaDor
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dravovia.sdk']/class[@name='BeaconManager']"
	[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager", DoNotGenerateAcw=true)]
	public class BeaconManager : global::Java.Lang.Object {
		
		/// <summary>
		/// Peer table for the Java class, keyed by its JNI name and tied to this managed type.
		/// Every Java call in BeaconManager resolves its method ID through this table using a
		/// "name.signature" string, so that string must match the Java declaration exactly or the
		/// lookup fails at run time.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/BeaconManager", typeof (BeaconManager));
		
		/// <summary>
		/// Handle of the Java class reference held by _members, for internal code that needs the
		/// raw class handle without going through the peer table.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
		
		/// <summary>
		/// A sample application can receive notification about errors in BeaconManager via optional ErrorListener.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$ErrorListener", "", "TortaDor.BeaconManager/IErrorListenerInvoker")]
		public interface IErrorListener : global::Android.Runtime.IJavaObject {
			
			/// <summary>
			/// The connector names the handler method and the invoker type in the DravoviaBinding
			/// assembly. Renaming either one breaks the routing of Java calls into managed code.
			/// </summary>
			[global::Android.Runtime.Register ("onError", "(Ljava/lang/Integer;)V", "GetOnError_Ljava_lang_Integer_Handler:TortaDor.BeaconManager/IErrorListenerInvoker, DravoviaBinding")]
			void OnError (global::Java.Lang.Integer p0);
		}
		
		/// <summary>
		/// Managed wrapper for a Java object that implements ErrorListener. The interface's
		/// Register attribute names this type, so when Java passes such an object in (for example
		/// to n_SetErrorListener_...), GetObject hands out an instance of this invoker, and calling
		/// OnError on it calls back into Java.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$ErrorListener", DoNotGenerateAcw=true)]
		internal class IErrorListenerInvoker : global::Java.Lang.Object, IErrorListener {
			
			/// <summary>
			/// Peer table for the Java interface type itself, used only by Validate's instance-of
			/// check. Method calls instead use the per-instance class_ref.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/BeaconManager$ErrorListener", typeof (IErrorListenerInvoker));
			
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
			
			/// <summary>
			/// Global reference to the concrete Java class of the wrapped object, taken in the
			/// constructor. OnError looks up its method ID against it, and Dispose releases it.
			/// </summary>
			IntPtr class_ref;
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}
			
			/// <summary>
			/// Reports the wrapped object's own class rather than the interface, so the runtime
			/// sees the concrete Java type when it checks this wrapper.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}
			
			/// <summary>
			/// Returns the managed wrapper for a handle as IErrorListener. If the handle already
			/// belongs to a managed implementation, that object is returned rather than a new
			/// invoker.
			/// </summary>
			public static IErrorListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IErrorListener> (handle, transfer);
			}
			
			/// <summary>
			/// Runs before the base constructor stores the handle, so an object that does not
			/// implement the Java interface is rejected with InvalidCastException and never
			/// wrapped. The message names the object's actual Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dravovia.sdk.BeaconManager.ErrorListener"));
				return handle;
			}
			
			/// <summary>
			/// Deletes the global class reference at most once: zeroing the field after deletion
			/// means a second Dispose skips the delete. The base class then releases the object
			/// handle itself.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			/// <summary>
			/// Validate runs inside the base constructor call, so the handle is checked before the
			/// wrapper takes ownership of it as transfer specifies.
			/// </summary>
			public IErrorListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, which lives only for the current JNI
				// frame. It is promoted to a global reference so the class stays valid for later
				// OnError calls, and the local reference is then freed.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}
			
			/// <summary>
			/// Cached delegate for the Java-to-managed onError entry point, created on first
			/// request.
			/// </summary>
			static Delegate cb_onError_Ljava_lang_Integer_;
#pragma warning disable 0169
			/// <summary>
			/// Named as the connector in IErrorListener.OnError's Register attribute. It is looked
			/// up by that name rather than called from C#, so renaming it breaks the binding. It
			/// builds the wrapped delegate once and returns the cached one afterwards.
			/// </summary>
			static Delegate GetOnError_Ljava_lang_Integer_Handler ()
			{
				if (cb_onError_Ljava_lang_Integer_ == null)
					cb_onError_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnError_Ljava_lang_Integer_);
				return cb_onError_Ljava_lang_Integer_;
			}
			
			/// <summary>
			/// Runs when Java calls onError on an object backed by a managed IErrorListener. It
			/// wraps both raw handles without taking ownership (DoNotTransfer), since Java still
			/// owns the references, and then dispatches to the managed OnError.
			/// </summary>
			static void n_OnError_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IErrorListener __this = global::Java.Lang.Object.GetObject<TortaDor.BeaconManager.IErrorListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// A null Java argument arrives as a zero handle, and OnError then receives null.
				global::Java.Lang.Integer p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnError (p0);
			}
#pragma warning restore 0169
			
			/// <summary>
			/// Method ID cache for onError. It is resolved against class_ref on first use, so each
			/// invoker instance looks it up once.
			/// </summary>
			IntPtr id_onError_Ljava_lang_Integer_;
			/// <summary>
			/// Calls onError on the wrapped Java object. A null argument is passed as a zero
			/// handle, which Java sees as null. Any implementation passed here must derive from
			/// Java.Lang.Object: the cast used to read its handle throws InvalidCastException
			/// otherwise.
			/// </summary>
			public unsafe void OnError (global::Java.Lang.Integer p0)
			{
				if (id_onError_Ljava_lang_Integer_ == IntPtr.Zero)
					id_onError_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "onError", "(Ljava/lang/Integer;)V");
				// One JNI argument slot on the stack, matching the single Integer parameter in the
				// signature "(Ljava/lang/Integer;)V".
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JNIEnv.CallVoidMethod  (Handle, id_onError_Ljava_lang_Integer_, __args);
			}
			
		}
		
		/// <summary>
		/// Carries the Integer passed to onError to Error event subscribers. The value is stored as
		/// received, null included, and exposed unchanged through P0.
		/// </summary>
		public class ErrorEventArgs : global::System.EventArgs {
			
			public ErrorEventArgs (global::Java.Lang.Integer p0)
			{
				this.p0 = p0;
			}
			
			global::Java.Lang.Integer p0;
			public global::Java.Lang.Integer P0 {
				get { return p0; }
			}
		}
		
		/// <summary>
		/// Managed listener that backs the Error event. It is instantiated as the Java class named
		/// in the Register attribute, so it can be handed to setErrorListener as a real Java
		/// object, and it forwards each onError call to the Handler delegate.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/dravovia/sdk/BeaconManager_ErrorListenerImplementor")]
		internal sealed class IErrorListenerImplementor : global::Java.Lang.Object, IErrorListener {
			/// <summary>
			/// The object reported as sender to event handlers; __CreateIErrorListenerImplementor
			/// passes the owning BeaconManager.
			/// </summary>
			object sender;
			
			/// <summary>
			/// StartCreateInstance allocates the Java object with its no-argument constructor
			/// signature "()V", and the base constructor takes over the returned local reference
			/// (TransferLocalRef). FinishCreateInstance then runs that Java constructor, so the
			/// order of these two steps must stay as it is.
			/// </summary>
			public IErrorListenerImplementor (object sender) :
				base (
					JNIEnv.StartCreateInstance ("mono/com/dravovia/sdk/BeaconManager_ErrorListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
				
			}
			
#pragma warning disable 0649
			/// <summary>
			/// Combined delegate of all Error subscribers. The Error event's add and remove
			/// accessors change it directly; a null value means no subscribers remain.
			/// </summary>
			public EventHandler<ErrorEventArgs> Handler;
#pragma warning restore 0649
			
			/// <summary>
			/// Copying Handler into a local before the null check means a handler removed on
			/// another thread between the check and the call cannot cause a null invocation. With
			/// no subscribers the Java callback is silently dropped.
			/// </summary>
			public void OnError (global::Java.Lang.Integer p0)
			{
				var __h = Handler;
				if (__h != null)
					__h (sender, new ErrorEventArgs (p0));
			}
			
			/// <summary>
			/// Used by the event's remove accessor: once this returns true, the listener is
			/// unregistered on the Java side with SetErrorListener(null).
			/// </summary>
			internal static bool __IsEmpty (IErrorListenerImplementor value)
			{
				return value.Handler == null;
			}
		}
		/// <summary>
		/// Exposes the shared peer table so the base Java.Lang.Object machinery resolves members
		/// against the Java BeaconManager class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		
		/// <summary>
		/// The Java class and managed type this binding is declared for. The runtime compares them
		/// with the actual type of an instance to tell a plain BeaconManager apart from a managed
		/// subclass.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
		
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		
		/// <summary>
		/// Wraps an existing Java object handle without calling any Java constructor. The runtime
		/// uses it when a Java BeaconManager reaches managed code, and transfer decides whether the
		/// wrapper takes ownership of the reference.
		/// </summary>
		protected BeaconManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		
		/// <summary>
		/// Creates a new Java BeaconManager through its constructor that takes an
		/// android.content.Context. The base call starts with no handle; the Java object is created
		/// and attached in the body.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe BeaconManager (global::Android.Content.Context p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;)V";
			
			// A nonzero handle here means a Java peer was already attached while the base
			// constructor ran. Returning avoids creating a second Java object for the same managed
			// instance.
			if (Handle != IntPtr.Zero)
				return;
			
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null context is passed to Java as a zero handle. A non-null Context is read
				// through its Java.Lang.Object handle.
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Passing GetType() lets the peer table pick the Java class that matches the
				// runtime managed type, so a managed subclass is created as its own Java type
				// rather than as the plain Java BeaconManager.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				// The new local reference is handed to this wrapper before the Java constructor
				// runs, so FinishCreateInstance below can call the constructor on an object this
				// instance already owns.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the managed Context wrapper reachable until the JNI calls finish, so
				// collection cannot release its handle while Java is still using it. It runs in
				// finally so this holds on the exception path too.
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// A sample application can receive notification about errors in BeaconManager via optional ErrorListener.
		/// </summary>
		public event EventHandler<ErrorEventArgs> Error {
			// The first subscriber causes a new implementor to be created and registered with Java
			// through SetErrorListener, and a weak reference to it is kept. Later subscribers are
			// added to the same live implementor's Handler without calling Java again.
			add { global::Java.Interop.EventHelper.AddEventHandler<TortaDor.BeaconManager.IErrorListener, TortaDor.BeaconManager.IErrorListenerImplementor> (ref weak_implementor_SetErrorListener, __CreateIErrorListenerImplementor, SetErrorListener, (__h) => __h.Handler += value); }
			// Removes the handler from the tracked implementor. When __IsEmpty reports no handlers
			// remain, SetErrorListener(null) is called to clear the Java listener. Calling
			// SetErrorListener directly uses the same Java setter, so it replaces whatever
			// listener this event registered.
			remove { global::Java.Interop.EventHelper.RemoveEventHandler<TortaDor.BeaconManager.IErrorListener, TortaDor.BeaconManager.IErrorListenerImplementor> (ref weak_implementor_SetErrorListener, TortaDor.BeaconManager.IErrorListenerImplementor.__IsEmpty, __v => SetErrorListener (null), (__h) => __h.Handler -= value); }
		}
		
		/// <summary>
		/// Factory handed to the event helper. The owning manager becomes the sender for every
		/// Error event raised.
		/// </summary>
		TortaDor.BeaconManager.IErrorListenerImplementor __CreateIErrorListenerImplementor ()
		{
			return new TortaDor.BeaconManager.IErrorListenerImplementor (this);
		}
		
		/// <summary>
		/// Cached delegate for the Java-to-managed hasBluetooth entry point. It is only used when a
		/// Java caller reaches a managed override of HasBluetooth.
		/// </summary>
		static Delegate cb_hasBluetooth;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in HasBluetooth's Register attribute. It creates the wrapped delegate on
		/// first request and returns the cached one afterwards.
		/// </summary>
		static Delegate GetHasBluetoothHandler ()
		{
			if (cb_hasBluetooth == null)
				cb_hasBluetooth = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_HasBluetooth);
			return cb_hasBluetooth;
		}
		
		/// <summary>
		/// Finds the managed BeaconManager for the Java object without taking ownership of the
		/// reference, and returns its HasBluetooth value, so a managed subclass's override answers
		/// the Java call.
		/// </summary>
		static bool n_HasBluetooth (IntPtr jnienv, IntPtr native__this)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasBluetooth;
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Virtual so a managed subclass can override it. The base getter asks the Java object and
		/// returns its boolean result unchanged, with no caching, so each read is a fresh JNI call.
		/// </summary>
		public virtual unsafe bool HasBluetooth {
			[global::Android.Runtime.Register ("hasBluetooth", "()Z", "GetHasBluetoothHandler")]
			get {
				// Key format is Java name, a dot, then the JNI signature. "()Z" means no arguments
				// and a boolean result.
				const string __id = "hasBluetooth.()Z";
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}
		
		/// <summary>
		/// Cached delegate for isBluetoothEnabled. It follows the same lazy pattern as
		/// cb_hasBluetooth.
		/// </summary>
		static Delegate cb_isBluetoothEnabled;
#pragma warning disable 0169
		static Delegate GetIsBluetoothEnabledHandler ()
		{
			if (cb_isBluetoothEnabled == null)
				cb_isBluetoothEnabled = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsBluetoothEnabled);
			return cb_isBluetoothEnabled;
		}
		
		/// <summary>
		/// Java-side entry that forwards to the managed IsBluetoothEnabled getter on the wrapped
		/// instance.
		/// </summary>
		static bool n_IsBluetoothEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsBluetoothEnabled;
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Reads isBluetoothEnabled from the Java object on every access. Nothing is cached on the
		/// managed side.
		/// </summary>
		public virtual unsafe bool IsBluetoothEnabled {
			[global::Android.Runtime.Register ("isBluetoothEnabled", "()Z", "GetIsBluetoothEnabledHandler")]
			get {
				const string __id = "isBluetoothEnabled.()Z";
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}
		
		/// <summary>
		/// Cached delegate for checkPermissionsAndService, created on first use by the getter
		/// below.
		/// </summary>
		static Delegate cb_checkPermissionsAndService;
#pragma warning disable 0169
		static Delegate GetCheckPermissionsAndServiceHandler ()
		{
			if (cb_checkPermissionsAndService == null)
				cb_checkPermissionsAndService = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_CheckPermissionsAndService);
			return cb_checkPermissionsAndService;
		}
		
		/// <summary>
		/// Java-side entry that forwards to the managed CheckPermissionsAndService, so a managed
		/// override of it is the one Java runs.
		/// </summary>
		static bool n_CheckPermissionsAndService (IntPtr jnienv, IntPtr native__this)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CheckPermissionsAndService ();
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Calls the Java method with no arguments and returns its boolean result as is. What the
		/// result depends on is decided entirely on the Java side.
		/// </summary>
		[global::Android.Runtime.Register ("checkPermissionsAndService", "()Z", "GetCheckPermissionsAndServiceHandler")]
		public virtual unsafe bool CheckPermissionsAndService ()
		{
			const string __id = "checkPermissionsAndService.()Z";
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}
		
		/// <summary>
		/// Cached delegate for the Java connect entry point.
		/// </summary>
		static Delegate cb_connect_Lcom_tortador_BeaconManager_ServiceReadyCallback_;
#pragma warning disable 0169
		static Delegate GetConnect_Lcom_tortador_BeaconManager_ServiceReadyCallback_Handler ()
		{
			if (cb_connect_Lcom_tortador_BeaconManager_ServiceReadyCallback_ == null)
				cb_connect_Lcom_tortador_BeaconManager_ServiceReadyCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Connect_Lcom_tortador_BeaconManager_ServiceReadyCallback_);
			return cb_connect_Lcom_tortador_BeaconManager_ServiceReadyCallback_;
		}
		
		/// <summary>
		/// Wraps the incoming callback handle as IServiceReadyCallback. A Java implementation comes
		/// back as IServiceReadyCallbackInvoker, a managed one as itself, and a zero handle as
		/// null.
		/// </summary>
		static void n_Connect_Lcom_tortador_BeaconManager_ServiceReadyCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.BeaconManager.IServiceReadyCallback p0 = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager.IServiceReadyCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Connect (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Passes the callback to Java connect. This type declares no event for it, so callers
		/// implement IServiceReadyCallback themselves, and Java later calls OnServiceReady on it.
		/// </summary>
		[global::Android.Runtime.Register ("connect", "(Lcom/dravovia/sdk/BeaconManager$ServiceReadyCallback;)V", "GetConnect_Lcom_tortador_BeaconManager_ServiceReadyCallback_Handler")]
		public virtual unsafe void Connect (global::TortaDor.BeaconManager.IServiceReadyCallback p0)
		{
			const string __id = "connect.(Lcom/dravovia/sdk/BeaconManager$ServiceReadyCallback;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// The callback must derive from Java.Lang.Object so it has a Java handle; the cast
				// throws InvalidCastException for any other implementation. null is passed as a
				// zero handle.
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the callback wrapper alive until Java has received its handle, including
				// when the call throws.
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// Cached delegate for the Java disconnect entry point.
		/// </summary>
		static Delegate cb_disconnect;
#pragma warning disable 0169
		static Delegate GetDisconnectHandler ()
		{
			if (cb_disconnect == null)
				cb_disconnect = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Disconnect);
			return cb_disconnect;
		}
		
		static void n_Disconnect (IntPtr jnienv, IntPtr native__this)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Disconnect ();
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Calls the Java disconnect method with no arguments. Listeners registered through the
		/// events stay tracked in their weak references; this method does not touch them.
		/// </summary>
		[global::Android.Runtime.Register ("disconnect", "()V", "GetDisconnectHandler")]
		public virtual unsafe void Disconnect ()
		{
			const string __id = "disconnect.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}
		
		/// <summary>
		/// Cached delegate for setBackgroundScanPeriod. The suffix JJ mirrors the two long
		/// parameters in its signature.
		/// </summary>
		static Delegate cb_setBackgroundScanPeriod_JJ;
#pragma warning disable 0169
		static Delegate GetSetBackgroundScanPeriod_JJHandler ()
		{
			if (cb_setBackgroundScanPeriod_JJ == null)
				cb_setBackgroundScanPeriod_JJ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJJ_V) n_SetBackgroundScanPeriod_JJ);
			return cb_setBackgroundScanPeriod_JJ;
		}
		
		/// <summary>
		/// Java passes both longs by value, so they arrive as plain numbers and need no handle
		/// conversion before the managed method is called.
		/// </summary>
		static void n_SetBackgroundScanPeriod_JJ (IntPtr jnienv, IntPtr native__this, long p0, long p1)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetBackgroundScanPeriod (p0, p1);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Forwards both values unchanged to Java in the same order. "(JJ)V" is two Java longs and
		/// no result, so no range check or unit conversion happens here.
		/// </summary>
		[global::Android.Runtime.Register ("setBackgroundScanPeriod", "(JJ)V", "GetSetBackgroundScanPeriod_JJHandler")]
		public virtual unsafe void SetBackgroundScanPeriod (long p0, long p1)
		{
			const string __id = "setBackgroundScanPeriod.(JJ)V";
			// Two stack argument slots, one per long. Unlike the object-taking methods, there is
			// no handle to keep alive, so no try/finally is needed.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			__args [1] = new global::Java.Interop.JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
		
		/// <summary>
		/// Cached delegate for the Java setErrorListener entry point.
		/// </summary>
		static Delegate cb_setErrorListener_Lcom_tortador_BeaconManager_ErrorListener_;
#pragma warning disable 0169
		static Delegate GetSetErrorListener_Lcom_tortador_BeaconManager_ErrorListener_Handler ()
		{
			if (cb_setErrorListener_Lcom_tortador_BeaconManager_ErrorListener_ == null)
				cb_setErrorListener_Lcom_tortador_BeaconManager_ErrorListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetErrorListener_Lcom_tortador_BeaconManager_ErrorListener_);
			return cb_setErrorListener_Lcom_tortador_BeaconManager_ErrorListener_;
		}
		
		/// <summary>
		/// Wraps the listener Java passes in and forwards it to the managed SetErrorListener. A
		/// zero handle becomes null.
		/// </summary>
		static void n_SetErrorListener_Lcom_tortador_BeaconManager_ErrorListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.BeaconManager.IErrorListener p0 = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager.IErrorListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetErrorListener (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Sets the Java error listener directly. The Error event relies on this method to register
		/// its implementor and passes null to clear it, so an override must still forward to the
		/// base method for the event to keep working.
		/// </summary>
		[global::Android.Runtime.Register ("setErrorListener", "(Lcom/dravovia/sdk/BeaconManager$ErrorListener;)V", "GetSetErrorListener_Lcom_tortador_BeaconManager_ErrorListener_Handler")]
		public virtual unsafe void SetErrorListener (global::TortaDor.BeaconManager.IErrorListener p0)
		{
			const string __id = "setErrorListener.(Lcom/dravovia/sdk/BeaconManager$ErrorListener;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A non-null listener must be a Java.Lang.Object so its handle can be read; a null
				// listener reaches Java as null.
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// Cached delegate for setForegroundScanPeriod, following the same pattern as the
		/// background variant.
		/// </summary>
		static Delegate cb_setForegroundScanPeriod_JJ;
#pragma warning disable 0169
		static Delegate GetSetForegroundScanPeriod_JJHandler ()
		{
			if (cb_setForegroundScanPeriod_JJ == null)
				cb_setForegroundScanPeriod_JJ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJJ_V) n_SetForegroundScanPeriod_JJ);
			return cb_setForegroundScanPeriod_JJ;
		}
		
		/// <summary>
		/// Forwards the two longs from Java to the managed SetForegroundScanPeriod on the wrapped
		/// instance.
		/// </summary>
		static void n_SetForegroundScanPeriod_JJ (IntPtr jnienv, IntPtr native__this, long p0, long p1)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetForegroundScanPeriod (p0, p1);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Same shape as SetBackgroundScanPeriod: the two longs go to Java unchanged, in order, as
		/// "(JJ)V".
		/// </summary>
		[global::Android.Runtime.Register ("setForegroundScanPeriod", "(JJ)V", "GetSetForegroundScanPeriod_JJHandler")]
		public virtual unsafe void SetForegroundScanPeriod (long p0, long p1)
		{
			const string __id = "setForegroundScanPeriod.(JJ)V";
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			__args [1] = new global::Java.Interop.JniArgumentValue (p1);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
		
		/// <summary>
		/// Cached delegate for the Java setMonitoringListener entry point.
		/// </summary>
		static Delegate cb_setMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_;
#pragma warning disable 0169
		static Delegate GetSetMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_Handler ()
		{
			if (cb_setMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_ == null)
				cb_setMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_);
			return cb_setMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_;
		}
		
		/// <summary>
		/// Wraps the incoming monitoring listener handle and passes it to the managed setter, which
		/// may be a subclass override.
		/// </summary>
		static void n_SetMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.BeaconManager.IMonitoringListener p0 = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager.IMonitoringListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetMonitoringListener (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Sets the single Java monitoring listener. The EnteredRegion and ExitedRegion events both
		/// register through this method and clear it with null, so a direct call replaces the
		/// listener those events depend on.
		/// </summary>
		[global::Android.Runtime.Register ("setMonitoringListener", "(Lcom/dravovia/sdk/BeaconManager$MonitoringListener;)V", "GetSetMonitoringListener_Lcom_tortador_BeaconManager_MonitoringListener_Handler")]
		public virtual unsafe void SetMonitoringListener (global::TortaDor.BeaconManager.IMonitoringListener p0)
		{
			const string __id = "setMonitoringListener.(Lcom/dravovia/sdk/BeaconManager$MonitoringListener;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// Cached delegate for the Java setRangingListener entry point.
		/// </summary>
		static Delegate cb_setRangingListener_Lcom_tortador_BeaconManager_RangingListener_;
#pragma warning disable 0169
		static Delegate GetSetRangingListener_Lcom_tortador_BeaconManager_RangingListener_Handler ()
		{
			if (cb_setRangingListener_Lcom_tortador_BeaconManager_RangingListener_ == null)
				cb_setRangingListener_Lcom_tortador_BeaconManager_RangingListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetRangingListener_Lcom_tortador_BeaconManager_RangingListener_);
			return cb_setRangingListener_Lcom_tortador_BeaconManager_RangingListener_;
		}
		
		/// <summary>
		/// Wraps the incoming ranging listener handle and passes it to the managed
		/// SetRangingListener.
		/// </summary>
		static void n_SetRangingListener_Lcom_tortador_BeaconManager_RangingListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.BeaconManager.IRangingListener p0 = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager.IRangingListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetRangingListener (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Sets the Java ranging listener. The Ranging event registers its implementor here and
		/// clears it with null once its last handler is gone.
		/// </summary>
		[global::Android.Runtime.Register ("setRangingListener", "(Lcom/dravovia/sdk/BeaconManager$RangingListener;)V", "GetSetRangingListener_Lcom_tortador_BeaconManager_RangingListener_Handler")]
		public virtual unsafe void SetRangingListener (global::TortaDor.BeaconManager.IRangingListener p0)
		{
			const string __id = "setRangingListener.(Lcom/dravovia/sdk/BeaconManager$RangingListener;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// Cached delegate for the Java startMonitoring entry point.
		/// </summary>
		static Delegate cb_startMonitoring_Lcom_tortador_Region_;
#pragma warning disable 0169
		static Delegate GetStartMonitoring_Lcom_tortador_Region_Handler ()
		{
			if (cb_startMonitoring_Lcom_tortador_Region_ == null)
				cb_startMonitoring_Lcom_tortador_Region_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_StartMonitoring_Lcom_tortador_Region_);
			return cb_startMonitoring_Lcom_tortador_Region_;
		}
		
		/// <summary>
		/// Wraps the Region handle as a managed Region without taking ownership and forwards it to
		/// StartMonitoring.
		/// </summary>
		static void n_StartMonitoring_Lcom_tortador_Region_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.Region p0 = global::Java.Lang.Object.GetObject<global::TortaDor.Region> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartMonitoring (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Starts monitoring on the Java side for the given Region. Region is a bound class, so its
		/// Handle is read directly, with no interface cast.
		/// </summary>
		[global::Android.Runtime.Register ("startMonitoring", "(Lcom/dravovia/sdk/Region;)V", "GetStartMonitoring_Lcom_tortador_Region_Handler")]
		public virtual unsafe void StartMonitoring (global::TortaDor.Region p0)
		{
			const string __id = "startMonitoring.(Lcom/dravovia/sdk/Region;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null region is sent to Java as a zero handle, and Java decides how to treat
				// it.
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// Cached delegate for the Java startRanging entry point.
		/// </summary>
		static Delegate cb_startRanging_Lcom_tortador_Region_;
#pragma warning disable 0169
		static Delegate GetStartRanging_Lcom_tortador_Region_Handler ()
		{
			if (cb_startRanging_Lcom_tortador_Region_ == null)
				cb_startRanging_Lcom_tortador_Region_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_StartRanging_Lcom_tortador_Region_);
			return cb_startRanging_Lcom_tortador_Region_;
		}
		
		/// <summary>
		/// Forwards a Java startRanging call to the managed StartRanging, wrapping the Region
		/// handle without taking ownership.
		/// </summary>
		static void n_StartRanging_Lcom_tortador_Region_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.Region p0 = global::Java.Lang.Object.GetObject<global::TortaDor.Region> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartRanging (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Starts ranging on the Java side for the given Region. Results reach managed code through
		/// the ranging listener, which the Ranging event can supply.
		/// </summary>
		[global::Android.Runtime.Register ("startRanging", "(Lcom/dravovia/sdk/Region;)V", "GetStartRanging_Lcom_tortador_Region_Handler")]
		public virtual unsafe void StartRanging (global::TortaDor.Region p0)
		{
			const string __id = "startRanging.(Lcom/dravovia/sdk/Region;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// Cached delegate for the Java stopMonitoring entry point.
		/// </summary>
		static Delegate cb_stopMonitoring_Lcom_tortador_Region_;
#pragma warning disable 0169
		static Delegate GetStopMonitoring_Lcom_tortador_Region_Handler ()
		{
			if (cb_stopMonitoring_Lcom_tortador_Region_ == null)
				cb_stopMonitoring_Lcom_tortador_Region_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_StopMonitoring_Lcom_tortador_Region_);
			return cb_stopMonitoring_Lcom_tortador_Region_;
		}
		
		/// <summary>
		/// Forwards a Java stopMonitoring call to the managed StopMonitoring with the wrapped
		/// Region.
		/// </summary>
		static void n_StopMonitoring_Lcom_tortador_Region_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.Region p0 = global::Java.Lang.Object.GetObject<global::TortaDor.Region> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StopMonitoring (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Passes the Region's handle to Java stopMonitoring and keeps the Region alive until the
		/// call returns.
		/// </summary>
		[global::Android.Runtime.Register ("stopMonitoring", "(Lcom/dravovia/sdk/Region;)V", "GetStopMonitoring_Lcom_tortador_Region_Handler")]
		public virtual unsafe void StopMonitoring (global::TortaDor.Region p0)
		{
			const string __id = "stopMonitoring.(Lcom/dravovia/sdk/Region;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
		/// <summary>
		/// Cached delegate for the Java stopRanging entry point.
		/// </summary>
		static Delegate cb_stopRanging_Lcom_tortador_Region_;
#pragma warning disable 0169
		static Delegate GetStopRanging_Lcom_tortador_Region_Handler ()
		{
			if (cb_stopRanging_Lcom_tortador_Region_ == null)
				cb_stopRanging_Lcom_tortador_Region_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_StopRanging_Lcom_tortador_Region_);
			return cb_stopRanging_Lcom_tortador_Region_;
		}
		
		/// <summary>
		/// Forwards a Java stopRanging call to the managed StopRanging with the wrapped Region.
		/// </summary>
		static void n_StopRanging_Lcom_tortador_Region_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TortaDor.BeaconManager __this = global::Java.Lang.Object.GetObject<global::TortaDor.BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::TortaDor.Region p0 = global::Java.Lang.Object.GetObject<global::TortaDor.Region> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StopRanging (p0);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Passes the Region's handle to Java stopRanging. Removing Ranging handlers is separate:
		/// this call does not clear the ranging listener.
		/// </summary>
		[global::Android.Runtime.Register ("stopRanging", "(Lcom/dravovia/sdk/Region;)V", "GetStopRanging_Lcom_tortador_Region_Handler")]
		public virtual unsafe void StopRanging (global::TortaDor.Region p0)
		{
			const string __id = "stopRanging.(Lcom/dravovia/sdk/Region;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
		public event global::System.EventHandler<EnteredRegionEventArgs> EnteredRegion {
			// EnteredRegion and ExitedRegion share one implementor, tracked in
			// weak_implementor_SetMonitoringListener. Adding to either event reuses a live
			// implementor if one exists; otherwise it creates one and registers it through
			// SetMonitoringListener.
			add { global::Java.Interop.EventHelper.AddEventHandler<TortaDor.BeaconManager.IMonitoringListener, TortaDor.BeaconManager.IMonitoringListenerImplementor> (ref weak_implementor_SetMonitoringListener, __CreateIMonitoringListenerImplementor, SetMonitoringListener, (__h) => __h.OnEnteredRegionHandler += value); }
			// The Java monitoring listener is cleared only when both OnEnteredRegionHandler and
			// OnExitedRegionHandler are null. Removing the last EnteredRegion handler therefore
			// leaves the listener in place while any ExitedRegion handler remains.
			remove { global::Java.Interop.EventHelper.RemoveEventHandler<TortaDor.BeaconManager.IMonitoringListener, TortaDor.BeaconManager.IMonitoringListenerImplementor> (ref weak_implementor_SetMonitoringListener, TortaDor.BeaconManager.IMonitoringListenerImplementor.__IsEmpty, __v => SetMonitoringListener (null), (__h) => __h.OnEnteredRegionHandler -= value); }
		}
		public event EventHandler<ExitedRegionEventArgs> ExitedRegion {
			add { global::Java.Interop.EventHelper.AddEventHandler<TortaDor.BeaconManager.IMonitoringListener, TortaDor.BeaconManager.IMonitoringListenerImplementor> (ref weak_implementor_SetMonitoringListener, __CreateIMonitoringListenerImplementor, SetMonitoringListener, (__h) => __h.OnExitedRegionHandler += value); }
			remove { global::Java.Interop.EventHelper.RemoveEventHandler<TortaDor.BeaconManager.IMonitoringListener, TortaDor.BeaconManager.IMonitoringListenerImplementor> (ref weak_implementor_SetMonitoringListener, TortaDor.BeaconManager.IMonitoringListenerImplementor.__IsEmpty, __v => SetMonitoringListener (null), (__h) => __h.OnExitedRegionHandler -= value); }
		}
		
		/// <summary>
		/// Factory used by both monitoring events. The owning manager is the sender of every region
		/// event.
		/// </summary>
		TortaDor.BeaconManager.IMonitoringListenerImplementor __CreateIMonitoringListenerImplementor ()
		{
			return new TortaDor.BeaconManager.IMonitoringListenerImplementor (this);
		}
		
		
		/// <summary>
		/// A sample application can receive notification about started ranging for Beacon via RangingListener.
		/// </summary>
		public event EventHandler<RangingEventArgs> Ranging {
			// Registers the shared ranging implementor on first subscription through
			// SetRangingListener, and adds later handlers to that same object.
			add { global::Java.Interop.EventHelper.AddEventHandler<TortaDor.BeaconManager.IRangingListener, TortaDor.BeaconManager.IRangingListenerImplementor> (ref weak_implementor_SetRangingListener, __CreateIRangingListenerImplementor, SetRangingListener, (__h) => __h.Handler += value); }
			// Clears the Java ranging listener with SetRangingListener(null) once the implementor
			// has no handlers left.
			remove { global::Java.Interop.EventHelper.RemoveEventHandler<TortaDor.BeaconManager.IRangingListener, TortaDor.BeaconManager.IRangingListenerImplementor> (ref weak_implementor_SetRangingListener, TortaDor.BeaconManager.IRangingListenerImplementor.__IsEmpty, __v => SetRangingListener (null), (__h) => __h.Handler -= value); }
		}
		
		/// <summary>
		/// Factory used by the Ranging event. Each call creates a new Java-backed listener whose
		/// events report this manager as sender.
		/// </summary>
		TortaDor.BeaconManager.IRangingListenerImplementor __CreateIRangingListenerImplementor ()
		{
			return new TortaDor.BeaconManager.IRangingListenerImplementor (this);
		}

		/// <summary>
		/// Weak reference to the implementor behind the Error event. Being weak, it does not by
		/// itself keep the implementor alive; if the target has been collected, the next add
		/// creates and registers a new one.
		/// </summary>
		WeakReference weak_implementor_SetErrorListener;
		
		/// <summary>
		/// Weak reference to the implementor shared by EnteredRegion and ExitedRegion.
		/// </summary>
		WeakReference weak_implementor_SetMonitoringListener;
		
		/// <summary>
		/// Weak reference to the implementor behind the Ranging event.
		/// </summary>
		WeakReference weak_implementor_SetRangingListener;
		
		/// <summary>
		/// Is called when monitoring see a beacon in new Region
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$MonitoringListener", "", "TortaDor.BeaconManager/IMonitoringListenerInvoker")]
		public interface IMonitoringListener : global::Android.Runtime.IJavaObject {
			
			/// <summary>
			/// The connector string names the static handler getter and the invoker type that hold
			/// the Java-to-managed glue for this member. Both must keep these exact names for Java
			/// calls to reach managed code.
			/// </summary>
			[global::Android.Runtime.Register ("onEnteredRegion", "(Lcom/dravovia/sdk/Region;Ljava/util/List;)V", "GetOnEnteredRegion_Lcom_tortador_Region_Ljava_util_List_Handler:TortaDor.BeaconManager/IMonitoringListenerInvoker, DravoviaBinding")]
			void OnEnteredRegion (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1);
			/// <summary>
			/// Same routing for onExitedRegion, which carries only the Region.
			/// </summary>
			[global::Android.Runtime.Register ("onExitedRegion", "(Lcom/dravovia/sdk/Region;)V", "GetOnExitedRegion_Lcom_tortador_Region_Handler:TortaDor.BeaconManager/IMonitoringListenerInvoker, DravoviaBinding")]
			void OnExitedRegion (global::TortaDor.Region p0);
		}
		
		/// <summary>
		/// Wraps a Java MonitoringListener that reaches managed code, so its two callbacks can be
		/// called from C#. Its construction and cleanup rules are the same as
		/// IErrorListenerInvoker's.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$MonitoringListener", DoNotGenerateAcw=true)]
		internal class IMonitoringListenerInvoker : global::Java.Lang.Object, IMonitoringListener {
			
			static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/BeaconManager$MonitoringListener", typeof (IMonitoringListenerInvoker));
			
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
			
			IntPtr class_ref;
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}
			
			public static IMonitoringListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IMonitoringListener> (handle, transfer);
			}
			
			/// <summary>
			/// Rejects handles whose object does not implement the Java MonitoringListener
			/// interface, before the wrapper takes them.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dravovia.sdk.BeaconManager.MonitoringListener"));
				return handle;
			}
			
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			/// <summary>
			/// Checks the handle first, then pins the object's concrete class as a global reference
			/// for the later method ID lookups.
			/// </summary>
			public IMonitoringListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}
			
			/// <summary>
			/// Cached delegate for the Java-to-managed onEnteredRegion entry point.
			/// </summary>
			static Delegate cb_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_;
#pragma warning disable 0169
			static Delegate GetOnEnteredRegion_Lcom_tortador_Region_Ljava_util_List_Handler ()
			{
				if (cb_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_ == null)
					cb_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnEnteredRegion_Lcom_tortador_Region_Ljava_util_List_);
				return cb_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_;
			}
			
			/// <summary>
			/// Runs when Java calls onEnteredRegion on a managed listener. The region and list
			/// handles are wrapped without taking ownership, because Java keeps them.
			/// </summary>
			static void n_OnEnteredRegion_Lcom_tortador_Region_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				TortaDor.BeaconManager.IMonitoringListener __this = global::Java.Lang.Object.GetObject<TortaDor.BeaconManager.IMonitoringListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TortaDor.Region p0 = global::Java.Lang.Object.GetObject<global::TortaDor.Region> (native_p0, JniHandleOwnership.DoNotTransfer);
				// The Java list is exposed as a managed IList view over the same Java object
				// rather than copied element by element. A zero handle yields null.
				global::System.Collections.Generic.IList<TortaDor.Beacon> p1 = global::Android.Runtime.JavaList<global::TortaDor.Beacon>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnEnteredRegion (p0, p1);
			}
#pragma warning restore 0169
			
			/// <summary>
			/// Per-instance cache for the onEnteredRegion method ID, filled on the first call.
			/// </summary>
			IntPtr id_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_;
			public unsafe void OnEnteredRegion (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1)
			{
				if (id_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_ == IntPtr.Zero)
					id_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "onEnteredRegion", "(Lcom/dravovia/sdk/Region;Ljava/util/List;)V");
				// Converts the managed list into a Java list handle owned by this call. It is a
				// local reference and is deleted right after the Java call returns.
				IntPtr native_p1 = global::Android.Runtime.JavaList<global::TortaDor.Beacon>.ToLocalJniHandle (p1);
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : p0.Handle);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallVoidMethod  (Handle, id_onEnteredRegion_Lcom_tortador_Region_Ljava_util_List_, __args);
				// Frees the list's local reference. Local references are limited per JNI frame, so
				// repeated callbacks would otherwise pile them up.
				JNIEnv.DeleteLocalRef (native_p1);
			}
			
			/// <summary>
			/// Cached delegate for the Java-to-managed onExitedRegion entry point.
			/// </summary>
			static Delegate cb_onExitedRegion_Lcom_tortador_Region_;
#pragma warning disable 0169
			static Delegate GetOnExitedRegion_Lcom_tortador_Region_Handler ()
			{
				if (cb_onExitedRegion_Lcom_tortador_Region_ == null)
					cb_onExitedRegion_Lcom_tortador_Region_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnExitedRegion_Lcom_tortador_Region_);
				return cb_onExitedRegion_Lcom_tortador_Region_;
			}
			
			/// <summary>
			/// Wraps the Region handle without taking ownership and calls the managed
			/// OnExitedRegion.
			/// </summary>
			static void n_OnExitedRegion_Lcom_tortador_Region_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				TortaDor.BeaconManager.IMonitoringListener __this = global::Java.Lang.Object.GetObject<TortaDor.BeaconManager.IMonitoringListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TortaDor.Region p0 = global::Java.Lang.Object.GetObject<global::TortaDor.Region> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnExitedRegion (p0);
			}
#pragma warning restore 0169
			
			/// <summary>
			/// Per-instance method ID cache for onExitedRegion. Unlike onEnteredRegion there is no
			/// list, so nothing has to be freed after the call.
			/// </summary>
			IntPtr id_onExitedRegion_Lcom_tortador_Region_;
			public unsafe void OnExitedRegion (global::TortaDor.Region p0)
			{
				if (id_onExitedRegion_Lcom_tortador_Region_ == IntPtr.Zero)
					id_onExitedRegion_Lcom_tortador_Region_ = JNIEnv.GetMethodID (class_ref, "onExitedRegion", "(Lcom/dravovia/sdk/Region;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : p0.Handle);
				JNIEnv.CallVoidMethod  (Handle, id_onExitedRegion_Lcom_tortador_Region_, __args);
			}
			
		}
		
		/// <summary>
		/// Event data for EnteredRegion: P0 is the Region and P1 the list, exactly as the
		/// monitoring callback received them, and either may be null.
		/// </summary>
		public class EnteredRegionEventArgs : global::System.EventArgs {
			
			public EnteredRegionEventArgs (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}
			
			global::TortaDor.Region p0;
			public global::TortaDor.Region P0 {
				get { return p0; }
			}
			
			global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1;
			public global::System.Collections.Generic.IList<global::TortaDor.Beacon> P1 {
				get { return p1; }
			}
		}

		/// <summary>
		/// Event data for ExitedRegion, holding only the Region passed to onExitedRegion.
		/// </summary>
		public class ExitedRegionEventArgs : global::System.EventArgs {
			
			public ExitedRegionEventArgs (global::TortaDor.Region p0)
			{
				this.p0 = p0;
			}
			
			global::TortaDor.Region p0;
			public global::TortaDor.Region P0 {
				get { return p0; }
			}
		}
		
		/// <summary>
		/// Java-backed listener behind both monitoring events. One instance serves EnteredRegion
		/// and ExitedRegion, each with its own delegate field.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/dravovia/sdk/BeaconManager_MonitoringListenerImplementor")]
		internal sealed class IMonitoringListenerImplementor : global::Java.Lang.Object, IMonitoringListener {
			object sender;
			
			public IMonitoringListenerImplementor (object sender) :
				base (
					JNIEnv.StartCreateInstance ("mono/com/dravovia/sdk/BeaconManager_MonitoringListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
				
			}
			
#pragma warning disable 0649
			/// <summary>
			/// Separate delegate per callback, so a listener with only ExitedRegion subscribers
			/// ignores entered-region calls.
			/// </summary>
			public EventHandler<EnteredRegionEventArgs> OnEnteredRegionHandler;
			public EventHandler<ExitedRegionEventArgs> OnExitedRegionHandler;
#pragma warning restore 0649
			
			public void OnEnteredRegion (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1)
			{
				// Local copy before the null check, so a concurrent unsubscribe cannot make the
				// call target null. Nothing happens when no EnteredRegion handler is attached.
				var __h = OnEnteredRegionHandler;
				if (__h != null)
					__h (sender, new EnteredRegionEventArgs (p0, p1));
			}
			
			public void OnExitedRegion (global::TortaDor.Region p0)
			{
				// Same pattern for exits: EventArgs are built only when at least one handler is
				// attached.
				var __h = OnExitedRegionHandler;
				if (__h != null)
					__h (sender, new ExitedRegionEventArgs (p0));
			}
			
			/// <summary>
			/// Empty only when neither delegate has subscribers, which is the point at which the
			/// remove accessors clear the Java monitoring listener.
			/// </summary>
			internal static bool __IsEmpty (IMonitoringListenerImplementor value)
			{
				return value.OnEnteredRegionHandler == null && value.OnExitedRegionHandler == null;
			}
		}
		
		/// <summary>
		/// Managed view of the Java RangingListener interface. Java objects implementing it are
		/// wrapped by IRangingListenerInvoker, and managed implementations must derive from
		/// Java.Lang.Object to be passed to SetRangingListener.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$RangingListener", "", "TortaDor.BeaconManager/IRangingListenerInvoker")]
		public interface IRangingListener : global::Android.Runtime.IJavaObject {
			
			/// <summary>
			/// The connector names the handler getter and invoker type, and must match them for
			/// Java calls to be routed to managed code.
			/// </summary>
			[global::Android.Runtime.Register ("onBeaconsDiscovered", "(Lcom/dravovia/sdk/Region;Ljava/util/List;)V", "GetOnBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_Handler:TortaDor.BeaconManager/IRangingListenerInvoker, DravoviaBinding")]
			void OnBeaconsDiscovered (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1);
		}
		
		/// <summary>
		/// Wraps a Java RangingListener for calls from C#, with the same checks and global class
		/// reference handling as the other invokers.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$RangingListener", DoNotGenerateAcw=true)]
		internal class IRangingListenerInvoker : global::Java.Lang.Object, IRangingListener {
			
			static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/BeaconManager$RangingListener", typeof (IRangingListenerInvoker));
			
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
			
			IntPtr class_ref;
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}
			
			public static IRangingListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IRangingListener> (handle, transfer);
			}
			
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dravovia.sdk.BeaconManager.RangingListener"));
				return handle;
			}
			
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			public IRangingListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}
			
			/// <summary>
			/// Cached delegate for the Java-to-managed onBeaconsDiscovered entry point.
			/// </summary>
			static Delegate cb_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_;
#pragma warning disable 0169
			static Delegate GetOnBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_Handler ()
			{
				if (cb_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_ == null)
					cb_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_);
				return cb_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_;
			}
			
			/// <summary>
			/// Runs when Java reports discovered beacons to a managed listener. Both arguments are
			/// wrapped without taking ownership, and the list becomes a managed view over the Java
			/// list.
			/// </summary>
			static void n_OnBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				TortaDor.BeaconManager.IRangingListener __this = global::Java.Lang.Object.GetObject<TortaDor.BeaconManager.IRangingListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::TortaDor.Region p0 = global::Java.Lang.Object.GetObject<global::TortaDor.Region> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.IList<TortaDor.Beacon> p1 = global::Android.Runtime.JavaList<global::TortaDor.Beacon>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnBeaconsDiscovered (p0, p1);
			}
#pragma warning restore 0169
			
			/// <summary>
			/// Per-instance method ID cache for onBeaconsDiscovered.
			/// </summary>
			IntPtr id_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_;
			public unsafe void OnBeaconsDiscovered (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1)
			{
				if (id_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_ == IntPtr.Zero)
					id_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "onBeaconsDiscovered", "(Lcom/dravovia/sdk/Region;Ljava/util/List;)V");
				// Creates a local Java list reference for the call and deletes it afterwards, the
				// same handling as OnEnteredRegion.
				IntPtr native_p1 = global::Android.Runtime.JavaList<global::TortaDor.Beacon>.ToLocalJniHandle (p1);
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : p0.Handle);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallVoidMethod  (Handle, id_onBeaconsDiscovered_Lcom_tortador_Region_Ljava_util_List_, __args);
				JNIEnv.DeleteLocalRef (native_p1);
			}
			
		}
		
		/// <summary>
		/// Event data for Ranging, holding the Region and the beacon list from onBeaconsDiscovered
		/// as received.
		/// </summary>
		public class RangingEventArgs : global::System.EventArgs {
			
			public RangingEventArgs (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}
			
			global::TortaDor.Region p0;
			public global::TortaDor.Region P0 {
				get { return p0; }
			}
			
			global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1;
			public global::System.Collections.Generic.IList<global::TortaDor.Beacon> P1 {
				get { return p1; }
			}
		}
		
		
		/// <summary>
		/// Java-backed listener behind the Ranging event. It is created as the registered Java
		/// class and forwards onBeaconsDiscovered to Handler with the owning manager as sender.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/dravovia/sdk/BeaconManager_RangingListenerImplementor")]
		internal sealed class IRangingListenerImplementor : global::Java.Lang.Object, IRangingListener {
			object sender;
			
			public IRangingListenerImplementor (object sender) :
				base (
					JNIEnv.StartCreateInstance ("mono/com/dravovia/sdk/BeaconManager_RangingListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
				
			}
			
#pragma warning disable 0649
			/// <summary>
			/// Combined Ranging subscribers, changed by the event accessors. null means the
			/// listener is ready to be unregistered.
			/// </summary>
			public EventHandler<RangingEventArgs> Handler;
#pragma warning restore 0649
			
			public void OnBeaconsDiscovered (global::TortaDor.Region p0, global::System.Collections.Generic.IList<global::TortaDor.Beacon> p1)
			{
				// Snapshot of Handler, so the null check and the call see the same delegate.
				// Discovered beacons are dropped when no one is subscribed.
				var __h = Handler;
				if (__h != null)
					__h (sender, new RangingEventArgs (p0, p1));
			}
			
			/// <summary>
			/// True once the last Ranging handler is removed, which triggers
			/// SetRangingListener(null).
			/// </summary>
			internal static bool __IsEmpty (IRangingListenerImplementor value)
			{
				return value.Handler == null;
			}
		}
		/// <summary>
		/// Callback interface passed to Connect. No event wraps it, so callers provide an
		/// implementation directly, and it must derive from Java.Lang.Object to be passed to Java.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$ServiceReadyCallback", "", "TortaDor.BeaconManager/IServiceReadyCallbackInvoker")]
		public interface IServiceReadyCallback : global::Android.Runtime.IJavaObject {
			
			/// <summary>
			/// The connector names GetOnServiceReadyHandler on IServiceReadyCallbackInvoker. Both
			/// names must stay as written for the Java callback to reach managed code.
			/// </summary>
			[global::Android.Runtime.Register ("onServiceReady", "()V", "GetOnServiceReadyHandler:TortaDor.BeaconManager/IServiceReadyCallbackInvoker, DravoviaBinding")]
			void OnServiceReady ();
		}
		
		/// <summary>
		/// Wraps a Java ServiceReadyCallback that reaches managed code, for example through
		/// n_Connect_..., so OnServiceReady can be called on it from C#.
		/// </summary>
		[global::Android.Runtime.Register ("com/dravovia/sdk/BeaconManager$ServiceReadyCallback", DoNotGenerateAcw=true)]
		internal class IServiceReadyCallbackInvoker : global::Java.Lang.Object, IServiceReadyCallback {
			
			static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/BeaconManager$ServiceReadyCallback", typeof (IServiceReadyCallbackInvoker));
			
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}
			
			IntPtr class_ref;
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}
			
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}
			
			public static IServiceReadyCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IServiceReadyCallback> (handle, transfer);
			}
			
			/// <summary>
			/// Throws InvalidCastException when the object does not implement the Java
			/// ServiceReadyCallback interface.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.dravovia.sdk.BeaconManager.ServiceReadyCallback"));
				return handle;
			}
			
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			/// <summary>
			/// Validates the handle, then keeps a global reference to the object's class for the
			/// method ID lookup in OnServiceReady.
			/// </summary>
			public IServiceReadyCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}
			
			/// <summary>
			/// Cached delegate for the Java-to-managed onServiceReady entry point.
			/// </summary>
			static Delegate cb_onServiceReady;
#pragma warning disable 0169
			static Delegate GetOnServiceReadyHandler ()
			{
				if (cb_onServiceReady == null)
					cb_onServiceReady = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnServiceReady);
				return cb_onServiceReady;
			}
			
			/// <summary>
			/// Runs when Java calls onServiceReady on a managed callback. It finds the managed
			/// object without taking ownership and calls OnServiceReady.
			/// </summary>
			static void n_OnServiceReady (IntPtr jnienv, IntPtr native__this)
			{
				TortaDor.BeaconManager.IServiceReadyCallback __this = global::Java.Lang.Object.GetObject<TortaDor.BeaconManager.IServiceReadyCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnServiceReady ();
			}
#pragma warning restore 0169
			
			/// <summary>
			/// Per-instance method ID cache for onServiceReady, resolved against class_ref on first
			/// use.
			/// </summary>
			IntPtr id_onServiceReady;
			public unsafe void OnServiceReady ()
			{
				if (id_onServiceReady == IntPtr.Zero)
					id_onServiceReady = JNIEnv.GetMethodID (class_ref, "onServiceReady", "()V");
				// The method takes no arguments, so no argument array is built before the call.
				JNIEnv.CallVoidMethod  (Handle, id_onServiceReady);
			}
			
		}
	}
}
