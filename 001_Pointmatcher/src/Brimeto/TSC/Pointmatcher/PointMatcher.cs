/*
 * Lets applications drive the point matcher proxy. Callers pass measured and control points as
 * CartesianCoordinates, run MatchPoints, and get each outcome back as a PointMatcherResult. Both
 * point setters add each wrapper's internal proxy to a CartesianCoordinatesVector before passing
 * it on. Every proxy status goes through the one dictionary built in the constructor. An optional
 * ILogListener is wrapped in a LogListenerHandler that is kept in a field.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.TSC.Pointmatcher
{
    public class PointMatcher : ProxyObject
    {
        private readonly PointMatcherProxy _pointMatcherProxy;
        /// <summary>
        /// Keeps the handler referenced for as long as this PointMatcher lives. A later
        /// SetLogListener call replaces it.
        /// </summary>
        private LogListenerHandler _handler;

        /// <summary>
        /// Translates by member name, not by number, because the two enums diverge at the end. For
        /// example, PMR_NoResult is 11 while NoResult is 10, so a cast would give the wrong member.
        /// PMR_RequestUserInput has no entry, so if the proxy returns it, the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<PointMatcherResultProxy, PointMatcherResult> _resultMapping =
            new Dictionary<PointMatcherResultProxy, PointMatcherResult>();

        public PointMatcher()
        {
            _pointMatcherProxy = new PointMatcherProxy();
            _resultMapping.Add(PointMatcherResultProxy.PMR_AssignmentFailure,
                    PointMatcherResult.AssignmentFailure);
            _resultMapping.Add(PointMatcherResultProxy.PMR_DuplicateGeometry,
                    PointMatcherResult.DuplicateGeometry);
            _resultMapping.Add(PointMatcherResultProxy.PMR_DuplicatePoints,
                    PointMatcherResult.DuplicatePoints);
            _resultMapping.Add(PointMatcherResultProxy.PMR_LessThan3Points,
                    PointMatcherResult.LessThan3Points);
            _resultMapping.Add(PointMatcherResultProxy.PMR_Line, PointMatcherResult.Line);
            _resultMapping.Add(PointMatcherResultProxy.PMR_NoResult,
                    PointMatcherResult.NoResult);
            _resultMapping.Add(PointMatcherResultProxy.PMR_NotFound,
                    PointMatcherResult.NotFound);
            _resultMapping.Add(PointMatcherResultProxy.PMR_OK, PointMatcherResult.OK);
            _resultMapping.Add(PointMatcherResultProxy.PMR_Rectangle,
                    PointMatcherResult.Rectangle);
            _resultMapping.Add(PointMatcherResultProxy.PMR_SmallDistances,
                    PointMatcherResult.SmallDistances);
            _resultMapping.Add(PointMatcherResultProxy.PMR_Square,
                    PointMatcherResult.Square);
        }

        public PointMatcherResult SetMeasuredPoints(IEnumerable<CartesianCoordinates> points)
        {
            var pointsIn = new CartesianCoordinatesVector();

            // A null sequence or a null element throws NullReferenceException here, before the
            // proxy is called.
            foreach (var point in points)
                pointsIn.Add(point._cartesianCoordinatesProxy);

            var result = _pointMatcherProxy.SetMeasuredPoints(pointsIn);
            return _resultMapping[result];
        }

        public PointMatcherResult SetControlPoints(IEnumerable<CartesianCoordinates> points)
        {
            var pointsIn = new CartesianCoordinatesVector();

            foreach (var point in points)
                pointsIn.Add(point._cartesianCoordinatesProxy);

            var result = _pointMatcherProxy.SetControlPoints(pointsIn);
            return _resultMapping[result];
        }

        public PointMatcherResult MatchPoints(bool mode3D,
                double distancePrecision,
                out List<int> matchedIndices)
        {
            var matchedIndicesIn = new intVector();
            var result = _pointMatcherProxy.doPointMatching(mode3D,
                    distancePrecision,
                    matchedIndicesIn);
            // The proxy fills the vector. ToList copies its contents into a new managed list for
            // the out parameter before the status is translated.
            matchedIndices = matchedIndicesIn.ToList();
            return _resultMapping[result];
        }

        public void SetLogListener(ILogListener listener)
        {
            _handler = new LogListenerHandler(listener);
            _pointMatcherProxy.setLogListener(_handler);
        }
    }
}
