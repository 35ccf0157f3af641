/// <summary>
/// Adds three boolean switches to a dimensioned coordinate: use of horizontal distance, horizontal
/// direction and height difference. Each switch is a direct native get/set. Construction upcasts
/// the pointer for the base chain while this class keeps the original pointer. Disposal runs from
/// this class down through DimensionedCoordinateProxy and CoordinateProxy. Only the first level
/// that still holds ownership calls a native delete, and every level zeroes its own handle.
/// </summary>
public class DimensionedCoordinateWithUseProxy : DimensionedCoordinateProxy {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;

  /// <summary>
  /// The base receives the upcast pointer. This wrapper stores the original pointer for calls to
  /// its own members.
  /// </summary>
  internal DimensionedCoordinateWithUseProxy(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateWithUseProxy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// This override runs first because Dispose is virtual. After it clears ownership, both base
  /// overrides just zero their handles.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_DimensionedCoordinateWithUseProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public bool getUseHorizontalDistance() {
    bool ret = BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateWithUseProxy_getUseHorizontalDistance(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The flag is stored natively as given. Nothing on this side checks how the three switches
  /// combine.
  /// </summary>
  public void setUseHorizontalDistance(bool value) {
    BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateWithUseProxy_setUseHorizontalDistance(swigCPtr, value);
  }

  public bool getUseHorizontalDirection() {
    bool ret = BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateWithUseProxy_getUseHorizontalDirection(swigCPtr);
    return ret;
  }

  public void setUseHorizontalDirection(bool value) {
    BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateWithUseProxy_setUseHorizontalDirection(swigCPtr, value);
  }

  public bool getUseHeightDifference() {
    bool ret = BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateWithUseProxy_getUseHeightDifference(swigCPtr);
    return ret;
  }

  public void setUseHeightDifference(bool value) {
    BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateWithUseProxy_setUseHeightDifference(swigCPtr, value);
  }

  public DimensionedCoordinateWithUseProxy() : this(BrimetoSurveyCalculationPINVOKE.new_DimensionedCoordinateWithUseProxy(), true) {
  }

}
