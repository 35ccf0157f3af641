/// <summary>
/// Presents a native vector of coordinate residuals as a read-only enumerable. Count asks native
/// code for the size. The enumerator requests one item per index through getitemcopy and wraps each
/// one in an owning CoordinateResidualProxy, so every yielded item must be disposed on its own.
/// Disposing the vector deletes its native storage once.
/// </summary>
public class CoordinateResidualVector : global::System.IDisposable, global::System.Collections.Generic.IEnumerable<CoordinateResidualProxy> {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CoordinateResidualVector(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~CoordinateResidualVector() {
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
          BrimetoSurveyCalculationPINVOKE.delete_CoordinateResidualVector(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The size is queried from native code on every read, so it reflects the current native size.
  /// </summary>
  public int Count {
    get {
      return BrimetoSurveyCalculationPINVOKE.CoordinateResidualVector_size(swigCPtr);
    }
  }

  private CoordinateResidualProxy getitemcopy(int index) {
    // The true flag makes the yielded wrapper responsible for deleting the native object returned
    // for this index.
    CoordinateResidualProxy ret = new CoordinateResidualProxy(BrimetoSurveyCalculationPINVOKE.CoordinateResidualVector_getitemcopy(swigCPtr, index), true);
    return ret;
  }

  global::System.Collections.Generic.IEnumerator<CoordinateResidualProxy> global::System.Collections.Generic.IEnumerable<CoordinateResidualProxy>.GetEnumerator() {
    // Count is re-read on each step. An empty vector yields nothing, and a size of 3 yields
    // indices 0, 1 and 2.
    for (int i = 0; i < Count; i++) {
      yield return getitemcopy(i);
    }
  }

  /// <summary>
  /// Non-generic enumeration reuses the generic enumerator, so both yield the same owning items.
  /// </summary>
  global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
    return ((global::System.Collections.Generic.IEnumerable<CoordinateResidualProxy>)this).GetEnumerator();
  }

}
