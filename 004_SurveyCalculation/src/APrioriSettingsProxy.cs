/// <summary>
/// Wraps one native a-priori settings object behind a HandleRef and forwards four getter and setter
/// pairs to BrimetoSurveyCalculationPINVOKE: standard deviations for direction, distance constant,
/// distance scale factor and center. The public constructor creates a native object and owns it.
/// Dispose, or the finalizer if Dispose is never called, deletes an owned object once and then
/// zeroes the handle.
/// </summary>
public class APrioriSettingsProxy : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// cMemoryOwn decides whether disposal calls the native delete; pass false for a pointer that
  /// another object still owns.
  /// </summary>
  internal APrioriSettingsProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null proxy gives a HandleRef to IntPtr.Zero, so native calls receive a null pointer instead
  /// of a NullReferenceException being thrown here.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(APrioriSettingsProxy obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~APrioriSettingsProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The lock keeps concurrent calls from deleting twice. Once the handle is zero, later calls
  /// return without touching native code.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_APrioriSettingsProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public double getStdDevForDirection() {
    double ret = BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_getStdDevForDirection(swigCPtr);
    return ret;
  }

  public void setStdDevForDirection(double value) {
    BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_setStdDevForDirection(swigCPtr, value);
  }

  public double getStdDevForDistanceConstant() {
    double ret = BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_getStdDevForDistanceConstant(swigCPtr);
    return ret;
  }

  public void setStdDevForDistanceConstant(double value) {
    BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_setStdDevForDistanceConstant(swigCPtr, value);
  }

  public double getStdDevForDistanceScaleFactor() {
    double ret = BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_getStdDevForDistanceScaleFactor(swigCPtr);
    return ret;
  }

  public void setStdDevForDistanceScaleFactor(double value) {
    BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_setStdDevForDistanceScaleFactor(swigCPtr, value);
  }

  public double getStdDevForCenter() {
    double ret = BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_getStdDevForCenter(swigCPtr);
    return ret;
  }

  public void setStdDevForCenter(double value) {
    BrimetoSurveyCalculationPINVOKE.APrioriSettingsProxy_setStdDevForCenter(swigCPtr, value);
  }

  /// <summary>
  /// Passes ownership true, so this proxy deletes the native object it has just created.
  /// </summary>
  public APrioriSettingsProxy() : this(BrimetoSurveyCalculationPINVOKE.new_APrioriSettingsProxy(), true) {
  }

}
