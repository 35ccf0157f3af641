/*
 * Converts between the instrument's scratchpad record and the app's Station object, in both
 * directions. CovertToStation reads the station and backsight values out of the record's mcData
 * part. CovertToSCRATCHPADDATA builds a new record from a Station plus a separate horizontal-angle
 * offset. SensorDataTS uses both when station information is read from or written to the
 * instrument.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using TotalStation = ObveDex.Mobile.Communications.TSControl;

namespace ObveDex.Mobile.Communications
{
    public partial class SensorDataTS
    {
        private static class SCRATCHPADDATAConvert
        {
            /// <summary>
            /// Builds a Station from the record's mcData fields and its dateTime. The instrument
            /// height goes through DistanceConverter, so a NaN height becomes Distance.DataEmpty.
            /// Both height offsets are fixed at zero and the height type is TrueHeight. The
            /// backsight angle and the HA correction are cast straight to Angle.
            /// </summary>
            public static Station CovertToStation(TotalStation.SCRATCHPADDATA scratchpadData)
            {
                TotalStation.MC_SCRATCHPADDATA mcAdata = scratchpadData.mcData;
                Coordinate coorde = new Coordinate(
                    mcAdata.dStationNorthing,
                    mcAdata.dStationEasting,
                    mcAdata.dStationElevation);

                Coordinate startCoor = new Coordinate(
                    mcAdata.dReferenceNorthing,
                    mcAdata.dReferenceEasting,
                    mcAdata.dReferenceElevation);

                Station station = new Station();
                station.SetInstrumentCoordinate(coorde);
                station.SetInstrumentName(mcAdata.sInstrumentPointName);
                station.SetInstrumentHeight(DistanceConverter(mcAdata.dHi), (Distance)0.0,
                    (Distance)0.0, HeightMeasurementType.TrueHeight);
                station.SetBackSightName(mcAdata.sReferencePointName);
                station.SetBackSightAngle((Angle)mcAdata.dReferenceHA);
                station.SetDeltaF1F2((Angle)mcAdata.dHACorrection);
                station.SetupDate = scratchpadData.dateTime;
                return station;
            }

            /// <summary>
            /// Maps NaN to Distance.DataEmpty and passes every other value through, so a NaN from
            /// the record is stored as an empty distance rather than as a number.
            /// </summary>
            private static Distance DistanceConverter(double input)
            {
                if (!double.IsNaN(input))
                {
                    return (Distance)input;
                }
                return Distance.DataEmpty;
            }

            private static Angle AngleConverter(double input)
            {
                if (!double.IsNaN(input))
                {
                    return (Angle)input;
                }
                return Angle.DataEmpty;
            }

            /// <summary>
            /// Fills a new record with the fixed version 3.4 build 19, marks mcData valid, and
            /// copies position, names, height, backsight angle and setup date from the station. The
            /// offset argument goes into dHACorrection. The reference slope distance and vertical
            /// angle are always written as zero.
            /// </summary>
            public static TotalStation.SCRATCHPADDATA CovertToSCRATCHPADDATA(Station station, Angle angleOffset)
            {
                var scra = new TotalStation.SCRATCHPADDATA();
                scra.iMajorVersion = 3;
                scra.iMinorVersion = 4;
                scra.iBuildNumber = 19;
                scra.mcDataValid = true;
                scra.mcData.dStationNorthing = (double)station.InstrumentCoordinate.N;
                scra.mcData.dStationEasting = (double)station.InstrumentCoordinate.E;
                scra.mcData.dStationElevation = (double)station.InstrumentCoordinate.Z;
                scra.mcData.sInstrumentPointName = GetPointName(station.InstrumentName, 16);
                scra.mcData.dHi = (double)(station.InstrumnetHeightData.HeightTrue);
                scra.mcData.sReferencePointName = GetPointName(station.BackSightName, 16);
                scra.mcData.dHACorrection = (double)angleOffset;
                scra.dateTime = station.SetupDate;
                scra.mcData.dReferenceHA = (double)station.BackSightAngle;
                scra.mcData.dReferenceSD = 0;
                scra.mcData.dReferenceVA = 0;
                return scra;
            }

            /// <summary>
            /// Cuts a point name to at most maxLength characters, so a 20-character name keeps its
            /// first 16. Null or empty input is returned unchanged.
            /// </summary>
            private static string GetPointName(string input, int maxLength = 16)
            {
                if (!string.IsNullOrEmpty(input))
                {
                    if (input.Length <= maxLength)
                    {
                        return input;
                    }
                    return input.Substring(0, maxLength);
                }
                return input;
            }
        }
    }
}
