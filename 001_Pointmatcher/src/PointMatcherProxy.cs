/*
 * Wraps a native point matcher object. Each method passes this wrapper's native handle, with
 * arguments converted to native handles, to a native entry point. It then throws any exception the
 * native side recorded before returning. Native results are cast to PointMatcherResultProxy.
 */
using System;
using System.Runtime.InteropServices;

internal class PointMatcherProxy : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set only for objects this wrapper created; Dispose clears it before deleting, so the native
  /// object is deleted at most once.
  /// </summary>
  protected bool swigCMemOwn;

  internal PointMatcherProxy(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null maps to a zero handle, which native code sees as a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(PointMatcherProxy obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PointMatcherProxy() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoPointMatcherPINVOKE.delete_PointMatcherProxy(swigCPtr);
        }
        // Zeroing the handle makes later Dispose calls, including the finalizer's, do nothing.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates a native matcher owned by this wrapper, and fails at once if creation raised a native
  /// exception.
  /// </summary>
  public PointMatcherProxy() : this(BrimetoPointMatcherPINVOKE.new_PointMatcherProxy(), true) {
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  public PointMatcherResultProxy SetMeasuredPoints(CartesianCoordinatesVector points) {
    PointMatcherResultProxy ret = (PointMatcherResultProxy)BrimetoPointMatcherPINVOKE.PointMatcherProxy_SetMeasuredPoints(swigCPtr, CartesianCoordinatesVector.getCPtr(points));
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public PointMatcherResultProxy SetControlPoints(CartesianCoordinatesVector points) {
    PointMatcherResultProxy ret = (PointMatcherResultProxy)BrimetoPointMatcherPINVOKE.PointMatcherProxy_SetControlPoints(swigCPtr, CartesianCoordinatesVector.getCPtr(points));
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// assignments goes to native code as a handle to the intVector; mode3D and distancePrecision are
  /// passed by value.
  /// </summary>
  public PointMatcherResultProxy doPointMatching(bool mode3D, double distancePrecision, intVector assignments) {
    PointMatcherResultProxy ret = (PointMatcherResultProxy)BrimetoPointMatcherPINVOKE.PointMatcherProxy_doPointMatching(swigCPtr, mode3D, distancePrecision, intVector.getCPtr(assignments));
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Only the listener's native pointer is passed; this wrapper keeps no reference to the managed
  /// listener, so the caller keeps it alive.
  /// </summary>
  public void setLogListener(LogListenerProxy listener) {
    BrimetoPointMatcherPINVOKE.PointMatcherProxy_setLogListener(swigCPtr, LogListenerProxy.getCPtr(listener));
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  public string getApiVersion() {
    string ret = BrimetoPointMatcherPINVOKE.PointMatcherProxy_getApiVersion(swigCPtr);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
