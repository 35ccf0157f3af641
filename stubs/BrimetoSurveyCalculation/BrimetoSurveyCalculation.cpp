// Stand-in for the Brimeto survey-calculation engine, the native library behind the SWIG wrapper of
// 004_SurveyCalculation (BrimetoSurveyCalculationPINVOKE). It holds the data types with their
// accessors and computes for real: the weather (ppm) correction, the station setup for each
// stationing type with precisions and residuals, and the neighbourhood adjustment of a new point.
// Units: metres, radians (directions clockwise from grid north), degrees Celsius, hPa, nm, ppm.
// Errors are handed to the managed side through the SWIG exception callbacks.
#include <cmath>
#include <functional>
#include <stdexcept>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))
typedef std::vector<double> Vec;
typedef std::vector<Vec> Mat;

struct Coordinate { double Easting = 0, Northing = 0, Elevation = 0; };
// Dimension: D_0 unused, D_1 height only, D_2 plane only, D_3 plane and height.
struct DimensionedCoordinate : Coordinate { int Dimension = 0; };
struct DimensionedCoordinateWithUse : DimensionedCoordinate { bool UseHorizontalDistance = true, UseHorizontalDirection = true, UseHeightDifference = true; };
// HeightDifference: from the instrument's tilting axis to the point (target height already applied).
struct TransformationPoint : DimensionedCoordinateWithUse { double HorizontalDistance = 0, HorizontalDirection = 0, HeightDifference = 0; };
struct Stationing : Coordinate { double Orientation = 0, ScaleFactor = 1; };
struct StationingPrecision : Stationing { double S0 = 0; StationingPrecision() { ScaleFactor = 0; } };
struct SphericalCoordinate { double HorizontalAngle = 0, VerticalAngle = 0, SlopeDistance = 0; };
struct RawMeasurement : SphericalCoordinate { double Longitudinal = 0, Transverse = 0, Height = 0, PrismConstant = 0, Temperature = 0, Pressure = 0; };
struct ReducedMeasurement { double HorizontalDistance = 0, HorizontalDirection = 0, HeightDifference = 0; };
struct ReducedMeasurementResidual { double HorizontalDistanceResidual = 0, HorizontalDirectionResidual = 0, HeightDifferenceResidual = 0; };
struct CoordinateResidual { double Easting = 0, Northing = 0, Elevation = 0; };
// Direction in radians, distance constant in metres, distance scale in ppm, centring in metres.
struct APrioriSettings { double StdDevForDirection = 1.5e-5, StdDevForDistanceConstant = 0.002, StdDevForDistanceScaleFactor = 2, StdDevForCenter = 0.001; };
struct CollimationError { double HorizontalAngleCorrection = 0, VerticalAngleCorrection = 0; };
struct EDMCorrection { double AdditionCorrection = 0, ScaleCorrection = 0; };
// CarrierWavelength in nm; RefractiveIndex is the instrument's reference index (e.g. 1.0002863).
struct PPMCorrection { double CarrierWavelength = 0, RefractiveIndex = 0; };
struct Weather { double Temperature = 0, Pressure = 0; };
struct Station { int StationingType = 0; double Height = 0; PPMCorrection PPMCorrection_; };
struct StationingResult { double HDOP = 0; bool PlaneCalculationOk = false, HeightCalculationOk = false; Stationing Stationing_; StationingPrecision StationingPrecision_; };
enum { ST_KnownStation, ST_Resection_Helmert, ST_Resection_SinglePointAdjustment, ST_Eccentric_Station };
typedef std::vector<TransformationPoint> TransformationPointVector;
typedef std::vector<ReducedMeasurementResidual> ReducedMeasurementResidualVector;
typedef std::vector<CoordinateResidual> CoordinateResidualVector;

