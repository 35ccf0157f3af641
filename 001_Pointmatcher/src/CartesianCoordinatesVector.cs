/*
 * Wraps a native vector of points, filled one point at a time through Add and later passed to the
 * matcher by its handle. Ownership, finalization and the rethrowing of native errors work exactly
 * as in CartesianCoordinatesProxy.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native std::vector of points. Add copies the point, so later changes to the proxy do not reach
/// the vector.
/// </summary>
internal class CartesianCoordinatesVector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CartesianCoordinatesVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CartesianCoordinatesVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CartesianCoordinatesVector() {
    Dispose();
  }

  /// <summary>
  /// Repeat calls do nothing: ownership is cleared before delete_, and the handle is then zeroed.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoPointMatcherPINVOKE.delete_CartesianCoordinatesVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public CartesianCoordinatesVector() : this(BrimetoPointMatcherPINVOKE.new_CartesianCoordinatesVector(), true) {
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// A null point arrives on the native side as a zero handle; any error the engine reports for it
  /// is thrown by the check below.
  /// </summary>
  public void Add(CartesianCoordinatesProxy x) {
    BrimetoPointMatcherPINVOKE.CartesianCoordinatesVector_Add(swigCPtr, CartesianCoordinatesProxy.getCPtr(x));
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

}
