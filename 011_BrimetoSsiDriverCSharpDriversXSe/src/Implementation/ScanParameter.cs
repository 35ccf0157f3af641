/*
 * Holds the settings for one scan (preset resolution, frame, point format and storage manager) and
 * passes estimation, saving and capability checks to the scanner interface. The nested preset
 * resolution looks up its point spacing in the scanner's scan mode table whenever the preset or
 * the sublevel changes. The number of sublevels comes from counting scan mode names. The
 * constructor starts with a preset resolution, a full frame and coordinate output. SaveParameter
 * writes the settings to the instrument and then replaces all four with what the instrument
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    using Brimeto.Ssi.Interfaces;
    using Brimeto.Ssi.Interfaces.Scanner;
    using Brimeto.Ssi.Interfaces.Scanner.Points;
    using Brimeto.Ssi.Interfaces.Utilities.Frame;
    using Brimeto.Ssi.Interfaces.Utilities.Types;
    using Brimeto.Ssi.DriverCommon.Interfaces.Scanner;
    using Brimeto.Ssi.DriverCommon.Interfaces.Utilities.Frame;
    using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;

    internal class ScanParameter : IScanParameter
    {
        #region Helper Classes

        /// <summary>
        /// Preset-based spatial resolution. Setting the preset or the sublevel asks the scanner for
        /// the matching scan mode and copies its spacing into IntervalInMeter.
        /// </summary>
        private class PredefinedScanResolution : ResolutionSpatial, IResolutionPreset
        {
            #region General

            private readonly SsiScanner _scannerInterface;

            public PredefinedScanResolution(SsiScanner scannerInterface)
                : base(0, double.MaxValue)
            {
                _scannerInterface = scannerInterface;
            }

            #endregion

            #region IScanResolution

            public ResolutionType ResolutionType => ResolutionType.PresetType;

            #endregion

            #region IResolutionPredefined

            public IEnumerable<PresetType> ListSupportedPresetTypes
            {
                get
                {

                    // These three presets are always offered; High is added only when the scanner
                    // reports super-fine support.
                    yield return Interfaces.Scanner.PresetType.CoarseOrHighSpeed;
                    yield return Interfaces.Scanner.PresetType.Low;
                    yield return Interfaces.Scanner.PresetType.Medium;

                    if (_scannerInterface.SupportSuperFine())
                        yield return Interfaces.Scanner.PresetType.High;
                }
            }

            /// <summary>
            /// The initial state is preset Low at sublevel 1.
            /// </summary>
            private PresetType _presetType = Interfaces.Scanner.PresetType.Low;
            private Int32 _subLevel = 1;
            public PresetType PresetType
            {
                get => _presetType;
                set
                {
                    // The current sublevel is kept when the preset changes. The spacing is looked
                    // up before the field is stored, so if the lookup throws, the preset stays
                    // unchanged.
                    var scanModesInfo = _scannerInterface.GetScanMode(value, _subLevel);
                    IntervalInMeter = scanModesInfo.Spacing;
                    _presetType = value;
                }

            }

            public IEnumerable<Int32> ListSupportedSubLevel
            {
                get
                {
                    // Sublevels are counted from scan mode name prefixes: STD_L for Low, HS_L for
                    // Medium and HSP_L for High, while Coarse always has one. For example, three
                    // STD_L modes on a scanner that treats coarse as a scan mode give Low the
                    // sublevels 1 and 2.
                    List<ScanModesInfo> scanModes = _scannerInterface.GetScanModes();
                    Boolean supportCoarseAsScanMode = _scannerInterface.SupportCoarseAsScanMode();

                    Int32 subLevelCount = 0;
                    switch (PresetType)
                    {
                        case Interfaces.Scanner.PresetType.CoarseOrHighSpeed:
                            subLevelCount = 1;
                            break;

                        case Interfaces.Scanner.PresetType.Low:
                            subLevelCount = scanModes.Count(m => m.ScanMode.ToString().StartsWith("STD_L"));

                            if (supportCoarseAsScanMode)
                                subLevelCount -= 1;

                            break;

                        case Interfaces.Scanner.PresetType.Medium:
                            subLevelCount = scanModes.Count(m => m.ScanMode.ToString().StartsWith("HS_L"));
                            break;

                        case Interfaces.Scanner.PresetType.High:
                            subLevelCount = scanModes.Count(m => m.ScanMode.ToString().StartsWith("HSP_L"));
                            break;
                    }

                    // Yields 1 through the count, and nothing when the count is zero or below.
                    for (Int32 i = 1; i <= subLevelCount; i++)
                        yield return i;
                }
            }

            public Int32 SubLevel
            {
                get => _subLevel;
                set
                {
                    // As with the preset, the spacing comes from the scan mode for the current
                    // preset and the new sublevel, and the field is stored only after the lookup
                    // succeeds.
                    var scanModesInfo = _scannerInterface.GetScanMode(_presetType, value);
                    
                    IntervalInMeter = scanModesInfo.Spacing;
                    _subLevel = value;
                }
            }

            #endregion

            #region IEquatable<IScanResolution>

            public bool Equals(IScanResolution other)
            {
                // A null other yields a null type, which is unequal, so the result is false.
                if (other?.ResolutionType != ResolutionType)
                    return false;

                if (!(other is IResolutionPreset predefined) || predefined.PresetType != PresetType)
                    return false;

                // After the type and preset checks, the base spatial comparison decides; the
                // sublevel is not compared separately.
                return base.Equals(predefined);
            }

            #endregion
        }

        #endregion

        #region General

        private readonly SsiScanner _scannerInterface;

        public ScanParameter(SsiScanner scannerInterface)
        {
            _scannerInterface = scannerInterface;
            // The scanner interface must be assigned first, because the new resolution holds on to
            // it.
            Resolution = CreateScanResolution(ResolutionType.PresetType);
            Frame = CreateScanFrame(FrameType.Full);
            PointFormatType = PointFormatType.Coordinates;
        }

        #endregion

        #region IScanParameter

        public IScanResolution Resolution { get; set; }


        private IFrame _frame;
        public IFrame Frame
        {
            get => _frame;
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                // Only frame types from ListAllFrameTypes are accepted: Full always, and
                // Rectangular only with area scan support.
                if (!ListAllFrameTypes().Contains(value.FrameType))
                    throw new ArgumentException("Given scan frame is not recognized. Use CreateScanFrame to build an instance of this object properly.");

                _frame = value;
            }
        }

        public PointFormatType PointFormatType { get; set; }

        public IScanManagement Manager { get; set; }

        #endregion

        #region Feature Report

        public IScanEstimate EstimateScan()
        {
            return _scannerInterface.EstimateScan(this);
        }

        public bool SaveParameter()
        {
            // Recorded before saving, because Frame is replaced by the instrument's frame
            // afterwards.
            var adjustedFrame = Frame.FrameType == FrameType.Full;

            var result = _scannerInterface.SaveParameter(this);

           
           var newScanParameter = _scannerInterface.UpdateFromInstrument(adjustedFrame);
            
            Manager = newScanParameter.Manager;
            // The returned frame passes through the same validation in the Frame setter.
            Frame = newScanParameter.Frame;
            PointFormatType = newScanParameter.PointFormatType;
            Resolution = newScanParameter.Resolution;

            // The result of the save is returned even though the settings have just been reloaded.
            return result;
        }

        public IEnumerable<FrameType> ListAllFrameTypes()
        {
            yield return FrameType.Full;

            if (_scannerInterface.SupportAreaScan())
                yield return FrameType.Rectangular;
        }

        public IEnumerable<PointFormatType> ListAllPointFormatTypes()
        {
            yield return PointFormatType.Cartesian;
            yield return PointFormatType.Coordinates;
        }

        public IEnumerable<ResolutionType> ListAllScanResolutionTypes()
        {
            yield return ResolutionType.PresetType;
        }
        #endregion

        public IFrame CreateScanFrame(FrameType scanFrameType)
        {
            if (scanFrameType == FrameType.Full)
                return new FrameFull(0, Math.PI);

            if (scanFrameType == FrameType.Rectangular && _scannerInterface.SupportAreaScan())
                return  new FrameRectangular(0, Math.PI);


            // Reached for unknown types, and also for Rectangular when the scanner lacks area scan
            // support.
            throw new ArgumentOutOfRangeException(nameof(scanFrameType), scanFrameType, null);
        }

        public IEnumerable<ScanManageType> ListSupportedScanManageTypes()
        {
            yield return ScanManageType.InternalStorage;
        }

        public IScanResolution CreateScanResolution(ResolutionType resolutionType)
        {
            if (resolutionType == ResolutionType.PresetType)
                return new PredefinedScanResolution(_scannerInterface);

            throw new NotSupportedException(resolutionType.ToString());
        }

        public IAsyncResult BeginEstimateScan(AsyncCallback callback, object state)
        {
            Func<IScanEstimate> func = EstimateScan;
            // Runs EstimateScan asynchronously; EndEstimateScan collects the estimate.
            return DriverCommon.AsyncHelper.BeginMethod(func, callback, state);
        }

        public IScanEstimate EndEstimateScan(IAsyncResult asyncResult)
        {
            return DriverCommon.AsyncHelper.EndMethod<IScanEstimate>(asyncResult);
        }

        public IScanManagement CreateScanManager(ScanManageType manageType)
        {
            switch (manageType)
            {
                case ScanManageType.InternalStorage:
                    // Each call returns a new manager, and Manager is not assigned here.
                    return new ManagementInternalStorage();


            }

            throw new NotSupportedException();
        }
    }
}
