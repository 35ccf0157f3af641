/// <summary>
/// Holds a horizontal distance, a horizontal direction and a height difference in a native object.
/// The values are read and set through direct native calls. The public constructor creates and owns
/// the object, and the internal one wraps an existing pointer with the ownership given by the
/// caller. Dispose or the finalizer deletes the owned object once and then zeroes the handle, so
/// repeated disposal is harmless.
/// </summary>
public class ReducedMeasurementProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ReducedMeasurementProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~ReducedMeasurementProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The lock serializes disposal. Ownership is cleared before the delete so it runs only once.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_ReducedMeasurementProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getHorizontalDistance() {
    double ret = BrimetoSurveyCalculationPINVOKE.ReducedMeasurementProxy_getHorizontalDistance(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The value passes through unchanged, with no sign or range check on this side.
  /// </summary>
  public void setHorizontalDistance(double value) {
    BrimetoSurveyCalculationPINVOKE.ReducedMeasurementProxy_setHorizontalDistance(swigCPtr, value);
  }

  public double getHorizontalDirection() {
    double ret = BrimetoSurveyCalculationPINVOKE.ReducedMeasurementProxy_getHorizontalDirection(swigCPtr);
    return ret;
  }

  public void setHorizontalDirection(double value) {
    BrimetoSurveyCalculationPINVOKE.ReducedMeasurementProxy_setHorizontalDirection(swigCPtr, value);
  }

  public double getHeightDifference() {
    double ret = BrimetoSurveyCalculationPINVOKE.ReducedMeasurementProxy_getHeightDifference(swigCPtr);
    return ret;
  }

  public void setHeightDifference(double value) {
    BrimetoSurveyCalculationPINVOKE.ReducedMeasurementProxy_setHeightDifference(swigCPtr, value);
  }

  /// <summary>
  /// The native object created here is owned and deleted on Dispose.
  /// </summary>
  public ReducedMeasurementProxy() : this(BrimetoSurveyCalculationPINVOKE.new_ReducedMeasurementProxy(), true) {
  }

}