// SWIG exception plumbing: the managed side registers these callbacks, which set the pending exception.
typedef void (*ExceptionCallback)(const char*);
typedef void (*ExceptionArgumentCallback)(const char*, const char*);
static ExceptionCallback invalidOperationCallback;
static ExceptionArgumentCallback argumentCallback, argumentOutOfRangeCallback;
EXPORT void SWIGRegisterExceptionCallbacks_BrimetoSurveyCalculation(ExceptionCallback invalidOperation) { invalidOperationCallback = invalidOperation; }
EXPORT void SWIGRegisterExceptionArgumentCallbacks_BrimetoSurveyCalculation(ExceptionArgumentCallback argument, ExceptionArgumentCallback argumentOutOfRange)
{
  argumentCallback = argument;
  argumentOutOfRangeCallback = argumentOutOfRange;
}
#define GUARD(body, fail) \
  try { body } \
  catch (const std::out_of_range& e) { argumentOutOfRangeCallback(e.what(), ""); } \
  catch (const std::invalid_argument& e) { argumentCallback(e.what(), ""); } \
  catch (const std::exception& e) { invalidOperationCallback(e.what()); } \
  return fail;

#define CLASS(C) \
  EXPORT C* CSharp_new_##C##Proxy() { return new C(); } \
  EXPORT void CSharp_delete_##C##Proxy(C* self) { delete self; }
#define UPCAST(C, B) EXPORT B* CSharp_##C##Proxy_SWIGUpcast(C* self) { return self; }
#define PROP(C, T, N) \
  EXPORT T CSharp_##C##Proxy_get##N(C* self) { return self->N; } \
  EXPORT void CSharp_##C##Proxy_set##N(C* self, T value) { self->N = value; }
#define PROPB(C, N) \
  EXPORT unsigned int CSharp_##C##Proxy_get##N(C* self) { return self->N; } \
  EXPORT void CSharp_##C##Proxy_set##N(C* self, unsigned int value) { self->N = value != 0; }
#define PROPO(C, T, N) \
  EXPORT T* CSharp_##C##Proxy_get##N(C* self) { return new T(self->N##_); } \
  EXPORT void CSharp_##C##Proxy_set##N(C* self, T* value) { self->N##_ = *value; }
#define VECTOR(V, T) \
  EXPORT void CSharp_delete_##V(V* self) { delete self; } \
  EXPORT int CSharp_##V##_size(V* self) { return (int)self->size(); } \
  EXPORT T* CSharp_##V##_getitemcopy(V* self, int index) { return new T((*self)[index]); }

