// Stand-in for the native Brimeto point matcher engine (the BrimetoPointMatcher library with its
// SWIG C layer). It checks point sets and finds which control point each measured point is, when
// the rotation about the vertical axis and the shift between the two frames are unknown. It
// exports exactly the entry points that BrimetoPointMatcherPINVOKE declares.
#include <algorithm>
#include <cmath>
#include <iostream>
#include <string>
#include <vector>

#define SWIGEXPORT extern "C" __attribute__((visibility("default")))

// ---- SWIG support: argument errors become pending managed exceptions; strings are returned
// through a managed callback so that the marshaller owns the buffer ----
typedef void (*ExceptionArgumentCallback)(const char *message, const char *paramName);
typedef char *(*StringCallback)(const char *text);
static ExceptionArgumentCallback argumentNullException = nullptr;
static ExceptionArgumentCallback argumentOutOfRangeException = nullptr;
static StringCallback createString = nullptr;

SWIGEXPORT void SWIGRegisterExceptionArgumentCallbacks_BrimetoPointMatcher(
    ExceptionArgumentCallback argumentNull, ExceptionArgumentCallback argumentOutOfRange) {
  argumentNullException = argumentNull;
  argumentOutOfRangeException = argumentOutOfRange;
}

SWIGEXPORT void SWIGRegisterStringCallback_BrimetoPointMatcher(StringCallback callback) {
  createString = callback;
}

// ---- engine types ----
enum PointMatcherResultProxy {
  PMR_OK, PMR_LessThan3Points, PMR_DuplicatePoints, PMR_Line, PMR_Square, PMR_Rectangle,
  PMR_DuplicateGeometry, PMR_NotFound, PMR_SmallDistances, PMR_AssignmentFailure,
  PMR_RequestUserInput, PMR_NoResult
};
enum LogTypeProxy { LogType_Error, LogType_Warning, LogType_Info };

struct CartesianCoordinatesProxy {
  double x = 0, y = 0, z = 0;
  void abs() { x = std::fabs(x); y = std::fabs(y); z = std::fabs(z); }
};
typedef std::vector<CartesianCoordinatesProxy> Points;

class LogListenerProxy {
public:
  virtual ~LogListenerProxy() {}
  // Without a managed override the message goes to the standard log stream.
  virtual void OnLog(LogTypeProxy type, const std::string &message) {
    static const char *names[] = {"Error", "Warning", "Info"};
    std::clog << "PointMatcher " << names[type] << ": " << message << std::endl;
  }
};

// Director: hands OnLog to the managed subclass, passing the pointer that new_LogListenerProxy
// returned, which is the key of the managed director map.
typedef void (*OnLogCallback)(void *self, int type, const char *message);
class SwigDirector_LogListenerProxy : public LogListenerProxy {
public:
  OnLogCallback callbackOnLog = nullptr;
  void OnLog(LogTypeProxy type, const std::string &message) override {
    if (callbackOnLog) callbackOnLog(static_cast<LogListenerProxy *>(this), type, message.c_str());
    else LogListenerProxy::OnLog(type, message);
  }
};

// ---- geometry ----
static const double kDuplicateDistance = 1e-6;  // points closer than this are the same point
static const double kResolution = 0.001;        // smallest distance the engine can tell apart (m)

static double distance(const CartesianCoordinatesProxy &a, const CartesianCoordinatesProxy &b, bool use3D) {
  double dx = a.x - b.x, dy = a.y - b.y, dz = use3D ? a.z - b.z : 0;
  return std::sqrt(dx * dx + dy * dy + dz * dz);
}

