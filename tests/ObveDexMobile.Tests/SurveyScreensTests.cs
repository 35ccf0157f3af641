using System;
using System.IO;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class SurveyScreensTests
    {
        private const double Right = Math.PI / 2;

        private static TSRawData Shot(double ha, double va, double sd, double th = 0.0)
        {
            var raw = new TSRawData();
            raw.SetData((Angle)ha, (Angle)va, sd > 0 ? (Distance)sd : Distance.DataEmpty, (Distance)th, new DateTime(2024, 5, 1));
            return raw;
        }

        [Fact]
        public void RemHeightComesFromTheBaseShotAndTheSightedAngle()
        {
            // Prism 10 m away on the level, 1.5 m pole; the target is sighted 45° up: 10 m above the sight line.
            TSRawData baseShot = Shot(0.0, Right, 10.0, 1.5);
            Assert.Equal(11.5, (double)SurveyRemoteREMMeasureView.CalcRemHeight(baseShot, (Angle)(Math.PI / 4)), 6);
            // A base shot 1 m below the instrument (HD 10, VD -1): the target 45° up is 11 m above the prism point.
            TSRawData low = Shot(0.0, Math.Atan2(10.0, -1.0), Math.Sqrt(101.0), 0.0);
            Assert.Equal(11.0, (double)SurveyRemoteREMMeasureView.CalcRemHeight(low, (Angle)(Math.PI / 4)), 6);
            // Straight up, or no distance on the base shot: no height.
            Assert.False(SurveyRemoteREMMeasureView.CalcRemHeight(baseShot, (Angle)0.0).HasValue);
            Assert.False(SurveyRemoteREMMeasureView.CalcRemHeight(Shot(0.0, Right, 0.0), (Angle)(Math.PI / 4)).HasValue);
        }

        [Fact]
        public void RdmMeasuresFromTheStartPointAndContinuousModeMovesIt()
        {
            MesBox.IsTest = true;
            var dc = new DataCenter();
            dc.CurrentStation.SetInstrumentCoordinate(new Coordinate(100.0, 200.0, 10.0));
            var data = new RemoteData(dc) { RemoteWay = RemoteWay.MainControl };

            Assert.True(data.SetMeasured(Shot(0.0, Right, 10.0)));           // P1 = (110, 200, 10)
            Assert.True(data.IsMeasuredP1);
            Assert.True(data.SetMeasured(Shot(Right, Math.Atan2(10.0, 1.0), Math.Sqrt(101.0))));  // P2 = (100, 210, 11)
            Assert.Equal(Math.Sqrt(200.0), (double)data.RdmResult.rHd, 6);
            Assert.Equal(1.0, (double)data.RdmResult.rVd, 6);
            Assert.Equal(Math.Sqrt(201.0), (double)data.RdmResult.rSd, 6);
            Assert.Equal(0.75 * Math.PI, (double)data.RdmResult.rHa, 6);

            // Radial: the start point stays; continuous: the end point becomes the next start.
            data.NextPoint();
            Assert.Equal(110.0, (double)data.CoordP1.Coordinate.N, 6);
            Assert.False(data.CoordP2.IsExist2D());
            data.SetMeasured(Shot(Right, Math.Atan2(10.0, 1.0), Math.Sqrt(101.0)));
            data.RemoteWay = RemoteWay.Reset;
            data.NextPoint();
            Assert.Equal(100.0, (double)data.CoordP1.Coordinate.N, 6);
            Assert.Equal(210.0, (double)data.CoordP1.Coordinate.E, 6);

            // A shot without a distance has no position.
            Assert.False(new RemoteData(dc).SetMeasured(Shot(0.0, Right, 0.0)));
        }

        [Fact]
        public void AngleOffsetKeepsTheReferenceDistanceAndHeightOnTheSightedDirection()
        {
            var logic = new BasicMeasureOffsetLogic(new DataCenter());
            logic.TSRawData1.Copy(Shot(0.0, 85.0 * Math.PI / 180.0, 20.0, 1.5));
            logic.TSRawData2.Copy(Shot(0.5, 60.0 * Math.PI / 180.0, 0.0));

            TSRawData result = BasicMeasureOffsetCalc.CalcAngleOffset(logic.TSRawData1, logic.TSRawData2);
            Assert.Equal(0.5, (double)result.HorizontalAngle, 9);
            Assert.Equal(20.0, (double)result.SlopeDistance, 6);
            Assert.Equal(85.0 * Math.PI / 180.0, (double)result.VerticalAngle, 9);
            Assert.Equal(1.5, (double)result.TargetHeight, 9);
            Assert.Equal((int)BasicMeasureOffsetLogic.OffsetType.Angle, result.Offset.OffsetType);

            // Without a measured distance on the reference there is nothing to offset.
            Assert.Null(BasicMeasureOffsetCalc.CalcAngleOffset(Shot(0.0, Right, 0.0), logic.TSRawData2));
        }

        [Fact]
        public void CylinderOffsetFindsTheCentreFromTheSurfaceAndTheEdges()
        {
            // A column of radius 1 whose centre is 10 m away: the face is 9 m away, an edge is seen asin(0.1) aside.
            double edge = Math.Asin(0.1);
            TSRawData centre = BasicMeasureOffsetCalc.CalcCylinderOffset(Shot(0.0, Right, 9.0), Shot(edge, Right, 0.0), null,
                BasicMeasureOffsetLogic.OffsetType.CylinderTS);
            Assert.Equal(10.0, (double)centre.HorizontalDistance, 6);
            Assert.Equal(0.0, (double)centre.HorizontalAngle, 9);
            Assert.Equal((int)BasicMeasureOffsetLogic.OffsetType.CylinderNormal, centre.Offset.OffsetType);

            // Both edges seen about a centre direction of 1 rad, the face measured 0.05 rad off the centre line.
            double beta = 0.05;
            double face = 10.0 * Math.Cos(beta) - Math.Sqrt(1.0 - Math.Pow(10.0 * Math.Sin(beta), 2));
            TSRawData both = BasicMeasureOffsetCalc.CalcCylinderOffset(Shot(1.0 + beta, Right, face), Shot(1.0 - edge, Right, 0.0),
                Shot(1.0 + edge, Right, 0.0), BasicMeasureOffsetLogic.OffsetType.CylinderSlope);
            Assert.Equal(10.0, (double)both.HorizontalDistance, 6);
            Assert.Equal(1.0, (double)both.HorizontalAngle, 9);

            // Edges on the face direction itself give no cylinder.
            Assert.Null(BasicMeasureOffsetCalc.CalcCylinderOffset(Shot(0.0, Right, 9.0), Shot(0.0, Right, 0.0), null,
                BasicMeasureOffsetLogic.OffsetType.CylinderTS));
        }

        [Fact]
        public void AsBuiltDifferenceIsMeasuredMinusDesign()
        {
            MesBox.IsTest = true;
            var dc = new DataCenter();
            dc.CurrentStation.SetInstrumentCoordinate(new Coordinate(100.0, 200.0, 10.0));
            var data = new StakeoutRoadPointLogic(dc, CoordinateControl.StakeoutType.SurveyAsBuilding);

            // No design point chosen yet.
            Assert.False(SurveyAsBuiltMeasureGNSSView.CalcAsBuilt(dc, data, Shot(0.0, Right, 12.0)));

            data.StakeoutInfo = new StakeoutInfo(new SurveyCoordinate(new Coordinate(112.0, 200.0, 10.2)) { PointName = "D1" });
            Assert.False(SurveyAsBuiltMeasureGNSSView.CalcAsBuilt(dc, data, new TSRawData()));
            Assert.True(SurveyAsBuiltMeasureGNSSView.CalcAsBuilt(dc, data, Shot(0.0, Right, 12.05)));
            Assert.Equal("D1", data.StakeoutInfo.MeasureCoordinate.PointName);
            Coordinate diff = SurveyAsBuiltMeasureGNSSView.CalcDiff(data.StakeoutInfo);
            Assert.Equal(0.05, (double)diff.N, 6);
            Assert.Equal(0.0, (double)diff.E, 6);
            Assert.Equal(-0.2, (double)diff.Z, 6);
        }

        [Fact]
        public void CrossSectionWidthPointsAreMeasuredFromTheCentre()
        {
            MesBox.IsTest = true;
            var path = Path.Combine(Path.GetTempPath(), $"xsecwidth_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            var dc = new DataCenter { DBConnection = db };
            BasicMeasureControl.AddToDB_LocalStation(dc, "TS", (Distance)1.5);

            // Centre stake top at 10.0 (stake 0.2 high); the instrument stands off the section.
            var data = new XSecWidthData(dc);
            data.XMeasurePnts.Name = "No.1";
            data.XMeasurePnts.CumulativeDist = (Distance)20.0;
            data.XMeasurePnts.CreateDate = new DateTime(2024, 5, 1);
            SurveyXSectionWidthStationHeightView.SetHeightRef(data, XSectionHeightRefPoint.Center, (Distance)10.0);
            Assert.True(data.UpdateToDB_Pnts());
            data.InitXMeasurePntBS(new BSPointData { XSectionBSPoint = XSectionBSPoint.Center, PointType = XMsrPointTypeT.CenterPoint, HeightStake = (Distance)0.2 });

            // Backsight to the centre, 4 m north on the level with a 1.5 m pole: collimation 11.5.
            Assert.True(SurveyXSectionWidthMeasureBSView.RecordBackSight(data, Shot(0.0, Right, 4.0, 1.5), false));

            // First foresight: a width stake (0.1 high) 3 m east of the instrument, 5 m right of the centre.
            BaseSurveyXSectionWidthPointTypeView.SetForeSight(data, XSectionPointType.Width, BaseSurveyXSectionWidthPointTypeView.Direction.RtoL, (Distance)0.1, true);
            XMsrResult first = SurveyXSectionWidthMeasureFSView.RecordForeSight(data, Shot(Right, Right, 3.0, 1.3));
            Assert.Equal(5.0, (double)first.Length, 6);
            Assert.Equal(10.1, (double)first.Height, 6);

            // Next point on the other side of the centre along the same line, 2.5 m left.
            BaseSurveyXSectionWidthPointTypeView.SetForeSight(data, XSectionPointType.Regular, BaseSurveyXSectionWidthPointTypeView.Direction.LtoR, (Distance)0.0, false);
            XMsrResult next = SurveyXSectionWidthMeasureFSView.RecordForeSight(data, Shot(Math.Atan2(-1.5, 6.0), Right, Math.Sqrt(38.25), 1.3));
            Assert.Equal(-2.5, (double)next.Length, 6);
            Assert.Equal(10.2, (double)next.Height, 6);

            // Without a distance nothing is recorded.
            Assert.Null(SurveyXSectionWidthMeasureFSView.RecordForeSight(data, Shot(0.0, Right, 0.0)));
            db.Close();
        }

        [Fact]
        public void GgaSentenceGivesThePositionInDegreesAndDecimalMinutes()
        {
            // A GNSS point at 36°00'05" N, 139°50'30" E, stored on the plane of zone 9.
            double? north = null, scale = null;
            Assert.True(ObveDex.Mobile.Communications.CoordinateManager.GetInstance().Examination_BLtoXY(9,
                (36.0 + 5.0 / 3600.0) * Math.PI / 180.0, (139.0 + 50.0 / 60.0 + 30.0 / 3600.0) * Math.PI / 180.0,
                out double x, out double y, ref north, ref scale));
            var dc = new DataCenter();
            dc.SetJobInfo(new JobInfo { CoordinateSystemNo = 9 });
            string[] fields = SurveyBasicSerialOutput.MakeGPGGA(dc, new Coordinate(x, y, Distance.DataEmpty), new GNSSRawData()).Split(',');
            // ddmm.mmmm: 5" is 0.0833' and 30" is 0.5'.
            Assert.Equal(3600.0833, Math.Round(double.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture), 4));
            Assert.Equal(13950.5, Math.Round(double.Parse(fields[4], System.Globalization.CultureInfo.InvariantCulture), 4));
        }
    }
}
