/*
 * Provides the equality test that decides whether a property change is raised: Point values are
 * compared by their X and Y, everything else through object.Equals.
 */
using System.Windows;

namespace ProjectSally.ViewModel
{
    public class CompareTool
    {
        /// <summary>
        /// 内容比較
        /// </summary>
        public static bool EqualsEx<T>(T property, T value)
        {
            // The Point branch runs only when the new value is a non-null Point. A property that
            // is not a Point then becomes null and compares unequal.
            if ( (null != value) && value is Point)
            {
                return PointEquals( value as Point?, property as Point?);
            }
            else
            {
                return object.Equals(property, value);
            }
        }

        private static bool PointEquals(Point? pointA, Point? pointB)
        {
            if (pointA != null && pointB != null)
            {
                if(pointA.Value.X == pointB.Value.X && pointA.Value.Y == pointB.Value.Y)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if(pointA == null && pointB == null)//NULL と NULLは一致と判定
            {
                return true;
            }
            return false;
        }
    }
}