// A set needs 3 distinct points that are farther apart than minDistance and do not all lie
// within minDistance of the line through its two farthest points.
static PointMatcherResultProxy checkPoints(const Points &p, bool use3D, double minDistance) {
  if (p.size() < 3) return PMR_LessThan3Points;
  bool duplicate = false, small = false;
  size_t a = 0, b = 1;
  double longest = 0;
  for (size_t i = 0; i < p.size(); i++)
    for (size_t j = i + 1; j < p.size(); j++) {
      double d = distance(p[i], p[j], use3D);
      duplicate |= d < kDuplicateDistance;
      small |= d < minDistance;
      if (d > longest) { longest = d; a = i; b = j; }
    }
  if (duplicate) return PMR_DuplicatePoints;
  if (small) return PMR_SmallDistances;
  double ux = p[b].x - p[a].x, uy = p[b].y - p[a].y, uz = use3D ? p[b].z - p[a].z : 0;
  for (const CartesianCoordinatesProxy &q : p) {
    double vx = q.x - p[a].x, vy = q.y - p[a].y, vz = use3D ? q.z - p[a].z : 0;
    double cx = uy * vz - uz * vy, cy = uz * vx - ux * vz, cz = ux * vy - uy * vx;
    if (std::sqrt(cx * cx + cy * cy + cz * cz) / longest >= minDistance) return PMR_OK;
  }
  return PMR_Line;
}

static const char *describe(PointMatcherResultProxy result) {
  static const char *texts[] = {
    "ok", "fewer than 3 points", "duplicate points", "all points on a line",
    "symmetric layout (square)", "symmetric layout (rectangle)", "the geometry occurs more than once",
    "no match found", "distances too small to tell apart", "not every point could be assigned",
    "user input required", "no result"};
  return texts[result];
}

// ---- matcher ----
class PointMatcherProxy {
public:
  PointMatcherResultProxy SetMeasuredPoints(const Points &points) { return store(points, measured, "measured"); }
  PointMatcherResultProxy SetControlPoints(const Points &points) { return store(points, control, "control"); }
  void setLogListener(LogListenerProxy *l) { listener = l; }
  std::string getApiVersion() const { return "2025.1 (stand-in)"; }

  // Tries every rigid motion (rotation about Z plus shift) that takes a measured pair onto a
  // control pair of the same length, pairs every measured point with the one control point it
  // then lands on, and keeps the motions that pair the most points.
  PointMatcherResultProxy doPointMatching(bool mode3D, double precision, std::vector<int> &assignments) {
    assignments.assign(measured.size(), -1);
    if (measured.empty() || control.empty()) {
      log(LogType_Error, "measured and control points must both be set before matching");
      return PMR_NoResult;
    }
    log(LogType_Info, "matching " + std::to_string(measured.size()) + " measured to " +
        std::to_string(control.size()) + " control points in " + (mode3D ? "3D" : "2D"));
    for (const Points *set : {&measured, &control}) {
      PointMatcherResultProxy check = checkPoints(*set, mode3D, 2 * precision);
      if (check != PMR_OK) return fail(check, set == &measured ? "measured points: " : "control points: ");
    }
    std::vector<std::vector<int>> best;
    int bestCount = 0;
    for (size_t i = 0; i < measured.size(); i++)
      for (size_t j = i + 1; j < measured.size(); j++) {
        if (distance(measured[i], measured[j], false) < 2 * precision) continue;  // cannot fix a rotation
        double length = distance(measured[i], measured[j], mode3D);
        for (size_t k = 0; k < control.size(); k++)
          for (size_t l = 0; l < control.size(); l++) {
            if (k == l || std::fabs(distance(control[k], control[l], mode3D) - length) > precision) continue;
            std::vector<int> pairs = assign(i, j, k, l, mode3D, precision);
            int count = (int)std::count_if(pairs.begin(), pairs.end(), [](int c) { return c >= 0; });
            if (count < bestCount) continue;
            if (count > bestCount) { bestCount = count; best.clear(); }
            if (std::find(best.begin(), best.end(), pairs) == best.end()) best.push_back(pairs);
          }
      }
    if (bestCount < 3) return fail(PMR_NotFound, "");
    if (best.size() > 1) {
      // The same control points in another order mean the measured layout maps onto itself.
      std::vector<int> used = sortedUsed(best[0]);
      for (const std::vector<int> &other : best)
        if (sortedUsed(other) != used) return fail(PMR_DuplicateGeometry, "");
      return fail(best.size() == 2 ? PMR_Rectangle : PMR_Square, "");
    }
    assignments = best[0];
    if (bestCount < (int)measured.size()) {
      log(LogType_Warning, std::string(describe(PMR_AssignmentFailure)) + ": matched " +
          std::to_string(bestCount) + " of " + std::to_string(measured.size()) + " points");
      return PMR_AssignmentFailure;
    }
    log(LogType_Info, "matched " + std::to_string(bestCount) + " points");
    return PMR_OK;
  }

private:
  Points measured, control;
  LogListenerProxy *listener = nullptr;  // not owned

