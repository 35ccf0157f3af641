/// <summary>
/// Wraps one native residual record behind a handle and exposes its horizontal distance, horizontal
/// direction and height difference residuals as get/set pairs, each of which passes the handle to a
/// BrimetoSurveyCalculationPINVOKE call. The public constructor creates a new native record and
/// owns it, while the internal one wraps an existing pointer with whatever ownership its caller
/// states. Dispose, or the finalizer if Dispose is never called, releases an owned record once and
/// then zeroes the handle.
/// </summary>
public class ReducedMeasurementResidualProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ReducedMeasurementResidualProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~ReducedMeasurementResidualProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The ownership flag is cleared before the delete call and the handle is zeroed afterwards, so
    // a second Dispose, or the finalizer after an explicit Dispose, finds a zero handle and does
    // nothing.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_ReducedMeasurementResidualProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getHorizontalDistanceResidual() {
    double ret = BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualProxy_getHorizontalDistanceResidual(swigCPtr);
    return ret;
  }

  public void setHorizontalDistanceResidual(double value) {
    BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualProxy_setHorizontalDistanceResidual(swigCPtr, value);
  }

  public double getHorizontalDirectionResidual() {
    double ret = BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualProxy_getHorizontalDirectionResidual(swigCPtr);
    return ret;
  }

  public void setHorizontalDirectionResidual(double value) {
    BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualProxy_setHorizontalDirectionResidual(swigCPtr, value);
  }

  public double getHeightDifferenceResidual() {
    double ret = BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualProxy_getHeightDifferenceResidual(swigCPtr);
    return ret;
  }

  public void setHeightDifferenceResidual(double value) {
    BrimetoSurveyCalculationPINVOKE.ReducedMeasurementResidualProxy_setHeightDifferenceResidual(swigCPtr, value);
  }

  public ReducedMeasurementResidualProxy() : this(BrimetoSurveyCalculationPINVOKE.new_ReducedMeasurementResidualProxy(), true) {
  }

}
