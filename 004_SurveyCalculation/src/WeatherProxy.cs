/// <summary>
/// Wraps one native weather record holding a temperature and a pressure, as get/set pairs forwarded
/// through BrimetoSurveyCalculationPINVOKE with the shared handle. Nothing is cached on the managed
/// side, so every get reads the native value. getCPtr lets other wrappers pass the record into
/// native calls and maps null to a zero handle. The public constructor owns a new record, and
/// Dispose releases it once.
/// </summary>
public class WeatherProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal WeatherProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(WeatherProxy obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~WeatherProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking on the wrapper serializes concurrent Dispose calls, so only one of them sees the
    // nonzero handle and releases the record.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_WeatherProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getTemperature() {
    double ret = BrimetoSurveyCalculationPINVOKE.WeatherProxy_getTemperature(swigCPtr);
    return ret;
  }

  public void setTemperature(double value) {
    BrimetoSurveyCalculationPINVOKE.WeatherProxy_setTemperature(swigCPtr, value);
  }

  public double getPressure() {
    double ret = BrimetoSurveyCalculationPINVOKE.WeatherProxy_getPressure(swigCPtr);
    return ret;
  }

  public void setPressure(double value) {
    BrimetoSurveyCalculationPINVOKE.WeatherProxy_setPressure(swigCPtr, value);
  }

  public WeatherProxy() : this(BrimetoSurveyCalculationPINVOKE.new_WeatherProxy(), true) {
  }

}
