/*
 * Declares the native entry points of the BrimetoPointMatcher library together with the plumbing
 * that turns native errors and strings into managed ones. When the outer class is first used, its
 * static fields create the two helpers, whose static constructors hand managed callbacks to the
 * engine. The engine calls those callbacks to record a pending exception for the calling thread.
 * Each proxy wrapper then checks Pending after its native call and throws the exception that
 * Retrieve returns. Native objects are created as raw pointers, passed back in as HandleRef, and
 * freed through the matching delete_ export.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native entry points of the BrimetoPointMatcher engine. Errors raised on the native side are
/// stored per thread and rethrown by the proxies after each call.
/// </summary>
class BrimetoPointMatcherPINVOKE {

  /// <summary>
  /// Registers the callbacks through which the engine reports argument errors (a null reference
  /// or an index out of range) as pending managed exceptions.
  /// </summary>
  protected class SWIGExceptionHelper {

    /// <summary>
    /// The engine calls this signature with a message and the name of the offending parameter.
    /// </summary>
    public delegate void ExceptionArgumentDelegate(string message, string paramName);

    /// <summary>
    /// The delegates live in static fields so they stay reachable while the engine holds pointers
    /// to them; a collected delegate would leave the engine calling a dead thunk.
    /// </summary>
    static ExceptionArgumentDelegate argumentNullDelegate = new ExceptionArgumentDelegate(SetPendingArgumentNullException);
    static ExceptionArgumentDelegate argumentOutOfRangeDelegate = new ExceptionArgumentDelegate(SetPendingArgumentOutOfRangeException);

    /// <summary>
    /// The engine receives both callbacks once, from the static constructor below; after that, its
    /// argument checks go through them.
    /// </summary>
    [DllImport("BrimetoPointMatcher", EntryPoint="SWIGRegisterExceptionArgumentCallbacks_BrimetoPointMatcher")]
    public static extern void SWIGRegisterExceptionArgumentCallbacks_BrimetoPointMatcher(
                                ExceptionArgumentDelegate argumentNullDelegate,
                                ExceptionArgumentDelegate argumentOutOfRangeDelegate);

    /// <summary>
    /// If this thread already has an exception pending, it is taken out first and its message is
    /// appended. For example, pending "A" plus new "B" gives "B Inner Exception: A". Taking it out
    /// keeps Set from throwing on a second exception.
    /// </summary>
    static void SetPendingArgumentNullException(string message, string paramName) {
      Exception e = SWIGPendingException.Retrieve();
      if (e != null) message = message + " Inner Exception: " + e.Message;
      // ArgumentNullException takes the parameter name first, then the message.
      SWIGPendingException.Set(new ArgumentNullException(paramName, message));
    }

    static void SetPendingArgumentOutOfRangeException(string message, string paramName) {
      Exception e = SWIGPendingException.Retrieve();
      if (e != null) message = message + " Inner Exception: " + e.Message;
      SWIGPendingException.Set(new ArgumentOutOfRangeException(paramName, message));
    }

    /// <summary>
    /// Runs once, when swigExceptionHelper is created during initialization of the outer class.
    /// </summary>
    static SWIGExceptionHelper() {
      SWIGRegisterExceptionArgumentCallbacks_BrimetoPointMatcher(argumentNullDelegate, argumentOutOfRangeDelegate);
    }
  }

  /// <summary>
  /// Creating this instance is what forces the static constructor to run, and so registers the
  /// callbacks before any native call.
  /// </summary>
  protected static SWIGExceptionHelper swigExceptionHelper = new SWIGExceptionHelper();

  /// <summary>
  /// The exception of the current thread that the last native call left behind; the counter lets
  /// Pending skip the thread-static lookup while no thread has one.
  /// </summary>
  public class SWIGPendingException {
    /// <summary>
    /// Each thread has its own slot, so an exception raised on one thread is never thrown on
    /// another; every thread's slot starts as null.
    /// </summary>
    [ThreadStatic]
    private static Exception pendingException = null;
    /// <summary>
    /// A total shared across all threads, guarded by exceptionsLock when it changes; while it is
    /// zero, Pending and Retrieve skip the thread-static read.
    /// </summary>
    private static int numExceptionsPending = 0;
    private static object exceptionsLock = new object();

    /// <summary>
    /// Returns true only when some thread has an exception pending and that thread is the current
    /// one. The unlocked read of the counter is only a shortcut, since the thread's own slot
    /// decides.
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
    /// A second Set on the same thread without a Retrieve in between throws ApplicationException,
    /// with the new exception as inner, instead of silently losing the first one.
    /// </summary>
    public static void Set(Exception e) {
      if (pendingException != null)
        throw new ApplicationException("FATAL: An earlier pending exception from unmanaged code is missing and has not been thrown. (" + pendingException.ToString() + ")", e);
      pendingException = e;
      lock(exceptionsLock) {
        numExceptionsPending++;
      }
    }

    /// <summary>
    /// Hands back this thread's pending exception and clears it, decrementing the shared count;
    /// returns null when nothing is pending, so every wrapper calls it only after Pending is true.
    /// </summary>
    public static Exception Retrieve() {
      Exception e = null;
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
  }

  /// <summary>
  /// Strings returned by the engine are created through this callback, so the marshaller owns and
  /// frees the returned buffer.
  /// </summary>
  protected class SWIGStringHelper {

    /// <summary>
    /// Both the argument and the return value cross the native boundary as marshalled strings.
    /// </summary>
    public delegate string SWIGStringDelegate(string message);
    /// <summary>
    /// Held in a static field for the same reason as the exception delegates: the engine keeps
    /// calling it.
    /// </summary>
    static SWIGStringDelegate stringDelegate = new SWIGStringDelegate(CreateString);

    [DllImport("BrimetoPointMatcher", EntryPoint="SWIGRegisterStringCallback_BrimetoPointMatcher")]
    public static extern void SWIGRegisterStringCallback_BrimetoPointMatcher(SWIGStringDelegate stringDelegate);

    /// <summary>
    /// The conversion is done by the delegate marshalling on the way in and on the way out; the
    /// body only hands the managed string back.
    /// </summary>
    static string CreateString(string cString) {
      return cString;
    }

    /// <summary>
    /// Registers the callback once, when swigStringHelper is created.
    /// </summary>
    static SWIGStringHelper() {
      SWIGRegisterStringCallback_BrimetoPointMatcher(stringDelegate);
    }
  }

  /// <summary>
  /// Created during initialization of the outer class, like swigExceptionHelper.
  /// </summary>
  protected static SWIGStringHelper swigStringHelper = new SWIGStringHelper();

  /// <summary>
  /// An explicit static constructor, even an empty one, makes the class initialize on first access
  /// to any member, so both helpers are registered before the first extern call runs.
  /// </summary>
  static BrimetoPointMatcherPINVOKE() {
  }

  /// <summary>
  /// Returns a raw pointer to a new native point; the public proxy constructor wraps it and takes
  /// ownership.
  /// </summary>
  [DllImport("BrimetoPointMatcher", EntryPoint="new_CartesianCoordinatesProxy")]
  public static extern IntPtr new_CartesianCoordinatesProxy();

  /// <summary>
  /// Frees a native point; only the owning proxy's Dispose calls it, and only once.
  /// </summary>
  [DllImport("BrimetoPointMatcher", EntryPoint="delete_CartesianCoordinatesProxy")]
  public static extern void delete_CartesianCoordinatesProxy(HandleRef jarg1);

  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesProxy_getX")]
  public static extern double CartesianCoordinatesProxy_getX(HandleRef jarg1);

  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesProxy_setX")]
  public static extern void CartesianCoordinatesProxy_setX(HandleRef jarg1, double jarg2);

  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesProxy_getY")]
  public static extern double CartesianCoordinatesProxy_getY(HandleRef jarg1);

  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesProxy_setY")]
  public static extern void CartesianCoordinatesProxy_setY(HandleRef jarg1, double jarg2);

  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesProxy_getZ")]
  public static extern double CartesianCoordinatesProxy_getZ(HandleRef jarg1);

  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesProxy_setZ")]
  public static extern void CartesianCoordinatesProxy_setZ(HandleRef jarg1, double jarg2);

  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesProxy_abs")]
  public static extern void CartesianCoordinatesProxy_abs(HandleRef jarg1);

  [DllImport("BrimetoPointMatcher", EntryPoint="new_CartesianCoordinatesVector")]
  public static extern IntPtr new_CartesianCoordinatesVector();

  [DllImport("BrimetoPointMatcher", EntryPoint="delete_CartesianCoordinatesVector")]
  public static extern void delete_CartesianCoordinatesVector(HandleRef jarg1);

  /// <summary>
  /// Receives the vector handle and the point handle; a null proxy arrives as a zero handle.
  /// </summary>
  [DllImport("BrimetoPointMatcher", EntryPoint="CartesianCoordinatesVector_Add")]
  public static extern void CartesianCoordinatesVector_Add(HandleRef jarg1, HandleRef jarg2);

  [DllImport("BrimetoPointMatcher", EntryPoint="new_intVector")]
  public static extern IntPtr new_intVector();

  [DllImport("BrimetoPointMatcher", EntryPoint="delete_intVector")]
  public static extern void delete_intVector(HandleRef jarg1);

  /// <summary>
  /// The element count comes back as uint; intVector.Count converts it to int.
  /// </summary>
  [DllImport("BrimetoPointMatcher", EntryPoint="intVector_size")]
  public static extern uint intVector_size(HandleRef jarg1);

  /// <summary>
  /// Returns a copy of the element at the given position, not a reference into the vector.
  /// </summary>
  [DllImport("BrimetoPointMatcher", EntryPoint="intVector_getitemcopy")]
  public static extern int intVector_getitemcopy(HandleRef jarg1, int jarg2);

  [DllImport("BrimetoPointMatcher", EntryPoint="new_LogListenerProxy")]
  public static extern IntPtr new_LogListenerProxy();

  [DllImport("BrimetoPointMatcher", EntryPoint="delete_LogListenerProxy")]
  public static extern void delete_LogListenerProxy(HandleRef jarg1);

  [DllImport("BrimetoPointMatcher", EntryPoint="LogListenerProxy_OnLog")]
  public static extern void LogListenerProxy_OnLog(HandleRef jarg1, int jarg2, string jarg3);

  /// <summary>
  /// Gives the native listener a managed delegate to call when it logs.
  /// </summary>
  [DllImport("BrimetoPointMatcher", EntryPoint="LogListenerProxy_director_connect")]
  public static extern void LogListenerProxy_director_connect(HandleRef jarg1, LogListenerProxy.SwigDelegateLogListenerProxy_0 delegate0);

  [DllImport("BrimetoPointMatcher", EntryPoint="new_PointMatcherProxy")]
  public static extern IntPtr new_PointMatcherProxy();

  [DllImport("BrimetoPointMatcher", EntryPoint="delete_PointMatcherProxy")]
  public static extern void delete_PointMatcherProxy(HandleRef jarg1);

  [DllImport("BrimetoPointMatcher", EntryPoint="PointMatcherProxy_SetMeasuredPoints")]
  public static extern int PointMatcherProxy_SetMeasuredPoints(HandleRef jarg1, HandleRef jarg2);

  [DllImport("BrimetoPointMatcher", EntryPoint="PointMatcherProxy_SetControlPoints")]
  public static extern int PointMatcherProxy_SetControlPoints(HandleRef jarg1, HandleRef jarg2);

  /// <summary>
  /// Takes the matcher, a flag, a number and a further handle, and returns an int from the engine.
  /// </summary>
  [DllImport("BrimetoPointMatcher", EntryPoint="PointMatcherProxy_doPointMatching")]
  public static extern int PointMatcherProxy_doPointMatching(HandleRef jarg1, bool jarg2, double jarg3, HandleRef jarg4);

  [DllImport("BrimetoPointMatcher", EntryPoint="PointMatcherProxy_setLogListener")]
  public static extern void PointMatcherProxy_setLogListener(HandleRef jarg1, HandleRef jarg2);

  [DllImport("BrimetoPointMatcher", EntryPoint="PointMatcherProxy_getApiVersion")]
  public static extern string PointMatcherProxy_getApiVersion(HandleRef jarg1);
}