CLASS(Coordinate) PROP(Coordinate, double, Easting) PROP(Coordinate, double, Northing) PROP(Coordinate, double, Elevation)
CLASS(DimensionedCoordinate) UPCAST(DimensionedCoordinate, Coordinate) PROP(DimensionedCoordinate, int, Dimension)
CLASS(DimensionedCoordinateWithUse) UPCAST(DimensionedCoordinateWithUse, DimensionedCoordinate)
PROPB(DimensionedCoordinateWithUse, UseHorizontalDistance) PROPB(DimensionedCoordinateWithUse, UseHorizontalDirection) PROPB(DimensionedCoordinateWithUse, UseHeightDifference)
CLASS(TransformationPoint) UPCAST(TransformationPoint, DimensionedCoordinateWithUse)
PROP(TransformationPoint, double, HorizontalDistance) PROP(TransformationPoint, double, HorizontalDirection) PROP(TransformationPoint, double, HeightDifference)
CLASS(Stationing) UPCAST(Stationing, Coordinate) PROP(Stationing, double, Orientation) PROP(Stationing, double, ScaleFactor)
CLASS(StationingPrecision) UPCAST(StationingPrecision, Stationing) PROP(StationingPrecision, double, S0)
CLASS(SphericalCoordinate) PROP(SphericalCoordinate, double, HorizontalAngle) PROP(SphericalCoordinate, double, VerticalAngle) PROP(SphericalCoordinate, double, SlopeDistance)
CLASS(RawMeasurement) UPCAST(RawMeasurement, SphericalCoordinate)
PROP(RawMeasurement, double, Longitudinal) PROP(RawMeasurement, double, Transverse) PROP(RawMeasurement, double, Height)
PROP(RawMeasurement, double, PrismConstant) PROP(RawMeasurement, double, Temperature) PROP(RawMeasurement, double, Pressure)
CLASS(ReducedMeasurement) PROP(ReducedMeasurement, double, HorizontalDistance) PROP(ReducedMeasurement, double, HorizontalDirection) PROP(ReducedMeasurement, double, HeightDifference)
CLASS(ReducedMeasurementResidual) PROP(ReducedMeasurementResidual, double, HorizontalDistanceResidual)
PROP(ReducedMeasurementResidual, double, HorizontalDirectionResidual) PROP(ReducedMeasurementResidual, double, HeightDifferenceResidual)
CLASS(CoordinateResidual) PROP(CoordinateResidual, double, Easting) PROP(CoordinateResidual, double, Northing) PROP(CoordinateResidual, double, Elevation)
CLASS(APrioriSettings) PROP(APrioriSettings, double, StdDevForDirection) PROP(APrioriSettings, double, StdDevForDistanceConstant)
PROP(APrioriSettings, double, StdDevForDistanceScaleFactor) PROP(APrioriSettings, double, StdDevForCenter)
CLASS(CollimationError) PROP(CollimationError, double, HorizontalAngleCorrection) PROP(CollimationError, double, VerticalAngleCorrection)
CLASS(EDMCorrection) PROP(EDMCorrection, double, AdditionCorrection) PROP(EDMCorrection, double, ScaleCorrection)
CLASS(PPMCorrection) PROP(PPMCorrection, double, CarrierWavelength) PROP(PPMCorrection, double, RefractiveIndex)
CLASS(Weather) PROP(Weather, double, Temperature) PROP(Weather, double, Pressure)
CLASS(Station) PROP(Station, int, StationingType) PROP(Station, double, Height) PROPO(Station, PPMCorrection, PPMCorrection)
CLASS(StationingResult) EXPORT double CSharp_StationingResultProxy_getHDOP(StationingResult* self) { return self->HDOP; }
PROPB(StationingResult, PlaneCalculationOk) PROPB(StationingResult, HeightCalculationOk)
PROPO(StationingResult, Stationing, Stationing) PROPO(StationingResult, StationingPrecision, StationingPrecision)
EXPORT TransformationPointVector* CSharp_new_TransformationPointVector() { return new TransformationPointVector(); }
EXPORT void CSharp_delete_TransformationPointVector(TransformationPointVector* self) { delete self; }
EXPORT void CSharp_TransformationPointVector_Add(TransformationPointVector* self, TransformationPoint* x) { self->push_back(*x); }
VECTOR(ReducedMeasurementResidualVector, ReducedMeasurementResidual)
VECTOR(CoordinateResidualVector, CoordinateResidual)

// ---- weather correction ----
// First velocity correction: group refractivity of standard air for the carrier wavelength (IUGG 1999),
// scaled to the ambient temperature, pressure and water vapour pressure (Magnus formula at 60 %
// relative humidity, since Weather carries none), against the instrument's reference refractivity.
static double weatherCorrection(const Weather& w, const PPMCorrection& c)
{
  if (!(c.CarrierWavelength > 0) || !(c.RefractiveIndex >= 1))
    throw std::out_of_range("carrier wavelength must be positive and the reference refractive index at least 1");
  if (!(w.Temperature > -273.15) || !(w.Pressure > 0))
    throw std::out_of_range("temperature must be above absolute zero and pressure positive");
  double s2 = 1e6 / (c.CarrierWavelength * c.CarrierWavelength); // 1/lambda^2, lambda in micrometres
  double groupRefractivity = 287.6155 + 4.88660 * s2 + 0.06800 * s2 * s2;
  double kelvin = 273.15 + w.Temperature;
  double vapour = 0.60 * 6.1078 * std::exp(17.269 * w.Temperature / (237.3 + w.Temperature));
  double ambient = 273.15 / 1013.25 * groupRefractivity * w.Pressure / kelvin - 11.27 * vapour / kelvin;
  return (c.RefractiveIndex - 1) * 1e6 - ambient;
}

