using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class SurveyCoordinateTests
    {
        [Fact]
        public void CopyIsIndependentAndEmptyClearsEverything()
        {
            var source = new SurveyCoordinate((Distance)1.0, (Distance)2.0, (Distance)3.0, PointTypeT.MeasurePoint, "A1", "C");
            source.DataSource = SurveyCoordinate.DataSourceT.Gnss;
            var copy = new SurveyCoordinate(source);
            copy.Note = "changed";
            Assert.Equal(string.Empty, source.Note);
            Assert.Equal(1.0, (double)copy.Coordinate.N, 12);
            Assert.Equal("A1", copy.PointName);
            Assert.Equal(PointTypeT.MeasurePoint, copy.Type);
            Assert.True(copy.IsExist3D());
            // The source values are stored as the DB enum values.
            Assert.Equal((int)DataSource.Gnss, (int)copy.DataSource);

            copy.Empty();
            Assert.True(copy.IsEmpty());
            Assert.False(copy.IsExist2D());
            Assert.Equal(string.Empty, copy.PointName);
            Assert.Equal(SurveyCoordinate.DataSourceT.Undefined, copy.DataSource);
        }

        [Fact]
        public void ReferencePositionIsAGnssCorrectedControlPoint()
        {
            int type = SurveyCoordinate.CoordinateType.Triangle | SurveyCoordinate.CoordinateType.Corrected;
            Assert.Equal(SurveyCoordinate.CoordType.ReferencePosition, type);
            Assert.NotEqual(0, type & SurveyCoordinate.TypeT.ControlPoint);
            // A point without a height is 2D but not 3D, and not empty.
            var flat = new SurveyCoordinate((Distance)1.0, (Distance)2.0, Distance.DataEmpty);
            Assert.True(flat.IsExist2D());
            Assert.False(flat.IsExist3D());
            Assert.False(flat.IsEmpty());
        }
    }
}
