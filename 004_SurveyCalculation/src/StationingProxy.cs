/// <summary>
/// Extends a coordinate record with an orientation and a scale factor, both read and written
/// through BrimetoSurveyCalculationPINVOKE calls on this class's own handle. The constructor hands
/// CoordinateProxy the pointer returned by StationingProxy_SWIGUpcast, so the inherited members and
/// these members each use their own view of one native object.
/// </summary>
public class StationingProxy : CoordinateProxy {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;

  internal StationingProxy(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BrimetoSurveyCalculationPINVOKE.StationingProxy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(StationingProxy obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Calls delete_StationingProxy only while the inherited flag says this wrapper owns the object,
  /// and then always passes on to the base Dispose after the flag has been cleared.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_StationingProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public double getOrientation() {
    double ret = BrimetoSurveyCalculationPINVOKE.StationingProxy_getOrientation(swigCPtr);
    return ret;
  }

  public void setOrientation(double value) {
    BrimetoSurveyCalculationPINVOKE.StationingProxy_setOrientation(swigCPtr, value);
  }

  public double getScaleFactor() {
    double ret = BrimetoSurveyCalculationPINVOKE.StationingProxy_getScaleFactor(swigCPtr);
    return ret;
  }

  public void setScaleFactor(double value) {
    BrimetoSurveyCalculationPINVOKE.StationingProxy_setScaleFactor(swigCPtr, value);
  }

  public StationingProxy() : this(BrimetoSurveyCalculationPINVOKE.new_StationingProxy(), true) {
  }

}