struct BrimetoSurveyWeatherCorrection {};
CLASS(BrimetoSurveyWeatherCorrection)
EXPORT double CSharp_BrimetoSurveyWeatherCorrectionProxy_calculateWeatherCorrection(BrimetoSurveyWeatherCorrection*, Weather* weather, PPMCorrection* ppm)
{
  GUARD(return weatherCorrection(*weather, *ppm);, 0)
}

// ---- station setup ----
static double wrap(double a) { return std::remainder(a, 2 * M_PI); }
static double azimuth(double dE, double dN) { return std::atan2(dE, dN); }

// Inverts a symmetric positive definite matrix in place (Gauss-Jordan); false when singular.
static bool invert(Mat& a)
{
  int n = (int)a.size();
  for (int k = 0; k < n; ++k)
  {
    double p = a[k][k];
    if (!(std::fabs(p) > 1e-12)) return false;
    for (int j = 0; j < n; ++j) a[k][j] /= p;
    a[k][k] = 1 / p;
    for (int i = 0; i < n; ++i)
    {
      if (i == k) continue;
      double f = a[i][k];
      a[i][k] = 0;
      for (int j = 0; j < n; ++j) a[i][j] -= f * a[k][j];
    }
  }
  return true;
}

static Mat jacobian(const std::function<Vec(const Vec&)>& f, const Vec& p)
{
  Vec r = f(p);
  Mat J(r.size(), Vec(p.size()));
  for (size_t j = 0; j < p.size(); ++j)
  {
    Vec lo = p, hi = p;
    lo[j] -= 1e-6;
    hi[j] += 1e-6;
    Vec rl = f(lo), rh = f(hi);
    for (size_t i = 0; i < r.size(); ++i) J[i][j] = wrap(rh[i] - rl[i]) / 2e-6;
  }
  return J;
}

// Weighted Gauss-Newton: minimises sum((f_i(p) / sigma_i)^2); Q receives the cofactor matrix.
static bool adjust(const std::function<Vec(const Vec&)>& f, const Vec& sigma, Vec& p, Mat& Q, double& vtpv)
{
  if (sigma.size() < p.size()) return false;
  for (int iteration = 0; iteration < 30; ++iteration)
  {
    Vec r = f(p);
    Mat J = jacobian(f, p);
    size_t n = p.size();
    Q.assign(n, Vec(n, 0));
    Vec b(n, 0);
    for (size_t i = 0; i < r.size(); ++i)
      for (size_t j = 0; j < n; ++j)
      {
        double w = J[i][j] / (sigma[i] * sigma[i]);
        b[j] -= w * r[i];
        for (size_t k = 0; k < n; ++k) Q[j][k] += w * J[i][k];
      }
    if (!invert(Q)) return false;
    double change = 0;
    for (size_t j = 0; j < n; ++j)
    {
      double d = 0;
      for (size_t k = 0; k < n; ++k) d += Q[j][k] * b[k];
      p[j] += d;
      change = std::fmax(change, std::fabs(d));
    }
    if (change < 1e-10) break;
  }
  vtpv = 0;
  Vec r = f(p);
  for (size_t i = 0; i < r.size(); ++i) vtpv += r[i] * r[i] / (sigma[i] * sigma[i]);
  return true;
}

