/// <summary>
/// Adds an S0 value to a stationing record by wrapping the native derived object with two handles:
/// its own for the S0 calls, and an upcast one given to StationingProxy for the inherited
/// orientation and scale factor calls.
/// </summary>
public class StationingPrecisionProxy : StationingProxy {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;

  internal StationingPrecisionProxy(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BrimetoSurveyCalculationPINVOKE.StationingPrecisionProxy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(StationingPrecisionProxy obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      // The shared ownership flag is cleared before the derived delete runs, so the
      // StationingProxy override called next only zeroes its own handle and no second delete
      // follows.
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_StationingPrecisionProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public double getS0() {
    double ret = BrimetoSurveyCalculationPINVOKE.StationingPrecisionProxy_getS0(swigCPtr);
    return ret;
  }

  public void setS0(double value) {
    BrimetoSurveyCalculationPINVOKE.StationingPrecisionProxy_setS0(swigCPtr, value);
  }

  public StationingPrecisionProxy() : this(BrimetoSurveyCalculationPINVOKE.new_StationingPrecisionProxy(), true) {
  }

}
