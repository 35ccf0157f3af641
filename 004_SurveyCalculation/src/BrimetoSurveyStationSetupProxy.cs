/// <summary>
/// Wraps a native station-setup calculation object behind a disposable handle. The public
/// constructor builds the native object from a station and three flags and owns it. The setters
/// then pass a-priori settings, a height weighting distance, a known station coordinate and
/// transformation points into that object. CalculateStationing runs the native calculation, and the
/// residual getters and AddNeighborHoodAdjustment read from the same object. Each returned wrapper
/// owns its own native result, and Dispose or the finalizer deletes the native object at most once.
/// </summary>
public class BrimetoSurveyStationSetupProxy : global::System.IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper reachable while a native call runs. The handle becomes zero after
  /// Dispose, so native calls made afterwards receive a null pointer.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the native object. It is cleared before the delete call so
  /// that a second Dispose cannot delete again.
  /// </summary>
  protected bool swigCMemOwn;

  internal BrimetoSurveyStationSetupProxy(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  ~BrimetoSurveyStationSetupProxy() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock serializes disposal, and the zero-handle check makes every later Dispose call do
    // nothing.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_BrimetoSurveyStationSetupProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The object created here is owned and deleted on Dispose. A null station reaches native code as
  /// a zero pointer.
  /// </summary>
  public BrimetoSurveyStationSetupProxy(StationProxy station, bool fixScale, bool doPlane, bool doHeight) : this(BrimetoSurveyCalculationPINVOKE.new_BrimetoSurveyStationSetupProxy(StationProxy.getCPtr(station), fixScale, doPlane, doHeight), true) {
  }

  public void SetAPrioriSettings(APrioriSettingsProxy aPrioriSettings) {
    BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_SetAPrioriSettings(swigCPtr, APrioriSettingsProxy.getCPtr(aPrioriSettings));
  }

  public void setHeightWeightDistance(double heightWeightDistance) {
    BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_setHeightWeightDistance(swigCPtr, heightWeightDistance);
  }

  public void SetKnownStation(CoordinateProxy stationCoordinate) {
    BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_SetKnownStation(swigCPtr, CoordinateProxy.getCPtr(stationCoordinate));
  }

  public void SetTransformationPoints(TransformationPointVector transformationPoints) {
    BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_SetTransformationPoints(swigCPtr, TransformationPointVector.getCPtr(transformationPoints));
  }

  public StationingResultProxy CalculateStationing() {
    StationingResultProxy ret = new StationingResultProxy(BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_CalculateStationing(swigCPtr), true);
    // A native failure is recorded as a pending exception and rethrown here, after the result
    // wrapper has been built. In this class only this method and AddNeighborHoodAdjustment check
    // for it.
    if (BrimetoSurveyCalculationPINVOKE.SWIGPendingException.Pending) throw BrimetoSurveyCalculationPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ReducedMeasurementResidualVector GetTransformationPointResiduals() {
    // The returned vector owns its native storage, so the caller should dispose it.
    ReducedMeasurementResidualVector ret = new ReducedMeasurementResidualVector(BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_GetTransformationPointResiduals(swigCPtr), true);
    return ret;
  }

  public CoordinateResidualVector GetCoordinateResiduals() {
    CoordinateResidualVector ret = new CoordinateResidualVector(BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_GetCoordinateResiduals(swigCPtr), true);
    return ret;
  }

  public CoordinateProxy AddNeighborHoodAdjustment(CoordinateProxy coordinate, double weightExponent) {
    CoordinateProxy ret = new CoordinateProxy(BrimetoSurveyCalculationPINVOKE.BrimetoSurveyStationSetupProxy_AddNeighborHoodAdjustment(swigCPtr, CoordinateProxy.getCPtr(coordinate), weightExponent), true);
    if (BrimetoSurveyCalculationPINVOKE.SWIGPendingException.Pending) throw BrimetoSurveyCalculationPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}