struct BrimetoSurveyStationSetup
{
  Station station;
  bool fixScale, doPlane, doHeight;
  APrioriSettings aPriori;
  double heightWeightDistance = 0;
  Coordinate known;
  bool knownSet = false;
  TransformationPointVector points;
  bool solved = false;
  StationingResult result;
  double heightS0 = 0;
  ReducedMeasurementResidualVector reducedResiduals;
  CoordinateResidualVector coordinateResiduals;
  std::vector<char> planeResidual, heightResidual; // which points carry coordinate residuals

  static bool plane(const TransformationPoint& t) { return t.Dimension >= 2; }
  static bool height(const TransformationPoint& t) { return t.Dimension == 1 || t.Dimension == 3; }
  static bool polar(const TransformationPoint& t) { return plane(t) && t.UseHorizontalDistance && t.UseHorizontalDirection && t.HorizontalDistance > 0; }

  void calculate()
  {
    int type = station.StationingType;
    if ((type == ST_KnownStation || type == ST_Eccentric_Station) && !knownSet) throw std::invalid_argument("the known station is not set");
    result = StationingResult();
    heightS0 = 0;
    Stationing& s = result.Stationing_;
    StationingPrecision& sp = result.StationingPrecision_;
    s.Easting = known.Easting;
    s.Northing = known.Northing;
    s.Elevation = known.Elevation;
    if (doPlane) calculatePlane(type);
    if (doHeight) calculateHeight();
    if (!result.PlaneCalculationOk && result.HeightCalculationOk) sp.S0 = heightS0;
    calculateResiduals();
    solved = true;
  }

