/// <summary>
/// Holds a carrier wavelength and a refractive index in a native object through direct get/set
/// calls. getCPtr lets BrimetoSurveyWeatherCorrectionProxy pass an instance into its native
/// calculation. The public constructor creates and owns the native object. Disposal deletes the
/// object at most once and then zeroes the handle.
/// </summary>
public class PPMCorrectionProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal PPMCorrectionProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null becomes a zero handle, so a missing correction reaches native code as a null pointer
  /// instead of failing here.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(PPMCorrectionProxy obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~PPMCorrectionProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// After the first call the handle is zero, so later calls, including the finalizer, skip
  /// everything.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_PPMCorrectionProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getCarrierWavelength() {
    double ret = BrimetoSurveyCalculationPINVOKE.PPMCorrectionProxy_getCarrierWavelength(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Stored as given. Any unit or range rule lives on the native side.
  /// </summary>
  public void setCarrierWavelength(double value) {
    BrimetoSurveyCalculationPINVOKE.PPMCorrectionProxy_setCarrierWavelength(swigCPtr, value);
  }

  public double getRefractiveIndex() {
    double ret = BrimetoSurveyCalculationPINVOKE.PPMCorrectionProxy_getRefractiveIndex(swigCPtr);
    return ret;
  }

  public void setRefractiveIndex(double value) {
    BrimetoSurveyCalculationPINVOKE.PPMCorrectionProxy_setRefractiveIndex(swigCPtr, value);
  }

  public PPMCorrectionProxy() : this(BrimetoSurveyCalculationPINVOKE.new_PPMCorrectionProxy(), true) {
  }

}
