/// <summary>
/// Wraps one native station record with its stationing type, height and PPM correction, reading and
/// writing each through BrimetoSurveyCalculationPINVOKE calls on the shared handle. The public
/// constructor owns a new record, and Dispose releases an owned one once and zeroes the handle.
/// </summary>
public class StationProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal StationProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(StationProxy obj) {
    // A null station becomes a zero handle instead of throwing, so callers can pass null through
    // to the native call.
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~StationProxy() {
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
          BrimetoSurveyCalculationPINVOKE.delete_StationProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public StationingTypeProxy getStationingType() {
    // The returned int is cast straight to the enum, so a value with no named member still comes
    // back unchanged.
    StationingTypeProxy ret = (StationingTypeProxy)BrimetoSurveyCalculationPINVOKE.StationProxy_getStationingType(swigCPtr);
    return ret;
  }

  public void setStationingType(StationingTypeProxy value) {
    BrimetoSurveyCalculationPINVOKE.StationProxy_setStationingType(swigCPtr, (int)value);
  }

  public double getHeight() {
    double ret = BrimetoSurveyCalculationPINVOKE.StationProxy_getHeight(swigCPtr);
    return ret;
  }

  public void setHeight(double value) {
    BrimetoSurveyCalculationPINVOKE.StationProxy_setHeight(swigCPtr, value);
  }

  public PPMCorrectionProxy getPPMCorrection() {
    // The returned wrapper is marked as owner of its pointer, so it must be disposed separately
    // from this station.
    PPMCorrectionProxy ret = new PPMCorrectionProxy(BrimetoSurveyCalculationPINVOKE.StationProxy_getPPMCorrection(swigCPtr), true);
    return ret;
  }

  public void setPPMCorrection(PPMCorrectionProxy value) {
    BrimetoSurveyCalculationPINVOKE.StationProxy_setPPMCorrection(swigCPtr, PPMCorrectionProxy.getCPtr(value));
  }

  public StationProxy() : this(BrimetoSurveyCalculationPINVOKE.new_StationProxy(), true) {
  }

}