  void calculatePlane(int type)
  {
    // Coordinates are reduced to the first plane point so the numeric derivatives stay well conditioned.
    int centre = -1, first = -1;
    for (size_t i = 0; i < points.size(); ++i)
    {
      if (!plane(points[i])) continue;
      if (first < 0) first = (int)i;
      if (type == ST_Eccentric_Station && centre < 0 && points[i].HorizontalDistance > 0 &&
          std::hypot(points[i].Easting - known.Easting, points[i].Northing - known.Northing) < 1e-3) centre = (int)i;
    }
    if (type == ST_Eccentric_Station && centre < 0) throw std::invalid_argument("an eccentric station needs a distance and direction to the known station");
    if (first < 0) return;
    double e0 = points[first].Easting, n0 = points[first].Northing;
    bool resection = type == ST_Resection_Helmert || type == ST_Resection_SinglePointAdjustment;
    int k = resection ? 2 : 0; // index of the orientation parameter; the scale follows unless fixed
    auto locate = [&](const Vec& p, double& e, double& n) {
      double m = fixScale ? 1 : p[k + 1];
      if (resection) { e = p[0]; n = p[1]; }
      else if (type == ST_KnownStation) { e = known.Easting - e0; n = known.Northing - n0; }
      else
      {
        const TransformationPoint& c = points[centre];
        e = known.Easting - e0 - m * c.HorizontalDistance * std::sin(c.HorizontalDirection + p[k]);
        n = known.Northing - n0 - m * c.HorizontalDistance * std::cos(c.HorizontalDirection + p[k]);
      }
      return m;
    };
    Vec sigma;
    for (size_t i = 0; i < points.size(); ++i)
    {
      const TransformationPoint& t = points[i];
      if (!plane(t) || (int)i == centre) continue;
      if (type == ST_Resection_Helmert) { if (polar(t)) { sigma.push_back(1); sigma.push_back(1); } continue; }
      double d = std::fmax(t.HorizontalDistance, 1e-3);
      if (t.UseHorizontalDirection) sigma.push_back(std::hypot(aPriori.StdDevForDirection, aPriori.StdDevForCenter / d));
      if (t.UseHorizontalDistance && t.HorizontalDistance > 0)
        sigma.push_back(std::hypot(aPriori.StdDevForDistanceConstant + aPriori.StdDevForDistanceScaleFactor * 1e-6 * d, aPriori.StdDevForCenter));
    }
    // Residuals (computed minus observed) of the used observations for the parameters p.
    auto residuals = [&](const Vec& p) {
      Vec r;
      double e, n, m = locate(p, e, n);
      for (size_t i = 0; i < points.size(); ++i)
      {
        const TransformationPoint& t = points[i];
        if (!plane(t) || (int)i == centre) continue;
        double de = t.Easting - e0 - e, dn = t.Northing - n0 - n;
        if (type == ST_Resection_Helmert)
        {
          if (!polar(t)) continue;
          r.push_back(m * t.HorizontalDistance * std::sin(t.HorizontalDirection + p[k]) - de);
          r.push_back(m * t.HorizontalDistance * std::cos(t.HorizontalDirection + p[k]) - dn);
          continue;
        }
        if (t.UseHorizontalDirection) r.push_back(wrap(azimuth(de, dn) - p[k] - t.HorizontalDirection));
        if (t.UseHorizontalDistance && t.HorizontalDistance > 0) r.push_back(std::hypot(de, dn) - m * t.HorizontalDistance);
      }
      return r;
    };
    Vec p(k + (fixScale ? 1 : 2), 1.0);
    if (!approximate(centre, e0, n0, p, locate)) return;
    Mat Q;
    double vtpv;
    if (!adjust(residuals, sigma, p, Q, vtpv)) return;
    double redundancy = (double)sigma.size() - p.size();
    double s0 = redundancy > 0 ? std::sqrt(vtpv / redundancy) : 0;
    // Station position and its cofactors through the parameters.
    auto position = [&](const Vec& q) { double e, n; locate(q, e, n); return Vec{e, n}; };
    Mat J = jacobian(position, p);
    double qee = 0, qnn = 0;
    for (size_t a = 0; a < p.size(); ++a)
      for (size_t b = 0; b < p.size(); ++b)
      {
        qee += J[0][a] * Q[a][b] * J[0][b];
        qnn += J[1][a] * Q[a][b] * J[1][b];
      }
    Stationing& s = result.Stationing_;
    StationingPrecision& sp = result.StationingPrecision_;
    Vec en = position(p);
    s.Easting = en[0] + e0;
    s.Northing = en[1] + n0;
    s.Orientation = std::fmod(std::fmod(p[k], 2 * M_PI) + 2 * M_PI, 2 * M_PI);
    s.ScaleFactor = fixScale ? 1 : p[k + 1];
    sp.Easting = s0 * std::sqrt(qee);
    sp.Northing = s0 * std::sqrt(qnn);
    sp.Orientation = s0 * std::sqrt(Q[k][k]);
    sp.ScaleFactor = fixScale ? 0 : s0 * std::sqrt(Q[k + 1][k + 1]);
    sp.S0 = s0;
    result.HDOP = std::sqrt(qee + qnn);
    result.PlaneCalculationOk = true;
  }

  // Start values: a closed-form Helmert fit for the resections, the first direction otherwise.
  template <class F> bool approximate(int centre, double e0, double n0, Vec& p, F& locate)
  {
    int k = p.size() - (fixScale ? 1 : 2);
    if (k == 2)
    {
      double se = 0, sn = 0, sx = 0, sy = 0, count = 0;
      for (const TransformationPoint& t : points)
        if (polar(t))
        {
          se += t.Easting - e0; sn += t.Northing - n0;
          sx += t.HorizontalDistance * std::sin(t.HorizontalDirection); sy += t.HorizontalDistance * std::cos(t.HorizontalDirection);
          ++count;
        }
      if (count < 2) return false;
      double a = 0, b = 0, q = 0;
      for (const TransformationPoint& t : points)
        if (polar(t))
        {
          double x = t.HorizontalDistance * std::sin(t.HorizontalDirection) - sx / count, y = t.HorizontalDistance * std::cos(t.HorizontalDirection) - sy / count;
          double de = t.Easting - e0 - se / count, dn = t.Northing - n0 - sn / count;
          a += x * de + y * dn; b += y * de - x * dn; q += x * x + y * y;
        }
      if (!(q > 0)) return false;
      a /= q; b /= q;
      p[0] = se / count - a * sx / count - b * sy / count;
      p[1] = sn / count - a * sy / count + b * sx / count;
      p[2] = std::atan2(b, a);
      if (!fixScale) p[3] = std::hypot(a, b);
      return true;
    }
    for (size_t i = 0; i < points.size(); ++i)
    {
      const TransformationPoint& t = points[i];
      if (!plane(t) || (int)i == centre || !t.UseHorizontalDirection) continue;
      p[0] = 0;
      for (int pass = 0; pass < 10; ++pass)
      {
        double e, n;
        locate(p, e, n);
        p[0] = azimuth(t.Easting - e0 - e, t.Northing - n0 - n) - t.HorizontalDirection;
      }
      return true;
    }
    return false;
  }

