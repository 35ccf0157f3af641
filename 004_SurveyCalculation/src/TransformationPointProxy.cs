/// <summary>
/// Adds a horizontal distance, a horizontal direction and a height difference to the record
/// inherited from DimensionedCoordinateWithUseProxy. Each is read and written through
/// BrimetoSurveyCalculationPINVOKE calls on this class's own handle. The constructor passes the
/// pointer from TransformationPointProxy_SWIGUpcast to the base, so the inherited members use that
/// view of the same native object. TransformationPointVector.Add takes these points through
/// getCPtr.
/// </summary>
public class TransformationPointProxy : DimensionedCoordinateWithUseProxy {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;

  internal TransformationPointProxy(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BrimetoSurveyCalculationPINVOKE.TransformationPointProxy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(TransformationPointProxy obj) {
    // A null point becomes a zero handle rather than an exception.
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      // Clearing the shared ownership flag before delete_TransformationPointProxy keeps the base
      // Dispose, which runs next, from seeing this object as still owned.
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_TransformationPointProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public double getHorizontalDistance() {
    double ret = BrimetoSurveyCalculationPINVOKE.TransformationPointProxy_getHorizontalDistance(swigCPtr);
    return ret;
  }

  public void setHorizontalDistance(double value) {
    BrimetoSurveyCalculationPINVOKE.TransformationPointProxy_setHorizontalDistance(swigCPtr, value);
  }

  public double getHorizontalDirection() {
    double ret = BrimetoSurveyCalculationPINVOKE.TransformationPointProxy_getHorizontalDirection(swigCPtr);
    return ret;
  }

  public void setHorizontalDirection(double value) {
    BrimetoSurveyCalculationPINVOKE.TransformationPointProxy_setHorizontalDirection(swigCPtr, value);
  }

  public double getHeightDifference() {
    double ret = BrimetoSurveyCalculationPINVOKE.TransformationPointProxy_getHeightDifference(swigCPtr);
    return ret;
  }

  public void setHeightDifference(double value) {
    BrimetoSurveyCalculationPINVOKE.TransformationPointProxy_setHeightDifference(swigCPtr, value);
  }

  public TransformationPointProxy() : this(BrimetoSurveyCalculationPINVOKE.new_TransformationPointProxy(), true) {
  }

}
