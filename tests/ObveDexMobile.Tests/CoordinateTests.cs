/*
 * Checks Coordinate's distance, direction and offset methods, including the empty results they
 * give when a point lacks a height or a plan position.
 */
using System;
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class CoordinateTests
    {
        [Fact]
        public void DistancesBetweenPoints()
        {
            var a = new Coordinate(0, 0, 10);
            var b = new Coordinate(3, 4, 22);
            // A plan 3-4-5 triangle with heights 10 and 22 gives horizontal 5, vertical 12 and
            // slope 13.
            Assert.Equal(5.0, (double)a.CalcHorizontalDistance(b), 12);
            Assert.Equal(12.0, (double)a.CalcVerticalDistance(b), 12);
            Assert.Equal(13.0, (double)a.CalcSlopeDistance(b), 12);
            // A 2D point has no slope distance.
            Assert.False(new Coordinate(3, 4).CalcSlopeDistance(a).HasValue);
            Assert.False(new Coordinate().CalcHorizontalDistance(b).HasValue);
        }

        [Fact]
        public void DirectionAngleIsClockwiseFromNorth()
        {
            var o = new Coordinate(0, 0);
            // Angles are in radians, clockwise from north, in [0, 2π): east is π/2, west is 3π/2
            // rather than -π/2, and south is π.
            Assert.Equal(Math.PI / 2, (double)o.CalcDirectionAngle(new Coordinate(0, 5)), 12);
            Assert.Equal(3 * Math.PI / 2, (double)o.CalcDirectionAngle(new Coordinate(0, -5)), 12);
            Assert.Equal(Math.PI, (double)o.CalcDirectionAngle(new Coordinate(-5, 0)), 12);
            // A zero-length line has no direction.
            Assert.False(o.CalcDirectionAngle(o).HasValue);
        }

        [Fact]
        public void OffsetToLineMovesAlongAzimuthPlusOffsetAngle()
        {
            var p = new Coordinate(10, 20, 5);
            // Azimuth north, offset 90° to the right, 2 m: the point moves east.
            Coordinate q = p.OffsetToLine((Angle)0.0, (Angle)(Math.PI / 2), (Distance)2.0);
            Assert.Equal(10.0, (double)q.N, 9);
            Assert.Equal(22.0, (double)q.E, 9);
            // The height is carried over unchanged.
            Assert.Equal(5.0, (double)q.Z, 12);
        }
    }
}
