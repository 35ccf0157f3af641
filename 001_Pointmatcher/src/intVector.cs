/*
 * Wraps a native int vector that managed code reads through Count and enumeration. The native
 * object is reached through a HandleRef, freed at most once by Dispose or the finalizer, and each
 * native call is followed by the pending-exception check. Enumeration uses two private calls: size
 * for the bound and getitemcopy for each element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Native std::vector of int that the engine fills; enumerating it copies each element out.
/// </summary>
internal class intVector : IDisposable, IEnumerable<int> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal intVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(intVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~intVector() {
    Dispose();
  }

  /// <summary>
  /// Idempotent: the first call deletes an owned vector; later calls find a zero handle.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoPointMatcherPINVOKE.delete_intVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public intVector() : this(BrimetoPointMatcherPINVOKE.new_intVector(), true) {
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
  }

  public int Count {
    get {
      // Every read of Count is one native call.
      return (int)size();
    }
  }

  /// <summary>
  /// The size is read again on every step, so the enumeration follows the native vector as it is.
  /// </summary>
  public IEnumerator<int> GetEnumerator() {
    // The loop condition reads Count again on every pass, so n elements take n + 1 size calls plus
    // n getitemcopy calls.
    for (int i = 0; i < Count; i++)
      yield return getitemcopy(i);
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }

  private uint size() {
    uint ret = BrimetoPointMatcherPINVOKE.intVector_size(swigCPtr);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// An error the engine reports for the index is thrown here by the pending check.
  /// </summary>
  private int getitemcopy(int index) {
    int ret = BrimetoPointMatcherPINVOKE.intVector_getitemcopy(swigCPtr, index);
    if (BrimetoPointMatcherPINVOKE.SWIGPendingException.Pending) throw BrimetoPointMatcherPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
