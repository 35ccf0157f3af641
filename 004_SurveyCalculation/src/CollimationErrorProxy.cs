/// <summary>
/// Holds a horizontal and a vertical angle correction in a native object, read and written through
/// get/set pairs that forward straight to native code. The public constructor creates and owns that
/// object. The internal one wraps an existing pointer and owns it only when told to. Disposal
/// deletes the owned object once and then zeroes the handle.
/// </summary>
public class CollimationErrorProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CollimationErrorProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~CollimationErrorProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Ownership is dropped before the native delete, so a repeated Dispose or a later finalizer run
  /// finds a zero handle and returns.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_CollimationErrorProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getHorizontalAngleCorrection() {
    double ret = BrimetoSurveyCalculationPINVOKE.CollimationErrorProxy_getHorizontalAngleCorrection(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The value is stored as given, with no range check or unit conversion on this side.
  /// </summary>
  public void setHorizontalAngleCorrection(double value) {
    BrimetoSurveyCalculationPINVOKE.CollimationErrorProxy_setHorizontalAngleCorrection(swigCPtr, value);
  }

  public double getVerticalAngleCorrection() {
    double ret = BrimetoSurveyCalculationPINVOKE.CollimationErrorProxy_getVerticalAngleCorrection(swigCPtr);
    return ret;
  }

  public void setVerticalAngleCorrection(double value) {
    BrimetoSurveyCalculationPINVOKE.CollimationErrorProxy_setVerticalAngleCorrection(swigCPtr, value);
  }

  public CollimationErrorProxy() : this(BrimetoSurveyCalculationPINVOKE.new_CollimationErrorProxy(), true) {
  }

}
