/*
 * Wraps one native point object behind a HandleRef, so it can be read, changed and passed to
 * CartesianCoordinatesVector. The public constructor creates the native point and owns it; the
 * internal one wraps a pointer with whatever ownership the caller states. Every accessor makes one
 * native call and then rethrows any exception the engine left pending for the thread. Dispose,
 * whether called directly or by the finalizer, frees the native point at most once.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// One native point; X, Y and Z are read and written straight through to the engine object.
/// </summary>
internal class CartesianCoordinatesProxy : IDisposable {
  /// <summary>
  /// HandleRef keeps this proxy reachable for the duration of each native call, so the finalizer
  /// cannot free the point while the engine is still using it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this proxy must delete the native point; a wrapper for a pointer owned
  /// elsewhere only forgets the pointer.
  /// </summary>
  protected bool swigCMemOwn;

  internal CartesianCoordinatesProxy(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CartesianCoordinatesProxy obj) {
    // A null proxy becomes a zero handle rather than a NullReferenceException.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// A proxy that is never disposed still frees its owned point when it is collected.
  /// </summary>
  ~CartesianCoordinatesProxy() {
    Dispose();
  }

  /// <summary>
  /// Can be called more than once. Ownership is cleared before delete_ and the handle is zeroed
  /// afterwards, so a later call finds a zero handle and does nothing. The lock serializes an
  /// explicit Dispose with the finalizer.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoPointMatcherPINVOKE.delete_CartesianCoordinatesProxy(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public CartesianCoordinatesProxy() : this(BrimetoPointMatcherPINVOKE.new_CartesianCoordinatesProxy(), true) {
    // This check follows every native call in the class: an error recorded by the engine's
    // callbacks is thrown here on the calling thread.
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  public double getX() {
    double ret = BrimetoPointMatcherPINVOKE.CartesianCoordinatesProxy_getX(swigCPtr);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void setX(double value) {
    BrimetoPointMatcherPINVOKE.CartesianCoordinatesProxy_setX(swigCPtr, value);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  public double getY() {
    double ret = BrimetoPointMatcherPINVOKE.CartesianCoordinatesProxy_getY(swigCPtr);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void setY(double value) {
    BrimetoPointMatcherPINVOKE.CartesianCoordinatesProxy_setY(swigCPtr, value);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  public double getZ() {
    double ret = BrimetoPointMatcherPINVOKE.CartesianCoordinatesProxy_getZ(swigCPtr);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void setZ(double value) {
    BrimetoPointMatcherPINVOKE.CartesianCoordinatesProxy_setZ(swigCPtr, value);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Replaces each component of the native point by its absolute value.
  /// </summary>
  public void abs() {
    BrimetoPointMatcherPINVOKE.CartesianCoordinatesProxy_abs(swigCPtr);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

}
