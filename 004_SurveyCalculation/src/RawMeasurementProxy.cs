/// <summary>
/// Extends SphericalCoordinateProxy with six native double fields: longitudinal, transverse,
/// height, prism constant, temperature and pressure. Each field is read and written through one
/// native call. The base wrapper receives the upcast pointer while this class keeps the original
/// one. Disposal first deletes through this native type and then passes down the base chain, which
/// finds ownership already cleared.
/// </summary>
public class RawMeasurementProxy : SphericalCoordinateProxy {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;

  /// <summary>
  /// The upcast pointer lets inherited members address the base part of the same native object.
  /// </summary>
  internal RawMeasurementProxy(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Deleting through the derived type first and clearing ownership prevents the base from deleting
  /// again in base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_RawMeasurementProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public double getLongitudinal() {
    double ret = BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_getLongitudinal(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Each setter writes straight to the native field, with no conversion or range check here.
  /// </summary>
  public void setLongitudinal(double value) {
    BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_setLongitudinal(swigCPtr, value);
  }

  public double getTransverse() {
    double ret = BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_getTransverse(swigCPtr);
    return ret;
  }

  public void setTransverse(double value) {
    BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_setTransverse(swigCPtr, value);
  }

  public double getHeight() {
    double ret = BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_getHeight(swigCPtr);
    return ret;
  }

  public void setHeight(double value) {
    BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_setHeight(swigCPtr, value);
  }

  public double getPrismConstant() {
    double ret = BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_getPrismConstant(swigCPtr);
    return ret;
  }

  public void setPrismConstant(double value) {
    BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_setPrismConstant(swigCPtr, value);
  }

  public double getTemperature() {
    double ret = BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_getTemperature(swigCPtr);
    return ret;
  }

  public void setTemperature(double value) {
    BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_setTemperature(swigCPtr, value);
  }

  public double getPressure() {
    double ret = BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_getPressure(swigCPtr);
    return ret;
  }

  public void setPressure(double value) {
    BrimetoSurveyCalculationPINVOKE.RawMeasurementProxy_setPressure(swigCPtr, value);
  }

  /// <summary>
  /// The owning constructor means Dispose on this wrapper deletes the whole native object.
  /// </summary>
  public RawMeasurementProxy() : this(BrimetoSurveyCalculationPINVOKE.new_RawMeasurementProxy(), true) {
  }

}
