/*
 * Handles the measuring step of a resection for one known point. DoWork copies the latest
 * total-station reading into the shared resection logic data, after refusing readings with a high
 * vertical angle, and then works out the instrument-height offset. Add or Edit then stores that
 * copied reading in the resection array, as a new entry or over an existing one. Both recalculate
 * the resection over the whole array, so DoWork has to succeed first for Add or Edit to use the
 * new reading.
 */
namespace ObveDex.Mobile.App
{
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;

public class StationResectionPointMeasureView : BaseStationSetupMeasureView
{
    public StationResectionPointMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, StationResectionPointLogicData resectionPointData) :
        base(dataCenter, tsControl, targetSet)
    {
        ResectionPointData = resectionPointData;
        //Resection
        ViewTitle = Properties.Resources.StationSubMenu_Resection;
        TitleMessage.TextMain = BaseMeasure.MeasureMessage(resectionPointData.CoordResection.PointName);
    }

    private StationResectionPointLogicData ResectionPointData { get; set; }

    public override Dimention Dimention { get { return ResectionPointData.Dimention; } }

    public bool DoWork()
    {
        if (ResectionPointData != null && TSRawDataMeasured != null)
        {
            // If the vertical angle is greater than π radians, the reading is refused with a
            // warning, nothing is copied and false is returned.
            if (Math.PI < TSRawDataMeasured.VerticalAngle)
            {
                MesBox.ShowWarning(Properties.Resources.StationMessage_MeasureFace1);
                return false;
            }
            // The measured reading is copied into the logic data, and Add or Edit reads it from
            // there.
            ResectionPointData.TSRawData.Copy(TSRawDataMeasured);
            //200.21.16 Instrument Height Way
            ResectionPointData.InstrumnetHeightData.GetCalcOffset(TSControl);
            Sound.Play(Sound.CommonSound.SKY_Stt);
            return true;
        }
        return false;
    }

    public bool Add()
    {
        var tsRawData = ResectionPointData.TSRawData;
        if (tsRawData != null)
        {
            List<ResectionArray> resectionArray = ResectionPointData.ResectionArray;
            // AddData takes the array by ref, together with the known point's coordinate, before
            // CalcResection recalculates using every stored entry.
            StationResectionTools.AddData(tsRawData, ResectionPointData.CoordResection, ref resectionArray);
            StationResectionTools.CalcResection(ResectionPointData, true);
            return true;
        }
        return false;
    }

    public bool Edit(int index)
    {
        if (ResectionPointData.TSRawData != null)
        {
            // If no entry is found for index, nothing is changed and false is returned.
            var ra = Util.Find(ResectionPointData.ResectionArray, index);
            if (ra != null)
            {
                // Only the stored reading is replaced; the entry's known-point coordinate stays as
                // it was.
                ra.TSRawData.Copy(ResectionPointData.TSRawData);
                StationResectionTools.CalcResection(ResectionPointData, true);
                return true;
            }
        }
        return false;
    }
}
}
