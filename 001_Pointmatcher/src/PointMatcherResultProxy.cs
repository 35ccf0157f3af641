/// <summary>
/// Proxy status codes, translated by name in PointMatcher. PMR_RequestUserInput has no public
/// counterpart.
/// </summary>
public enum PointMatcherResultProxy
{
    PMR_OK = 0,
    PMR_LessThan3Points = 1,
    PMR_DuplicatePoints = 2,
    PMR_Line = 3,
    PMR_Square = 4,
    PMR_Rectangle = 5,
    PMR_DuplicateGeometry = 6,
    PMR_NotFound = 7,
    PMR_SmallDistances = 8,
    PMR_AssignmentFailure = 9,
    PMR_RequestUserInput = 10,
    PMR_NoResult = 11
};
