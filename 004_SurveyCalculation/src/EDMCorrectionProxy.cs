/// <summary>
/// Holds an addition correction and a scale correction in a native object. Paired getters and
/// setters forward each value directly. The public constructor creates and owns the native object,
/// and the internal one wraps a given pointer with the ownership stated by the caller. Dispose or
/// the finalizer deletes the owned object once.
/// </summary>
public class EDMCorrectionProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal EDMCorrectionProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~EDMCorrectionProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Clearing the flag before the delete and zeroing the handle afterwards stop the delete from
  /// running twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_EDMCorrectionProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getAdditionCorrection() {
    double ret = BrimetoSurveyCalculationPINVOKE.EDMCorrectionProxy_getAdditionCorrection(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The value is passed through unchanged, with no validation on this side.
  /// </summary>
  public void setAdditionCorrection(double value) {
    BrimetoSurveyCalculationPINVOKE.EDMCorrectionProxy_setAdditionCorrection(swigCPtr, value);
  }

  public double getScaleCorrection() {
    double ret = BrimetoSurveyCalculationPINVOKE.EDMCorrectionProxy_getScaleCorrection(swigCPtr);
    return ret;
  }

  public void setScaleCorrection(double value) {
    BrimetoSurveyCalculationPINVOKE.EDMCorrectionProxy_setScaleCorrection(swigCPtr, value);
  }

  /// <summary>
  /// The wrapper created here owns its native object.
  /// </summary>
  public EDMCorrectionProxy() : this(BrimetoSurveyCalculationPINVOKE.new_EDMCorrectionProxy(), true) {
  }

}