  // Station height: weighted mean of H_i - dH_i - instrument height; full weight up to the height
  // weight distance, falling with the square of the distance beyond it.
  void calculateHeight()
  {
    double sw = 0, swh = 0, swvv = 0;
    int count = 0;
    for (const TransformationPoint& t : points)
      if (height(t) && t.UseHeightDifference)
      {
        double w = weight(t);
        sw += w;
        swh += w * (t.Elevation - t.HeightDifference - station.Height);
        ++count;
      }
    if (count == 0) return;
    double h = swh / sw;
    for (const TransformationPoint& t : points)
      if (height(t) && t.UseHeightDifference)
      {
        double v = t.Elevation - t.HeightDifference - station.Height - h;
        swvv += weight(t) * v * v;
      }
    heightS0 = count > 1 ? std::sqrt(swvv / (count - 1)) : 0;
    result.Stationing_.Elevation = h;
    result.StationingPrecision_.Elevation = heightS0 / std::sqrt(sw);
    result.HeightCalculationOk = true;
  }

  double weight(const TransformationPoint& t) const
  {
    double d = t.HorizontalDistance;
    return heightWeightDistance <= 0 || d <= heightWeightDistance ? 1 : (heightWeightDistance / d) * (heightWeightDistance / d);
  }

  // Per point: reduced residuals (computed from the solution minus observed) and coordinate
  // residuals (known minus computed from the station and the observations).
  void calculateResiduals()
  {
    const Stationing& s = result.Stationing_;
    reducedResiduals.assign(points.size(), ReducedMeasurementResidual());
    coordinateResiduals.assign(points.size(), CoordinateResidual());
    planeResidual.assign(points.size(), 0);
    heightResidual.assign(points.size(), 0);
    for (size_t i = 0; i < points.size(); ++i)
    {
      const TransformationPoint& t = points[i];
      ReducedMeasurementResidual& r = reducedResiduals[i];
      CoordinateResidual& c = coordinateResiduals[i];
      if (result.PlaneCalculationOk && plane(t))
      {
        double de = t.Easting - s.Easting, dn = t.Northing - s.Northing;
        if (std::hypot(de, dn) > 1e-9) r.HorizontalDirectionResidual = wrap(azimuth(de, dn) - s.Orientation - t.HorizontalDirection);
        if (t.HorizontalDistance > 0) r.HorizontalDistanceResidual = std::hypot(de, dn) / s.ScaleFactor - t.HorizontalDistance;
        if (polar(t))
        {
          c.Easting = de - s.ScaleFactor * t.HorizontalDistance * std::sin(t.HorizontalDirection + s.Orientation);
          c.Northing = dn - s.ScaleFactor * t.HorizontalDistance * std::cos(t.HorizontalDirection + s.Orientation);
          planeResidual[i] = 1;
        }
      }
      if (result.HeightCalculationOk && height(t))
      {
        r.HeightDifferenceResidual = t.Elevation - s.Elevation - station.Height - t.HeightDifference;
        c.Elevation = r.HeightDifferenceResidual;
        heightResidual[i] = t.UseHeightDifference;
      }
    }
  }

