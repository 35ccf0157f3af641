/// <summary>
/// Holds easting, northing and elevation residuals in a native object. Each getter and setter is
/// one native call with no checks on this side. Instances come from the public constructor, which
/// owns a new native object, or from the internal constructor. CoordinateResidualVector uses the
/// internal constructor with ownership set for each item it enumerates.
/// </summary>
public class CoordinateResidualProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CoordinateResidualProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~CoordinateResidualProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes only when owned, then zeroes the handle, so repeated calls or a later finalizer do
  /// nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_CoordinateResidualProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getEasting() {
    double ret = BrimetoSurveyCalculationPINVOKE.CoordinateResidualProxy_getEasting(swigCPtr);
    return ret;
  }

  public void setEasting(double value) {
    BrimetoSurveyCalculationPINVOKE.CoordinateResidualProxy_setEasting(swigCPtr, value);
  }

  public double getNorthing() {
    double ret = BrimetoSurveyCalculationPINVOKE.CoordinateResidualProxy_getNorthing(swigCPtr);
    return ret;
  }

  public void setNorthing(double value) {
    BrimetoSurveyCalculationPINVOKE.CoordinateResidualProxy_setNorthing(swigCPtr, value);
  }

  public double getElevation() {
    double ret = BrimetoSurveyCalculationPINVOKE.CoordinateResidualProxy_getElevation(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Writes only into the native object this wrapper points to.
  /// </summary>
  public void setElevation(double value) {
    BrimetoSurveyCalculationPINVOKE.CoordinateResidualProxy_setElevation(swigCPtr, value);
  }

  /// <summary>
  /// Owning constructor: Dispose deletes the native object it creates.
  /// </summary>
  public CoordinateResidualProxy() : this(BrimetoSurveyCalculationPINVOKE.new_CoordinateResidualProxy(), true) {
  }

}
