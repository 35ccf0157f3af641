/// <summary>
/// Wraps a native list of transformation points that C# code can create, fill through Add and
/// release, but cannot read back or count. Add passes each point's own handle from getCPtr, so a
/// null point reaches the native call as a zero handle. Disposal releases an owned list once and
/// zeroes the handle.
/// </summary>
public class TransformationPointVector : global::System.IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TransformationPointVector(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(TransformationPointVector obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~TransformationPointVector() {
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
          BrimetoSurveyCalculationPINVOKE.delete_TransformationPointVector(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The public constructor creates a native list through new_TransformationPointVector and marks
  /// this wrapper as its owner.
  /// </summary>
  public TransformationPointVector() : this(BrimetoSurveyCalculationPINVOKE.new_TransformationPointVector(), true) {
  }

  public void Add(TransformationPointProxy x) {
    BrimetoSurveyCalculationPINVOKE.TransformationPointVector_Add(swigCPtr, TransformationPointProxy.getCPtr(x));
  }

}
