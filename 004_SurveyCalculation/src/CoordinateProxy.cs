/// <summary>
/// Stores easting, northing and elevation in a native object. Each getter and setter is a single
/// native call. getCPtr lets other wrappers, such as the station setup, pass a coordinate into
/// native calls. The class is also the base of the dimensioned coordinate wrappers: its virtual
/// Dispose is the last step of their disposal chain, and the shared ownership flag decides whether
/// a delete happens at all.
/// </summary>
public class CoordinateProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CoordinateProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null maps to a zero handle instead of throwing, so native code receives a null pointer.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(CoordinateProxy obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~CoordinateProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// This method is virtual so that derived wrappers can delete through their own native type
  /// first. When their override calls this one, ownership is already cleared, so only the handle is
  /// zeroed.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_CoordinateProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getEasting() {
    double ret = BrimetoSurveyCalculationPINVOKE.CoordinateProxy_getEasting(swigCPtr);
    return ret;
  }

  public void setEasting(double value) {
    BrimetoSurveyCalculationPINVOKE.CoordinateProxy_setEasting(swigCPtr, value);
  }

  public double getNorthing() {
    double ret = BrimetoSurveyCalculationPINVOKE.CoordinateProxy_getNorthing(swigCPtr);
    return ret;
  }

  public void setNorthing(double value) {
    BrimetoSurveyCalculationPINVOKE.CoordinateProxy_setNorthing(swigCPtr, value);
  }

  public double getElevation() {
    double ret = BrimetoSurveyCalculationPINVOKE.CoordinateProxy_getElevation(swigCPtr);
    return ret;
  }

  public void setElevation(double value) {
    BrimetoSurveyCalculationPINVOKE.CoordinateProxy_setElevation(swigCPtr, value);
  }

  /// <summary>
  /// The new native object is owned by this wrapper and deleted on Dispose.
  /// </summary>
  public CoordinateProxy() : this(BrimetoSurveyCalculationPINVOKE.new_CoordinateProxy(), true) {
  }

}
