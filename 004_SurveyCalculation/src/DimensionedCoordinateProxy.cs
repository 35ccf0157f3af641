/// <summary>
/// Adds a dimension enum to a native coordinate. The base class wraps the upcast pointer to the
/// coordinate part while this class keeps the original pointer, and a single inherited flag tracks
/// ownership for both. Disposal deletes through this type and then lets the base zero its handle.
/// </summary>
public class DimensionedCoordinateProxy : CoordinateProxy {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;

  internal DimensionedCoordinateProxy(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateProxy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Deletes through the derived native type and clears ownership, so base.Dispose only zeroes its
  /// own handle.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          BrimetoSurveyCalculationPINVOKE.delete_DimensionedCoordinateProxy(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public DimensionProxy getDimension() {
    // Casting an int that has no named member still succeeds and yields an unnamed enum value.
    DimensionProxy ret = (DimensionProxy)BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateProxy_getDimension(swigCPtr);
    return ret;
  }

  public void setDimension(DimensionProxy value) {
    // The enum travels to native code as its underlying int.
    BrimetoSurveyCalculationPINVOKE.DimensionedCoordinateProxy_setDimension(swigCPtr, (int)value);
  }

  public DimensionedCoordinateProxy() : this(BrimetoSurveyCalculationPINVOKE.new_DimensionedCoordinateProxy(), true) {
  }

}