  // Spreads the coordinate residuals of the control points onto a new point, weighted by
  // 1 / distance^weightExponent; a point on a control point takes that point's residual.
  Coordinate neighbourhood(const Coordinate& c, double weightExponent) const
  {
    if (!solved) throw std::runtime_error("the stationing has not been calculated");
    Coordinate adjusted = c;
    for (int part = 0; part < 2; ++part)
    {
      double sw = 0, s1 = 0, s2 = 0;
      for (size_t i = 0; i < points.size(); ++i)
      {
        if (!(part == 0 ? planeResidual[i] : heightResidual[i])) continue;
        double d = std::hypot(points[i].Easting - c.Easting, points[i].Northing - c.Northing);
        const CoordinateResidual& r = coordinateResiduals[i];
        if (d < 1e-9) { sw = 1; s1 = part == 0 ? r.Easting : r.Elevation; s2 = r.Northing; break; }
        double w = std::pow(d, -weightExponent);
        sw += w;
        s1 += w * (part == 0 ? r.Easting : r.Elevation);
        s2 += w * r.Northing;
      }
      if (sw == 0) continue;
      if (part == 0) { adjusted.Easting += s1 / sw; adjusted.Northing += s2 / sw; }
      else adjusted.Elevation += s1 / sw;
    }
    return adjusted;
  }
};

EXPORT BrimetoSurveyStationSetup* CSharp_new_BrimetoSurveyStationSetupProxy(Station* station, unsigned int fixScale, unsigned int doPlane, unsigned int doHeight)
{
  return new BrimetoSurveyStationSetup{*station, fixScale != 0, doPlane != 0, doHeight != 0};
}
EXPORT void CSharp_delete_BrimetoSurveyStationSetupProxy(BrimetoSurveyStationSetup* self) { delete self; }
EXPORT void CSharp_BrimetoSurveyStationSetupProxy_SetAPrioriSettings(BrimetoSurveyStationSetup* self, APrioriSettings* settings) { self->aPriori = *settings; }
EXPORT void CSharp_BrimetoSurveyStationSetupProxy_setHeightWeightDistance(BrimetoSurveyStationSetup* self, double distance) { self->heightWeightDistance = distance; }
EXPORT void CSharp_BrimetoSurveyStationSetupProxy_SetKnownStation(BrimetoSurveyStationSetup* self, Coordinate* coordinate)
{
  self->known = *coordinate;
  self->knownSet = true;
}
EXPORT void CSharp_BrimetoSurveyStationSetupProxy_SetTransformationPoints(BrimetoSurveyStationSetup* self, TransformationPointVector* points) { self->points = *points; }
EXPORT StationingResult* CSharp_BrimetoSurveyStationSetupProxy_CalculateStationing(BrimetoSurveyStationSetup* self)
{
  GUARD(self->calculate(); return new StationingResult(self->result);, nullptr)
}
EXPORT ReducedMeasurementResidualVector* CSharp_BrimetoSurveyStationSetupProxy_GetTransformationPointResiduals(BrimetoSurveyStationSetup* self)
{
  return new ReducedMeasurementResidualVector(self->reducedResiduals);
}
EXPORT CoordinateResidualVector* CSharp_BrimetoSurveyStationSetupProxy_GetCoordinateResiduals(BrimetoSurveyStationSetup* self)
{
  return new CoordinateResidualVector(self->coordinateResiduals);
}
EXPORT Coordinate* CSharp_BrimetoSurveyStationSetupProxy_AddNeighborHoodAdjustment(BrimetoSurveyStationSetup* self, Coordinate* coordinate, double weightExponent)
{
  GUARD(return new Coordinate(self->neighbourhood(*coordinate, weightExponent));, nullptr)
}
