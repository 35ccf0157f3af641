/*
 * Lets native code deliver log messages to managed objects. The public constructor creates an
 * owned native listener, records this object under its native pointer in a static map, and gives
 * native code a static callback delegate. That callback looks the object up by pointer and calls
 * its virtual OnLog, so a subclass override receives the message. Dispose deletes an owned native
 * object and drops the map entry.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

internal class LogListenerProxy : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object; Dispose clears it first, so a
  /// second Dispose or the finalizer never deletes twice.
  /// </summary>
  protected bool swigCMemOwn;
  private GCHandle _gcHandle;

  internal LogListenerProxy(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so native code receives a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(LogListenerProxy obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LogListenerProxy() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoPointMatcherPINVOKE.delete_LogListenerProxy(swigCPtr);
          // Runs before the handle is zeroed, since the map is keyed by that handle.
          SwigDirectorDisconnect();
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnLog(LogTypeProxy type, string message) {
    BrimetoPointMatcherPINVOKE.LogListenerProxy_OnLog(swigCPtr, (int)type, message);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  public LogListenerProxy() : this(BrimetoPointMatcherPINVOKE.new_LogListenerProxy(), true) {
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // A weak handle lets the map entry exist without keeping this object alive.
    _gcHandle = GCHandle.Alloc(this, GCHandleType.Weak);
    if (SwigDerivedClassHasMethod("OnLog", swigMethodTypes0)) lock(directorMap0) directorMap0.Add(swigCPtr.Handle, _gcHandle);
    BrimetoPointMatcherPINVOKE.LogListenerProxy_director_connect(swigCPtr, swigDelegate0);
  }

  private void SwigDirectorDisconnect() {
    lock(directorMap0) directorMap0.Remove(swigCPtr.Handle);
  }

  /// <summary>
  /// Searches instance methods by name and exact parameter types, then requires the declaring type
  /// to be LogListenerProxy or derived from it.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethods(
        System.Reflection.BindingFlags.Instance
      | System.Reflection.BindingFlags.Public 
      | System.Reflection.BindingFlags.NonPublic
    ).FirstOrDefault(mi =>
      mi.Name == methodName 
      && mi.GetParameters() != null 
      && mi.GetParameters().Length == methodTypes.Length 
      && mi.GetParameters().Select(pi => pi.ParameterType).SequenceEqual(methodTypes)
    );
    return methodInfo != null && typeof(LogListenerProxy).IsAssignableFrom(methodInfo.DeclaringType);
  }

  [ObjCRuntime.MonoPInvokeCallbackAttribute(typeof(SwigDelegateLogListenerProxy_0))]
  private static void SwigDirectorOnLog(IntPtr intPtr, int type, string message) {
    // The native pointer selects the registered object, and the virtual call dispatches to any
    // override.
    lock(directorMap0) (directorMap0[intPtr].Target as LogListenerProxy).OnLog((LogTypeProxy)type, message);
  }

  /// <summary>
  /// Kept in a static field so the delegate given to native code stays reachable for the program's
  /// lifetime.
  /// </summary>
  private static SwigDelegateLogListenerProxy_0 swigDelegate0 = new SwigDelegateLogListenerProxy_0(SwigDirectorOnLog);
  private static Type[] swigMethodTypes0 = new Type[] { typeof(LogTypeProxy), typeof(string) };
  private static Dictionary<IntPtr, GCHandle> directorMap0 = new Dictionary<IntPtr, GCHandle>();

  /// <summary>
  /// Declares the attribute types locally; the callback attribute stores only the delegate type it
  /// is given.
  /// </summary>
  public class ObjCRuntime {
    public ObjCRuntime() {
    }

    public class MonoPInvokeCallbackAttribute : Attribute {
      private Type type;

      public MonoPInvokeCallbackAttribute(Type t) {
        type = t;
      }
    }

    public class MonoNativeFunctionWrapperAttribute : Attribute {
      public MonoNativeFunctionWrapperAttribute() {
      }
    }
  }

  [ObjCRuntime.MonoNativeFunctionWrapperAttribute]
  public delegate void SwigDelegateLogListenerProxy_0(IntPtr intPtr, int type, string message);

}
