/// <summary>
/// Wraps one native spherical coordinate made of a horizontal angle, a vertical angle and a slope
/// distance. Each get/set pair passes the handle to a BrimetoSurveyCalculationPINVOKE call and
/// keeps no value on the managed side. The public constructor creates and owns a new native record,
/// and the internal constructor wraps a given pointer with the stated ownership. Dispose releases
/// an owned record at most once and leaves a zero handle behind.
/// </summary>
public class SphericalCoordinateProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal SphericalCoordinateProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    // HandleRef ties the pointer to this wrapper, so the wrapper stays reachable for the duration
    // of each native call that receives it.
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~SphericalCoordinateProxy() {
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
          BrimetoSurveyCalculationPINVOKE.delete_SphericalCoordinateProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getHorizontalAngle() {
    double ret = BrimetoSurveyCalculationPINVOKE.SphericalCoordinateProxy_getHorizontalAngle(swigCPtr);
    return ret;
  }

  public void setHorizontalAngle(double value) {
    BrimetoSurveyCalculationPINVOKE.SphericalCoordinateProxy_setHorizontalAngle(swigCPtr, value);
  }

  public double getVerticalAngle() {
    double ret = BrimetoSurveyCalculationPINVOKE.SphericalCoordinateProxy_getVerticalAngle(swigCPtr);
    return ret;
  }

  public void setVerticalAngle(double value) {
    BrimetoSurveyCalculationPINVOKE.SphericalCoordinateProxy_setVerticalAngle(swigCPtr, value);
  }

  public double getSlopeDistance() {
    double ret = BrimetoSurveyCalculationPINVOKE.SphericalCoordinateProxy_getSlopeDistance(swigCPtr);
    return ret;
  }

  public void setSlopeDistance(double value) {
    BrimetoSurveyCalculationPINVOKE.SphericalCoordinateProxy_setSlopeDistance(swigCPtr, value);
  }

  public SphericalCoordinateProxy() : this(BrimetoSurveyCalculationPINVOKE.new_SphericalCoordinateProxy(), true) {
  }

}