  void log(LogTypeProxy type, const std::string &message) {
    if (listener) listener->OnLog(type, message);
  }

  PointMatcherResultProxy fail(PointMatcherResultProxy result, const std::string &what) {
    log(LogType_Warning, what + describe(result));
    return result;
  }

  // A set that fails its check is not kept, so matching reports NoResult until a good one is set.
  PointMatcherResultProxy store(const Points &points, Points &target, const std::string &name) {
    PointMatcherResultProxy result = checkPoints(points, true, kResolution);
    target = result == PMR_OK ? points : Points();
    if (result != PMR_OK) return fail(result, name + " points: ");
    log(LogType_Info, std::to_string(points.size()) + " " + name + " points set");
    return result;
  }

  // Moves every measured point by the motion taking measured i,j onto control k,l; a point is
  // paired only when exactly one control point lies within the precision and no other measured
  // point claims it.
  std::vector<int> assign(size_t i, size_t j, size_t k, size_t l, bool mode3D, double precision) const {
    const CartesianCoordinatesProxy &mi = measured[i], &mj = measured[j], &ck = control[k], &cl = control[l];
    double angle = std::atan2(cl.y - ck.y, cl.x - ck.x) - std::atan2(mj.y - mi.y, mj.x - mi.x);
    double c = std::cos(angle), s = std::sin(angle);
    double mx = (mi.x + mj.x) / 2, my = (mi.y + mj.y) / 2, mz = (mi.z + mj.z) / 2;
    double tx = (ck.x + cl.x) / 2 - (c * mx - s * my), ty = (ck.y + cl.y) / 2 - (s * mx + c * my);
    double tz = (ck.z + cl.z) / 2 - mz;
    std::vector<int> pairs(measured.size(), -1);
    std::vector<int> claims(control.size(), 0);
    for (size_t m = 0; m < measured.size(); m++) {
      CartesianCoordinatesProxy moved;
      moved.x = c * measured[m].x - s * measured[m].y + tx;
      moved.y = s * measured[m].x + c * measured[m].y + ty;
      moved.z = measured[m].z + tz;
      int found = -1, candidates = 0;
      for (size_t n = 0; n < control.size(); n++)
        if (distance(moved, control[n], mode3D) <= precision) { found = (int)n; candidates++; }
      if (candidates == 1) { pairs[m] = found; claims[found]++; }
    }
    for (int &p : pairs)
      if (p >= 0 && claims[p] > 1) p = -1;
    return pairs;
  }

  static std::vector<int> sortedUsed(std::vector<int> pairs) {
    pairs.erase(std::remove(pairs.begin(), pairs.end(), -1), pairs.end());
    std::sort(pairs.begin(), pairs.end());
    return pairs;
  }
};

// ---- exported entry points ----
#define SELF(TYPE) static_cast<TYPE *>(self)

SWIGEXPORT void *new_CartesianCoordinatesProxy() { return new CartesianCoordinatesProxy(); }
SWIGEXPORT void delete_CartesianCoordinatesProxy(void *self) { delete SELF(CartesianCoordinatesProxy); }
SWIGEXPORT double CartesianCoordinatesProxy_getX(void *self) { return SELF(CartesianCoordinatesProxy)->x; }
SWIGEXPORT void CartesianCoordinatesProxy_setX(void *self, double value) { SELF(CartesianCoordinatesProxy)->x = value; }
SWIGEXPORT double CartesianCoordinatesProxy_getY(void *self) { return SELF(CartesianCoordinatesProxy)->y; }
SWIGEXPORT void CartesianCoordinatesProxy_setY(void *self, double value) { SELF(CartesianCoordinatesProxy)->y = value; }
SWIGEXPORT double CartesianCoordinatesProxy_getZ(void *self) { return SELF(CartesianCoordinatesProxy)->z; }
SWIGEXPORT void CartesianCoordinatesProxy_setZ(void *self, double value) { SELF(CartesianCoordinatesProxy)->z = value; }
SWIGEXPORT void CartesianCoordinatesProxy_abs(void *self) { SELF(CartesianCoordinatesProxy)->abs(); }

