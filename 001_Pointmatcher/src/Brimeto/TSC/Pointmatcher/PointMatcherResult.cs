/*
 * Public outcomes of PointMatcher calls. The values match the proxy enum except NoResult, which is
 * 10 here.
 */
namespace Brimeto.TSC.Pointmatcher
{
    public enum PointMatcherResult
    {
        OK = 0,
        LessThan3Points = 1,
        DuplicatePoints = 2,
        Line = 3,
        Square = 4,
        Rectangle = 5,
        DuplicateGeometry = 6,
        NotFound = 7,
        SmallDistances = 8,
        AssignmentFailure = 9,
        NoResult = 10
    };
}
