/// <summary>
/// Wraps the native result of a stationing calculation: an HDOP value, separate success flags for
/// the plane and height parts, and the computed stationing with its precision. Scalar values pass
/// straight through BrimetoSurveyCalculationPINVOKE calls. The stationing and precision getters
/// wrap returned pointers in new owning proxies, and the setters pass those proxies' own handles.
/// Disposal releases an owned result once and zeroes the handle.
/// </summary>
public class StationingResultProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal StationingResultProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~StationingResultProxy() {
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
          BrimetoSurveyCalculationPINVOKE.delete_StationingResultProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// HDOP has only a getter here, so C# code can read it but cannot set it.
  /// </summary>
  public double getHDOP() {
    double ret = BrimetoSurveyCalculationPINVOKE.StationingResultProxy_getHDOP(swigCPtr);
    return ret;
  }

  public bool getPlaneCalculationOk() {
    bool ret = BrimetoSurveyCalculationPINVOKE.StationingResultProxy_getPlaneCalculationOk(swigCPtr);
    return ret;
  }

  public void setPlaneCalculationOk(bool value) {
    BrimetoSurveyCalculationPINVOKE.StationingResultProxy_setPlaneCalculationOk(swigCPtr, value);
  }

  public bool getHeightCalculationOk() {
    bool ret = BrimetoSurveyCalculationPINVOKE.StationingResultProxy_getHeightCalculationOk(swigCPtr);
    return ret;
  }

  public void setHeightCalculationOk(bool value) {
    BrimetoSurveyCalculationPINVOKE.StationingResultProxy_setHeightCalculationOk(swigCPtr, value);
  }

  public StationingProxy getStationing() {
    // The new StationingProxy owns its pointer, so disposing it runs the release path separately
    // from this result, and each returned wrapper needs its own Dispose.
    StationingProxy ret = new StationingProxy(BrimetoSurveyCalculationPINVOKE.StationingResultProxy_getStationing(swigCPtr), true);
    return ret;
  }

  public void setStationing(StationingProxy value) {
    // getCPtr passes the StationingProxy's own handle, and a null argument turns into a zero
    // handle.
    BrimetoSurveyCalculationPINVOKE.StationingResultProxy_setStationing(swigCPtr, StationingProxy.getCPtr(value));
  }

  public StationingPrecisionProxy getStationingPrecision() {
    StationingPrecisionProxy ret = new StationingPrecisionProxy(BrimetoSurveyCalculationPINVOKE.StationingResultProxy_getStationingPrecision(swigCPtr), true);
    return ret;
  }

  public void setStationingPrecision(StationingPrecisionProxy value) {
    BrimetoSurveyCalculationPINVOKE.StationingResultProxy_setStationingPrecision(swigCPtr, StationingPrecisionProxy.getCPtr(value));
  }

  public StationingResultProxy() : this(BrimetoSurveyCalculationPINVOKE.new_StationingResultProxy(), true) {
  }

}
