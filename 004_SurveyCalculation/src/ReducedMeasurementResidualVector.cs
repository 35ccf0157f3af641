/// <summary>
/// Wraps a native list of residual records so C# code can count and enumerate it, but not change
/// it. Enumeration asks the native side for the size and then fetches each entry by index through
/// getitemcopy, wrapping every result in a new ReducedMeasurementResidualProxy that owns its
/// pointer. Disposing the list follows the same release-once pattern as the element proxies.
/// </summary>
public class ReducedMeasurementResidualVector : global::System.IDisposable, global::System.Collections.Generic.IEnumerable<ReducedMeasurementResidualProxy> {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ReducedMeasurementResidualVector(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~ReducedMeasurementResidualVector() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_ReducedMeasurementResidualVector(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public int Count {
    get {
      return BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualVector_size(swigCPtr);
    }
  }

  /// <summary>
  /// Each call returns a separate wrapper marked as owner, so the caller should dispose every item
  /// it receives.
  /// </summary>
  private ReducedMeasurementResidualProxy getitemcopy(int index) {
    ReducedMeasurementResidualProxy ret = new ReducedMeasurementResidualProxy(BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualVector_getitemcopy(swigCPtr, index), true);
    return ret;
  }

  global::System.Collections.Generic.IEnumerator<ReducedMeasurementResidualProxy> global::System.Collections.Generic.IEnumerable<ReducedMeasurementResidualProxy>.GetEnumerator() {
    // Count is read again before every step, so a size change during enumeration changes where the
    // loop stops.
    for (int i = 0; i < Count; i++) {
      yield return getitemcopy(i);
    }
  }

  global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
    return ((global::System.Collections.Generic.IEnumerable<ReducedMeasurementResidualProxy>)this).GetEnumerator();
  }

}
