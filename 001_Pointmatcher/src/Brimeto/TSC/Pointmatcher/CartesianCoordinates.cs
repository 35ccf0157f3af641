/*
 * Wraps a proxy that holds one X, Y, Z point: the properties read and write the proxy directly,
 * and Abs is forwarded to it. Because the class derives from ProxyObject, that base's static
 * constructor sets the DLL search path before this constructor creates the proxy.
 */
namespace Brimeto.TSC.Pointmatcher
{
    public class CartesianCoordinates : ProxyObject
    {
        /// <summary>
        /// Internal so PointMatcher can add this proxy to the vectors it hands to the matcher.
        /// </summary>
        internal CartesianCoordinatesProxy _cartesianCoordinatesProxy;

        public CartesianCoordinates()
        {
            _cartesianCoordinatesProxy = new CartesianCoordinatesProxy();
        }

        public double X
        {
            get { return _cartesianCoordinatesProxy.getX(); }
            set { _cartesianCoordinatesProxy.setX(value); }
        }

        public double Y
        {
            get { return _cartesianCoordinatesProxy.getY(); }
            set { _cartesianCoordinatesProxy.setY(value); }
        }

        public double Z
        {
            get { return _cartesianCoordinatesProxy.getZ(); }
            set { _cartesianCoordinatesProxy.setZ(value); }
        }

        public void Abs()
        {
            _cartesianCoordinatesProxy.abs();
        }
    }
}