SWIGEXPORT void *new_CartesianCoordinatesVector() { return new Points(); }
SWIGEXPORT void delete_CartesianCoordinatesVector(void *self) { delete SELF(Points); }
SWIGEXPORT void CartesianCoordinatesVector_Add(void *self, void *item) {
  if (!item) { argumentNullException("CartesianCoordinatesProxy const & type is null", 0); return; }
  SELF(Points)->push_back(*static_cast<CartesianCoordinatesProxy *>(item));
}

SWIGEXPORT void *new_intVector() { return new std::vector<int>(); }
SWIGEXPORT void delete_intVector(void *self) { delete SELF(std::vector<int>); }
SWIGEXPORT unsigned int intVector_size(void *self) { return (unsigned int)SELF(std::vector<int>)->size(); }
SWIGEXPORT int intVector_getitemcopy(void *self, int index) {
  std::vector<int> &v = *SELF(std::vector<int>);
  if (index < 0 || index >= (int)v.size()) { argumentOutOfRangeException("index out of range", "index"); return 0; }
  return v[index];
}

SWIGEXPORT void *new_LogListenerProxy() { return static_cast<LogListenerProxy *>(new SwigDirector_LogListenerProxy()); }
SWIGEXPORT void delete_LogListenerProxy(void *self) { delete SELF(LogListenerProxy); }
// The base-class OnLog, called non-virtually so that it never comes back into the director.
SWIGEXPORT void LogListenerProxy_OnLog(void *self, int type, const char *message) {
  if (!message) { argumentNullException("null string", 0); return; }
  SELF(LogListenerProxy)->LogListenerProxy::OnLog((LogTypeProxy)type, message);
}
SWIGEXPORT void LogListenerProxy_director_connect(void *self, OnLogCallback callback) {
  if (auto *director = dynamic_cast<SwigDirector_LogListenerProxy *>(SELF(LogListenerProxy)))
    director->callbackOnLog = callback;
}

SWIGEXPORT void *new_PointMatcherProxy() { return new PointMatcherProxy(); }
SWIGEXPORT void delete_PointMatcherProxy(void *self) { delete SELF(PointMatcherProxy); }
SWIGEXPORT int PointMatcherProxy_SetMeasuredPoints(void *self, void *points) {
  if (!points) { argumentNullException("CartesianCoordinatesVector const & type is null", 0); return 0; }
  return SELF(PointMatcherProxy)->SetMeasuredPoints(*static_cast<Points *>(points));
}
SWIGEXPORT int PointMatcherProxy_SetControlPoints(void *self, void *points) {
  if (!points) { argumentNullException("CartesianCoordinatesVector const & type is null", 0); return 0; }
  return SELF(PointMatcherProxy)->SetControlPoints(*static_cast<Points *>(points));
}
SWIGEXPORT int PointMatcherProxy_doPointMatching(void *self, unsigned int mode3D, double precision, void *assignments) {
  if (!assignments) { argumentNullException("intVector & type is null", 0); return 0; }
  return SELF(PointMatcherProxy)->doPointMatching(mode3D != 0, precision, *static_cast<std::vector<int> *>(assignments));
}
SWIGEXPORT void PointMatcherProxy_setLogListener(void *self, void *listener) {
  SELF(PointMatcherProxy)->setLogListener(static_cast<LogListenerProxy *>(listener));
}
SWIGEXPORT char *PointMatcherProxy_getApiVersion(void *self) {
  return createString(SELF(PointMatcherProxy)->getApiVersion().c_str());
}
