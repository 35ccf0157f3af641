/// <summary>
/// Exposes a native weather-correction calculator through a disposable wrapper whose parameterless
/// constructor creates and owns the native object. calculateWeatherCorrection hands the native
/// handles of the weather and PPM-correction objects to it and returns the computed double. Dispose
/// or the finalizer deletes the native object once.
/// </summary>
public class BrimetoSurveyWeatherCorrectionProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal BrimetoSurveyWeatherCorrectionProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~BrimetoSurveyWeatherCorrectionProxy() {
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
          BrimetoSurveyCalculationPINVOKE.delete_BrimetoSurveyWeatherCorrectionProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public BrimetoSurveyWeatherCorrectionProxy() : this(BrimetoSurveyCalculationPINVOKE.new_BrimetoSurveyWeatherCorrectionProxy(), true) {
  }

  public double calculateWeatherCorrection(WeatherProxy weather, PPMCorrectionProxy ppmCorrection) {
    // A null weather or ppmCorrection argument is passed as a zero pointer, not rejected here.
    double ret = BrimetoSurveyCalculationPINVOKE.BrimetoSurveyWeatherCorrectionProxy_calculateWeatherCorrection(swigCPtr, WeatherProxy.getCPtr(weather), PPMCorrectionProxy.getCPtr(ppmCorrection));
    // A native error surfaces as a managed exception instead of as the returned value.
    if (BrimetoSurveyCalculationPINVOKE.SWIGPendingException.Pending) throw BrimetoSurveyCalculationPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
