/// <summary>
/// Declares the entry points of the native BrimetoSurveyCalculation library that proxies such as
/// APrioriSettingsProxy call, and carries errors raised in native code back into .NET. Native
/// objects come back as IntPtr and go in as HandleRef, which keeps the managed wrapper reachable
/// until the call returns. Before the first call on this class, its static initialization
/// constructs SWIGExceptionHelper, whose static constructor registers three managed callbacks with
/// the library. A callback does not raise its exception. It parks it for the current thread in
/// SWIGPendingException, to be taken with Retrieve after the native call returns.
/// </summary>
class BrimetoSurveyCalculationPINVOKE {

  /// <summary>
  /// Holds the managed side of native error reporting: three delegates, the two native registration
  /// functions, and the methods that turn a native report into a pending .NET exception. Its static
  /// constructor performs the registration once, triggered by the instance created for
  /// swigExceptionHelper.
  /// </summary>
  protected class SWIGExceptionHelper {

    /// <summary>
    /// Signature for reports that carry only a message; it is used for InvalidOperationException.
    /// </summary>
    public delegate void ExceptionDelegate(string message);
    /// <summary>
    /// Signature for reports that also name a parameter. One delegate type serves both
    /// ArgumentException and ArgumentOutOfRangeException.
    /// </summary>
    public delegate void ExceptionArgumentDelegate(string message, string paramName);

    /// <summary>
    /// Kept in a static field so the delegate stays reachable for as long as the type is loaded.
    /// Native code holds only a function pointer to it, and a collected delegate would leave that
    /// pointer dangling. The field initializer runs before the static constructor that registers
    /// it.
    /// </summary>
    static ExceptionDelegate invalidOperationDelegate = new ExceptionDelegate(SetPendingInvalidOperationException);

    /// <summary>
    /// Kept static for the same lifetime reason as invalidOperationDelegate. This delegate and the
    /// next are registered together by one native call, argument first and out-of-range second,
    /// matching that function's parameter order.
    /// </summary>
    static ExceptionArgumentDelegate argumentDelegate = new ExceptionArgumentDelegate(SetPendingArgumentException);
    static ExceptionArgumentDelegate argumentOutOfRangeDelegate = new ExceptionArgumentDelegate(SetPendingArgumentOutOfRangeException);

    /// <summary>
    /// Binds by the EntryPoint string. In this class it is called only from the static constructor
    /// below, with the single invalid-operation callback.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="SWIGRegisterExceptionCallbacks_BrimetoSurveyCalculation")]
    public static extern void SWIGRegisterExceptionCallbacks_BrimetoSurveyCalculation(
                                ExceptionDelegate invalidOperationDelegate);

    /// <summary>
    /// Here the C# name (…CallbacksArgument_…) and the exported name (…ArgumentCallbacks_…) differ.
    /// Only the EntryPoint string has to match the export: renaming the method is harmless, but
    /// changing the string gives EntryPointNotFoundException at the first call.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="SWIGRegisterExceptionArgumentCallbacks_BrimetoSurveyCalculation")]
    public static extern void SWIGRegisterExceptionCallbacksArgument_BrimetoSurveyCalculation(
                                ExceptionArgumentDelegate argumentDelegate,
                                ExceptionArgumentDelegate argumentOutOfRangeDelegate);

    /// <summary>
    /// Wraps any exception already pending on this thread as the inner exception. Retrieve runs
    /// while the argument list is evaluated, so the slot is empty before Set checks it. Without
    /// that step, a second native report on the same thread would make Set throw instead of
    /// chaining.
    /// </summary>
    static void SetPendingInvalidOperationException(string message) {
      SWIGPendingException.Set(new global::System.InvalidOperationException(message, SWIGPendingException.Retrieve()));
    }

    /// <summary>
    /// Chains the earlier exception the same way as above, with the parameter name carried into
    /// ArgumentException.ParamName.
    /// </summary>
    static void SetPendingArgumentException(string message, string paramName) {
      SWIGPendingException.Set(new global::System.ArgumentException(message, paramName, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// ArgumentOutOfRangeException has no constructor that takes a parameter name and an inner
    /// exception together. An earlier pending exception therefore survives only as text appended to
    /// the message. With message "bad index" and a pending exception whose message is "x", the
    /// result is "bad index Inner Exception: x". The constructor takes the parameter name first.
    /// </summary>
    static void SetPendingArgumentOutOfRangeException(string message, string paramName) {
      global::System.Exception e = SWIGPendingException.Retrieve();
      if (e != null) message = message + " Inner Exception: " + e.Message;
      SWIGPendingException.Set(new global::System.ArgumentOutOfRangeException(paramName, message));
    }

    /// <summary>
    /// Runs once, before the first use of SWIGExceptionHelper, and hands all three delegates to the
    /// library. The native side can report errors through them only after this has run.
    /// </summary>
    static SWIGExceptionHelper() {
      SWIGRegisterExceptionCallbacks_BrimetoSurveyCalculation(invalidOperationDelegate);
      SWIGRegisterExceptionCallbacksArgument_BrimetoSurveyCalculation(argumentDelegate, argumentOutOfRangeDelegate);
    }
  }

  /// <summary>
  /// Constructing an instance forces the helper's static constructor to run, so the callbacks are
  /// registered as part of this class's own static initialization.
  /// </summary>
  protected static SWIGExceptionHelper swigExceptionHelper = new SWIGExceptionHelper();

  /// <summary>
  /// Carries one exception per thread from a native callback to the managed code that made the
  /// native call. Set stores, Pending tests, and Retrieve takes and clears. Each successful Set
  /// must be matched by one Retrieve on the same thread before the next Set there.
  /// </summary>
  public class SWIGPendingException {
    /// <summary>
    /// ThreadStatic gives every thread its own slot, so reports from concurrent native calls on
    /// different threads don't mix. The null initializer runs only for the first thread, which does
    /// no harm because null is the default on every other thread.
    /// </summary>
    [global::System.ThreadStatic]
    private static global::System.Exception pendingException = null;
    /// <summary>
    /// Shared by all threads and changed only under exceptionsLock, it counts the slots currently
    /// filled. Pending and Retrieve test it first and read the thread-static slot only when it is
    /// above zero.
    /// </summary>
    private static int numExceptionsPending = 0;
    /// <summary>
    /// Assigned in the static constructor, which runs before any static member is used, so Set and
    /// Retrieve never lock on null (that would throw ArgumentNullException).
    /// </summary>
    private static global::System.Object exceptionsLock = null;

    /// <summary>
    /// True only when the shared count is above zero and this thread's own slot is filled. An
    /// exception pending on another thread alone gives false here.
    /// </summary>
    public static bool Pending {
      get {
        bool pending = false;
        if (numExceptionsPending > 0)
          if (pendingException != null)
            pending = true;
        return pending;
      } 
    }

    /// <summary>
    /// If this thread already holds an exception that was never retrieved, this throws
    /// ApplicationException naming the earlier one, with the new one as inner, and leaves both slot
    /// and count as they were. Otherwise it stores the exception and then increments the shared
    /// count under the lock.
    /// </summary>
    public static void Set(global::System.Exception e) {
      if (pendingException != null)
        throw new global::System.ApplicationException("FATAL: An earlier pending exception from unmanaged code was missed and thus not thrown (" + pendingException.ToString() + ")", e);
      pendingException = e;
      lock(exceptionsLock) {
        numExceptionsPending++;
      }
    }

    /// <summary>
    /// Returns null when nothing is pending for this thread. Otherwise it hands back the stored
    /// exception, empties the slot and decrements the count. For example, Set(e) followed by two
    /// calls to Retrieve gives e and then null, and the count ends where it started.
    /// </summary>
    public static global::System.Exception Retrieve() {
      global::System.Exception e = null;
      if (numExceptionsPending > 0) {
        if (pendingException != null) {
          e = pendingException;
          pendingException = null;
          lock(exceptionsLock) {
            numExceptionsPending--;
          }
        }
      }
      return e;
    }

    /// <summary>
    /// Runs once before any member of this class is used, so exceptionsLock exists before the first
    /// lock in Set or Retrieve.
    /// </summary>
    static SWIGPendingException() {
      exceptionsLock = new global::System.Object();
    }
  }


  /// <summary>
  /// An explicit static constructor, even an empty one, stops the type from being marked
  /// beforefieldinit. The static field initializers, including swigExceptionHelper, then run
  /// exactly when the class is first touched, at the first extern call below, rather than at a
  /// moment the runtime picks.
  /// </summary>
  static BrimetoSurveyCalculationPINVOKE() {
  }


  /// <summary>
  /// From here on, each declaration binds one export of the BrimetoSurveyCalculation library by its
  /// EntryPoint string, resolved at the first call. new_ functions return a bare IntPtr. The proxy
  /// that receives it decides through its ownership flag whether it later calls the matching
  /// delete_, as APrioriSettingsProxy does with new_APrioriSettingsProxy and
  /// delete_APrioriSettingsProxy.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_CoordinateProxy")]
  public static extern global::System.IntPtr new_CoordinateProxy();

  /// <summary>
  /// Takes the HandleRef of the object to delete, which keeps its wrapper reachable until the call
  /// returns. The handle must not be passed to any call afterwards, which is why a disposing proxy
  /// replaces it with IntPtr.Zero, as APrioriSettingsProxy.Dispose shows.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_CoordinateProxy")]
  public static extern void delete_CoordinateProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Getters take only the object handle as jarg1, and setters add the new value as jarg2. Doubles
  /// pass by value unchanged in both directions, and nothing on this side checks the value.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateProxy_getEasting")]
  public static extern double CoordinateProxy_getEasting(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateProxy_setEasting")]
  public static extern void CoordinateProxy_setEasting(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Easting, northing and elevation are separate native calls, so reading or writing a full
  /// coordinate takes three transitions.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateProxy_getNorthing")]
  public static extern double CoordinateProxy_getNorthing(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateProxy_setNorthing")]
  public static extern void CoordinateProxy_setNorthing(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateProxy_getElevation")]
  public static extern double CoordinateProxy_getElevation(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateProxy_setElevation")]
  public static extern void CoordinateProxy_setElevation(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a dimensioned coordinate. Like every new_ result, the pointer is freed only if a
  /// wrapper that owns it calls delete_DimensionedCoordinateProxy.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_DimensionedCoordinateProxy")]
  public static extern global::System.IntPtr new_DimensionedCoordinateProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_DimensionedCoordinateProxy")]
  public static extern void delete_DimensionedCoordinateProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Upcast functions take and return IntPtr rather than HandleRef, so nothing here keeps a managed
  /// wrapper alive during the call; the caller must hold its own reference until this returns. The
  /// same holds for every other _SWIGUpcast entry below.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateProxy_SWIGUpcast")]
  public static extern global::System.IntPtr DimensionedCoordinateProxy_SWIGUpcast(global::System.IntPtr jarg1);

  /// <summary>
  /// The dimension travels as a plain 32-bit int. No range is checked on this side, so any int
  /// reaches the native setter unchanged.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateProxy_getDimension")]
  public static extern int DimensionedCoordinateProxy_getDimension(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateProxy_setDimension")]
  public static extern void DimensionedCoordinateProxy_setDimension(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Creates the object whose three use flags are read and written by the six bool entries below.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_DimensionedCoordinateWithUseProxy")]
  public static extern global::System.IntPtr new_DimensionedCoordinateWithUseProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_DimensionedCoordinateWithUseProxy")]
  public static extern void delete_DimensionedCoordinateWithUseProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateWithUseProxy_SWIGUpcast")]
  public static extern global::System.IntPtr DimensionedCoordinateWithUseProxy_SWIGUpcast(global::System.IntPtr jarg1);

  /// <summary>
  /// bool uses the default P/Invoke marshalling, a 4-byte Win32 BOOL: false goes out as 0, and any
  /// nonzero value coming back reads as true. The same applies to every bool parameter and return
  /// below.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateWithUseProxy_getUseHorizontalDistance")]
  public static extern bool DimensionedCoordinateWithUseProxy_getUseHorizontalDistance(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateWithUseProxy_setUseHorizontalDistance")]
  public static extern void DimensionedCoordinateWithUseProxy_setUseHorizontalDistance(global::System.Runtime.InteropServices.HandleRef jarg1, bool jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateWithUseProxy_getUseHorizontalDirection")]
  public static extern bool DimensionedCoordinateWithUseProxy_getUseHorizontalDirection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateWithUseProxy_setUseHorizontalDirection")]
  public static extern void DimensionedCoordinateWithUseProxy_setUseHorizontalDirection(global::System.Runtime.InteropServices.HandleRef jarg1, bool jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateWithUseProxy_getUseHeightDifference")]
  public static extern bool DimensionedCoordinateWithUseProxy_getUseHeightDifference(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_DimensionedCoordinateWithUseProxy_setUseHeightDifference")]
  public static extern void DimensionedCoordinateWithUseProxy_setUseHeightDifference(global::System.Runtime.InteropServices.HandleRef jarg1, bool jarg2);

  /// <summary>
  /// Creates a transformation point. Its horizontal distance, horizontal direction and height
  /// difference are set through the six entries that follow, which carry the same three names as
  /// the ReducedMeasurementProxy entries.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_TransformationPointProxy")]
  public static extern global::System.IntPtr new_TransformationPointProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_TransformationPointProxy")]
  public static extern void delete_TransformationPointProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Same upcast convention as above: bare IntPtr in and out, with the caller keeping the wrapper
  /// alive.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointProxy_SWIGUpcast")]
  public static extern global::System.IntPtr TransformationPointProxy_SWIGUpcast(global::System.IntPtr jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointProxy_getHorizontalDistance")]
  public static extern double TransformationPointProxy_getHorizontalDistance(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointProxy_setHorizontalDistance")]
  public static extern void TransformationPointProxy_setHorizontalDistance(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointProxy_getHorizontalDirection")]
  public static extern double TransformationPointProxy_getHorizontalDirection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointProxy_setHorizontalDirection")]
  public static extern void TransformationPointProxy_setHorizontalDirection(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointProxy_getHeightDifference")]
  public static extern double TransformationPointProxy_getHeightDifference(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointProxy_setHeightDifference")]
  public static extern void TransformationPointProxy_setHeightDifference(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a stationing object that holds an orientation and a scale factor, each with its own
  /// getter and setter.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_StationingProxy")]
  public static extern global::System.IntPtr new_StationingProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_StationingProxy")]
  public static extern void delete_StationingProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingProxy_SWIGUpcast")]
  public static extern global::System.IntPtr StationingProxy_SWIGUpcast(global::System.IntPtr jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingProxy_getOrientation")]
  public static extern double StationingProxy_getOrientation(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingProxy_setOrientation")]
  public static extern void StationingProxy_setOrientation(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingProxy_getScaleFactor")]
  public static extern double StationingProxy_getScaleFactor(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingProxy_setScaleFactor")]
  public static extern void StationingProxy_setScaleFactor(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a stationing precision object; S0 is the only value declared for it here.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_StationingPrecisionProxy")]
  public static extern global::System.IntPtr new_StationingPrecisionProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_StationingPrecisionProxy")]
  public static extern void delete_StationingPrecisionProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingPrecisionProxy_SWIGUpcast")]
  public static extern global::System.IntPtr StationingPrecisionProxy_SWIGUpcast(global::System.IntPtr jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingPrecisionProxy_getS0")]
  public static extern double StationingPrecisionProxy_getS0(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingPrecisionProxy_setS0")]
  public static extern void StationingPrecisionProxy_setS0(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a spherical coordinate of horizontal angle, vertical angle and slope distance. Unlike
  /// the dimensioned, transformation-point and stationing types, it has no upcast entry declared.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_SphericalCoordinateProxy")]
  public static extern global::System.IntPtr new_SphericalCoordinateProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_SphericalCoordinateProxy")]
  public static extern void delete_SphericalCoordinateProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_SphericalCoordinateProxy_getHorizontalAngle")]
  public static extern double SphericalCoordinateProxy_getHorizontalAngle(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_SphericalCoordinateProxy_setHorizontalAngle")]
  public static extern void SphericalCoordinateProxy_setHorizontalAngle(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_SphericalCoordinateProxy_getVerticalAngle")]
  public static extern double SphericalCoordinateProxy_getVerticalAngle(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_SphericalCoordinateProxy_setVerticalAngle")]
  public static extern void SphericalCoordinateProxy_setVerticalAngle(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_SphericalCoordinateProxy_getSlopeDistance")]
  public static extern double SphericalCoordinateProxy_getSlopeDistance(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_SphericalCoordinateProxy_setSlopeDistance")]
  public static extern void SphericalCoordinateProxy_setSlopeDistance(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a raw measurement. Besides an upcast, it has six double values, each with a getter and
  /// a setter: longitudinal, transverse, height, prism constant, temperature and pressure.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_RawMeasurementProxy")]
  public static extern global::System.IntPtr new_RawMeasurementProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_RawMeasurementProxy")]
  public static extern void delete_RawMeasurementProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_SWIGUpcast")]
  public static extern global::System.IntPtr RawMeasurementProxy_SWIGUpcast(global::System.IntPtr jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_getLongitudinal")]
  public static extern double RawMeasurementProxy_getLongitudinal(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_setLongitudinal")]
  public static extern void RawMeasurementProxy_setLongitudinal(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_getTransverse")]
  public static extern double RawMeasurementProxy_getTransverse(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_setTransverse")]
  public static extern void RawMeasurementProxy_setTransverse(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_getHeight")]
  public static extern double RawMeasurementProxy_getHeight(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_setHeight")]
  public static extern void RawMeasurementProxy_setHeight(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_getPrismConstant")]
  public static extern double RawMeasurementProxy_getPrismConstant(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_setPrismConstant")]
  public static extern void RawMeasurementProxy_setPrismConstant(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// These temperature and pressure entries belong to the raw measurement; WeatherProxy has its own
  /// pair through separate entries.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_getTemperature")]
  public static extern double RawMeasurementProxy_getTemperature(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_setTemperature")]
  public static extern void RawMeasurementProxy_setTemperature(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_getPressure")]
  public static extern double RawMeasurementProxy_getPressure(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_RawMeasurementProxy_setPressure")]
  public static extern void RawMeasurementProxy_setPressure(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a reduced measurement of horizontal distance, horizontal direction and height
  /// difference, with no upcast entry.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_ReducedMeasurementProxy")]
  public static extern global::System.IntPtr new_ReducedMeasurementProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_ReducedMeasurementProxy")]
  public static extern void delete_ReducedMeasurementProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementProxy_getHorizontalDistance")]
  public static extern double ReducedMeasurementProxy_getHorizontalDistance(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementProxy_setHorizontalDistance")]
  public static extern void ReducedMeasurementProxy_setHorizontalDistance(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementProxy_getHorizontalDirection")]
  public static extern double ReducedMeasurementProxy_getHorizontalDirection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementProxy_setHorizontalDirection")]
  public static extern void ReducedMeasurementProxy_setHorizontalDirection(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementProxy_getHeightDifference")]
  public static extern double ReducedMeasurementProxy_getHeightDifference(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementProxy_setHeightDifference")]
  public static extern void ReducedMeasurementProxy_setHeightDifference(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a residual object with one residual for each of the three reduced quantities above.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_ReducedMeasurementResidualProxy")]
  public static extern global::System.IntPtr new_ReducedMeasurementResidualProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_ReducedMeasurementResidualProxy")]
  public static extern void delete_ReducedMeasurementResidualProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualProxy_getHorizontalDistanceResidual")]
  public static extern double ReducedMeasurementResidualProxy_getHorizontalDistanceResidual(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualProxy_setHorizontalDistanceResidual")]
  public static extern void ReducedMeasurementResidualProxy_setHorizontalDistanceResidual(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualProxy_getHorizontalDirectionResidual")]
  public static extern double ReducedMeasurementResidualProxy_getHorizontalDirectionResidual(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualProxy_setHorizontalDirectionResidual")]
  public static extern void ReducedMeasurementResidualProxy_setHorizontalDirectionResidual(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualProxy_getHeightDifferenceResidual")]
  public static extern double ReducedMeasurementResidualProxy_getHeightDifferenceResidual(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualProxy_setHeightDifferenceResidual")]
  public static extern void ReducedMeasurementResidualProxy_setHeightDifferenceResidual(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a coordinate residual. It uses the same three names as CoordinateProxy but is a
  /// separate native type with its own entries.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_CoordinateResidualProxy")]
  public static extern global::System.IntPtr new_CoordinateResidualProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_CoordinateResidualProxy")]
  public static extern void delete_CoordinateResidualProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualProxy_getEasting")]
  public static extern double CoordinateResidualProxy_getEasting(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualProxy_setEasting")]
  public static extern void CoordinateResidualProxy_setEasting(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualProxy_getNorthing")]
  public static extern double CoordinateResidualProxy_getNorthing(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualProxy_setNorthing")]
  public static extern void CoordinateResidualProxy_setNorthing(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualProxy_getElevation")]
  public static extern double CoordinateResidualProxy_getElevation(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualProxy_setElevation")]
  public static extern void CoordinateResidualProxy_setElevation(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates the native object behind APrioriSettingsProxy. The eight entries after delete_ are
  /// exactly the ones its four getter and setter pairs call.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_APrioriSettingsProxy")]
  public static extern global::System.IntPtr new_APrioriSettingsProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_APrioriSettingsProxy")]
  public static extern void delete_APrioriSettingsProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_getStdDevForDirection")]
  public static extern double APrioriSettingsProxy_getStdDevForDirection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_setStdDevForDirection")]
  public static extern void APrioriSettingsProxy_setStdDevForDirection(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_getStdDevForDistanceConstant")]
  public static extern double APrioriSettingsProxy_getStdDevForDistanceConstant(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_setStdDevForDistanceConstant")]
  public static extern void APrioriSettingsProxy_setStdDevForDistanceConstant(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_getStdDevForDistanceScaleFactor")]
  public static extern double APrioriSettingsProxy_getStdDevForDistanceScaleFactor(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_setStdDevForDistanceScaleFactor")]
  public static extern void APrioriSettingsProxy_setStdDevForDistanceScaleFactor(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_getStdDevForCenter")]
  public static extern double APrioriSettingsProxy_getStdDevForCenter(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_APrioriSettingsProxy_setStdDevForCenter")]
  public static extern void APrioriSettingsProxy_setStdDevForCenter(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a collimation error object with a horizontal and a vertical angle correction.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_CollimationErrorProxy")]
  public static extern global::System.IntPtr new_CollimationErrorProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_CollimationErrorProxy")]
  public static extern void delete_CollimationErrorProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CollimationErrorProxy_getHorizontalAngleCorrection")]
  public static extern double CollimationErrorProxy_getHorizontalAngleCorrection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CollimationErrorProxy_setHorizontalAngleCorrection")]
  public static extern void CollimationErrorProxy_setHorizontalAngleCorrection(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CollimationErrorProxy_getVerticalAngleCorrection")]
  public static extern double CollimationErrorProxy_getVerticalAngleCorrection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CollimationErrorProxy_setVerticalAngleCorrection")]
  public static extern void CollimationErrorProxy_setVerticalAngleCorrection(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates an EDM correction object with an addition correction and a scale correction.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_EDMCorrectionProxy")]
  public static extern global::System.IntPtr new_EDMCorrectionProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_EDMCorrectionProxy")]
  public static extern void delete_EDMCorrectionProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_EDMCorrectionProxy_getAdditionCorrection")]
  public static extern double EDMCorrectionProxy_getAdditionCorrection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_EDMCorrectionProxy_setAdditionCorrection")]
  public static extern void EDMCorrectionProxy_setAdditionCorrection(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_EDMCorrectionProxy_getScaleCorrection")]
  public static extern double EDMCorrectionProxy_getScaleCorrection(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_EDMCorrectionProxy_setScaleCorrection")]
  public static extern void EDMCorrectionProxy_setScaleCorrection(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a PPM correction object with a carrier wavelength and a refractive index. StationProxy
  /// exchanges one through StationProxy_getPPMCorrection and StationProxy_setPPMCorrection.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_PPMCorrectionProxy")]
  public static extern global::System.IntPtr new_PPMCorrectionProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_PPMCorrectionProxy")]
  public static extern void delete_PPMCorrectionProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_PPMCorrectionProxy_getCarrierWavelength")]
  public static extern double PPMCorrectionProxy_getCarrierWavelength(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_PPMCorrectionProxy_setCarrierWavelength")]
  public static extern void PPMCorrectionProxy_setCarrierWavelength(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_PPMCorrectionProxy_getRefractiveIndex")]
  public static extern double PPMCorrectionProxy_getRefractiveIndex(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_PPMCorrectionProxy_setRefractiveIndex")]
  public static extern void PPMCorrectionProxy_setRefractiveIndex(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a weather object with its own temperature and pressure entries.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_WeatherProxy")]
  public static extern global::System.IntPtr new_WeatherProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_WeatherProxy")]
  public static extern void delete_WeatherProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_WeatherProxy_getTemperature")]
  public static extern double WeatherProxy_getTemperature(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_WeatherProxy_setTemperature")]
  public static extern void WeatherProxy_setTemperature(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_WeatherProxy_getPressure")]
  public static extern double WeatherProxy_getPressure(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_WeatherProxy_setPressure")]
  public static extern void WeatherProxy_setPressure(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Creates a station with a stationing type, a height and a PPM correction.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_StationProxy")]
  public static extern global::System.IntPtr new_StationProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_StationProxy")]
  public static extern void delete_StationProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// The stationing type travels as a plain int. Nothing on this side maps or checks its values.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationProxy_getStationingType")]
  public static extern int StationProxy_getStationingType(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationProxy_setStationingType")]
  public static extern void StationProxy_setStationingType(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationProxy_getHeight")]
  public static extern double StationProxy_getHeight(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationProxy_setHeight")]
  public static extern void StationProxy_setHeight(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// Object-valued getters like this one return a bare IntPtr, and the signature says nothing about
  /// who owns the object behind it. A wrapper built on it must be given its ownership flag
  /// separately; with false, it never deletes it. The same holds for
  /// StationingResultProxy_getStationing and getStationingPrecision below.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationProxy_getPPMCorrection")]
  public static extern global::System.IntPtr StationProxy_getPPMCorrection(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Object-valued setters take the other object's HandleRef as jarg2, which keeps that wrapper
  /// reachable during the call. With a getCPtr like APrioriSettingsProxy's, a null wrapper arrives
  /// as a null pointer.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationProxy_setPPMCorrection")]
  public static extern void StationProxy_setPPMCorrection(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// Creates a stationing result. Besides HDOP, it carries two calculation flags and nested
  /// stationing and stationing precision objects.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_StationingResultProxy")]
  public static extern global::System.IntPtr new_StationingResultProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_StationingResultProxy")]
  public static extern void delete_StationingResultProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// HDOP is read-only from managed code: only a getter is declared.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_getHDOP")]
  public static extern double StationingResultProxy_getHDOP(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Plane and height calculation flags are separate entries, so each can be read on its own. Both
  /// use the 4-byte BOOL marshalling.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_getPlaneCalculationOk")]
  public static extern bool StationingResultProxy_getPlaneCalculationOk(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_setPlaneCalculationOk")]
  public static extern void StationingResultProxy_setPlaneCalculationOk(global::System.Runtime.InteropServices.HandleRef jarg1, bool jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_getHeightCalculationOk")]
  public static extern bool StationingResultProxy_getHeightCalculationOk(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_setHeightCalculationOk")]
  public static extern void StationingResultProxy_setHeightCalculationOk(global::System.Runtime.InteropServices.HandleRef jarg1, bool jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_getStationing")]
  public static extern global::System.IntPtr StationingResultProxy_getStationing(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_setStationing")]
  public static extern void StationingResultProxy_setStationing(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_getStationingPrecision")]
  public static extern global::System.IntPtr StationingResultProxy_getStationingPrecision(global::System.Runtime.InteropServices.HandleRef jarg1);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_StationingResultProxy_setStationingPrecision")]
  public static extern void StationingResultProxy_setStationingPrecision(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// Creates the weather correction object whose only declared operation is
  /// calculateWeatherCorrection.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_BrimetoSurveyWeatherCorrectionProxy")]
  public static extern global::System.IntPtr new_BrimetoSurveyWeatherCorrectionProxy();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_BrimetoSurveyWeatherCorrectionProxy")]
  public static extern void delete_BrimetoSurveyWeatherCorrectionProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Takes this object's handle and two further object handles and returns a double. All three
  /// HandleRefs keep their wrappers reachable until the result is back. The arguments are untyped
  /// here, so passing the wrong proxy's handle still compiles.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyWeatherCorrectionProxy_calculateWeatherCorrection")]
  public static extern double BrimetoSurveyWeatherCorrectionProxy_calculateWeatherCorrection(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2, global::System.Runtime.InteropServices.HandleRef jarg3);

  /// <summary>
  /// The station setup constructor takes one object handle and three flags, each marshalled as a
  /// 4-byte BOOL. The declaration does not name them, so their order must match the native
  /// constructor exactly.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_BrimetoSurveyStationSetupProxy")]
  public static extern global::System.IntPtr new_BrimetoSurveyStationSetupProxy(global::System.Runtime.InteropServices.HandleRef jarg1, bool jarg2, bool jarg3, bool jarg4);

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_BrimetoSurveyStationSetupProxy")]
  public static extern void delete_BrimetoSurveyStationSetupProxy(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// APrioriSettingsProxy.getCPtr produces a fitting HandleRef here; for a null proxy it is
  /// IntPtr.Zero.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_SetAPrioriSettings")]
  public static extern void BrimetoSurveyStationSetupProxy_SetAPrioriSettings(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// The height weight distance is a plain double, passed on unchanged.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_setHeightWeightDistance")]
  public static extern void BrimetoSurveyStationSetupProxy_setHeightWeightDistance(global::System.Runtime.InteropServices.HandleRef jarg1, double jarg2);

  /// <summary>
  /// The known station goes in as a handle. These signatures don't show whether the native side
  /// keeps a reference or copies it, so the wrapper should stay alive and undisposed while the
  /// setup may still use it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_SetKnownStation")]
  public static extern void BrimetoSurveyStationSetupProxy_SetKnownStation(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// Expects a collection handle. TransformationPointVector, created and filled by the entries at
  /// the end of this class, is the only collection here that can be built from managed code.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_SetTransformationPoints")]
  public static extern void BrimetoSurveyStationSetupProxy_SetTransformationPoints(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// Runs the calculation and returns its result as a bare IntPtr. If native code reports an error
  /// during this call, it arrives only as a pending exception, so Retrieve it after the call
  /// returns and before using the pointer.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_CalculateStationing")]
  public static extern global::System.IntPtr BrimetoSurveyStationSetupProxy_CalculateStationing(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns the pointer of a native residual vector. Besides these two getters, no entry here
  /// produces either residual vector type; their delete_, size and getitemcopy entries come at the
  /// end of this class.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_GetTransformationPointResiduals")]
  public static extern global::System.IntPtr BrimetoSurveyStationSetupProxy_GetTransformationPointResiduals(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Same convention as the transformation point residuals: a bare pointer whose owner the
  /// receiving wrapper must be told.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_GetCoordinateResiduals")]
  public static extern global::System.IntPtr BrimetoSurveyStationSetupProxy_GetCoordinateResiduals(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Takes an object handle and a double and returns a bare pointer. Ownership of the result
  /// follows the same rule as the other object-valued returns.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_BrimetoSurveyStationSetupProxy_AddNeighborHoodAdjustment")]
  public static extern global::System.IntPtr BrimetoSurveyStationSetupProxy_AddNeighborHoodAdjustment(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2, double jarg3);

  /// <summary>
  /// Creates a transformation point vector; Add is the only declared way to put points into it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_new_TransformationPointVector")]
  public static extern global::System.IntPtr new_TransformationPointVector();

  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_TransformationPointVector")]
  public static extern void delete_TransformationPointVector(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Adds the point behind jarg2 to the vector behind jarg1. Both HandleRefs keep their wrappers
  /// reachable during the call.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_TransformationPointVector_Add")]
  public static extern void TransformationPointVector_Add(global::System.Runtime.InteropServices.HandleRef jarg1, global::System.Runtime.InteropServices.HandleRef jarg2);

  /// <summary>
  /// Frees a reduced measurement residual vector. A wrapper should call it only when it owns that
  /// pointer.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_ReducedMeasurementResidualVector")]
  public static extern void delete_ReducedMeasurementResidualVector(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// size and getitemcopy together read the vector. A reader takes size first and then asks for
  /// indexes 0 up to size − 1; for example, size 3 means indexes 0, 1 and 2.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualVector_size")]
  public static extern int ReducedMeasurementResidualVector_size(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns a bare IntPtr for the item at index jarg2. As with every object-valued return,
  /// ownership is decided by the wrapper that takes it.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_ReducedMeasurementResidualVector_getitemcopy")]
  public static extern global::System.IntPtr ReducedMeasurementResidualVector_getitemcopy(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);

  /// <summary>
  /// Frees a coordinate residual vector, under the same ownership rule as the reduced measurement
  /// residual vector.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_delete_CoordinateResidualVector")]
  public static extern void delete_CoordinateResidualVector(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Gives the item count as an int. Read it before indexing with getitemcopy below.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualVector_size")]
  public static extern int CoordinateResidualVector_size(global::System.Runtime.InteropServices.HandleRef jarg1);

  /// <summary>
  /// Returns a bare IntPtr for the coordinate residual at index jarg2. Any native error during the
  /// call is left pending for Retrieve rather than thrown here.
  /// </summary>
  [global::System.Runtime.InteropServices.DllImport("BrimetoSurveyCalculation", EntryPoint="CSharp_CoordinateResidualVector_getitemcopy")]
  public static extern global::System.IntPtr CoordinateResidualVector_getitemcopy(global::System.Runtime.InteropServices.HandleRef jarg1, int jarg2);
}
