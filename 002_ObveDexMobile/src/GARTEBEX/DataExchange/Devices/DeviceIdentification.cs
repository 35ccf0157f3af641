/*
 * Identifies the handheld it runs on and describes its serial ports. GetDataloggerType reads the
 * OEM info string through a coredll.dll P/Invoke and maps known values to fixed type names. For
 * some families it refines the name from registry values, a HAL product ID or awclib.dll model
 * queries. The prefix and equality helpers classify those names, and GetDefaultReceiverPort turns
 * them into a COM port name. GetComPorts merges serial driver and Bluetooth port entries from the
 * registry. No results are cached, so each call repeats its native and registry queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Microsoft.Win32;
using GARTEBEX.DataExchange.Utilities;

namespace GARTEBEX.DataExchange.Devices
{
    public static class DeviceIdentification
    {
        #region Dataloggers

        /// <summary>
        /// Type names that GetDataloggerType returns; the Is helpers test these texts by prefix,
        /// suffix or equality, so editing one can move a name into or out of a series.
        /// </summary>
        const String _unknownDatalogger = "Unknown";
        const String _emulatorDatalogger = "Emulator";

        // Geo
        const String _geoXH2005Datalogger = "GeoXH 2005";
        const String _geoXM2005Datalogger = "GeoXM 2005";
        const String _geoXT2005Datalogger = "GeoXT 2005";
        const String _geoXH2008Datalogger = "GeoXH 2008/3000";
        const String _geoXM2008Datalogger = "GeoXM 2008/3000";
        const String _geoXT2008Datalogger = "GeoXT 2008/3000";
        const String _geoXH6000Datalogger = "GeoXH 6000";
        const String _geoXT6000Datalogger = "GeoXT 6000";
        const String _geo5TDatalogger = "Geo 5T";
        const String _geo7XDatalogger = "Geo 7X";

        // Juno S
        const String _junoSBDatalogger = "Juno SB";
        const String _junoSCDatalogger = "Juno SC";
        const String _junoSDDatalogger = "Juno SD";
        const String _junoSADatalogger = "Juno SA";

        // Juno T
        const String _juno3BDatalogger = "Juno 3B";
        const String _juno3DDatalogger = "Juno 3D";
        const String _juno3EDatalogger = "Juno 3E";
        const String _juno5Datalogger = "Juno 5";
        const String _junoT41Datalogger = "Juno T41";
        const String _junoT41EDatalogger = "Juno T41 Enhanced";

        // Nomad
        const String _nomadDatalogger = "Nomad";
        const String _nomad800BDatalogger = "Nomad 800B";
        const String _nomad1050Datalogger = "Nomad 1050";

        // Recon
        const String _reconDatalogger = "Recon";
        const String _reconXCDatalogger = "Recon XC";

        // Catalyst
        const String _TSC3Datalogger = "TSC3";

        #region Device Type definitions

        /// <summary>
        /// Values compared with the GetModelNumber result; None is 0, which is also what a failed
        /// native call yields, so that case matches neither named member.
        /// </summary>
        private enum MCSDeviceType
        {
            None,
            TSC3 = 11,
            Nomad1050 = 15
        }

        /// <summary>
        /// Values compared with the BuiltInGPSType result, numbered by declaration order: None 0,
        /// Original 1, Enhanced 2.
        /// </summary>
        private enum JunoT41DeviceType
        {
            None,
            Original,
            Enhanced
        }

        #endregion

        /// <summary>
        /// P/Invoke wrappers over coredll.dll and awclib.dll; on a system without a library, calls
        /// into it fail with a load exception, and only the two awclib wrappers catch that.
        /// </summary>
        public static class NativeMethods
        {
            private const uint SPI_GETPLATFORMTYPE = 0x0101;
            private const uint SPI_GETOEMINFO = 0x0102;

            [DllImport("coredll.dll", SetLastError = true)]
            static extern bool KernelIoControl(
                int dwIoControlCode,
                IntPtr lpInBuf,
                int nInBufSize,
                Byte[] lpOutBuf,
                int nOutBufSize,
                ref int lpBytesReturned);

            [DllImport("coredll.dll")]
            static extern int SystemParametersInfo(
                uint uiAction,
                uint uiParam,
                StringBuilder pvParam,
                uint fWiniIni);

            [DllImport("awclib.dll", SetLastError = true)]
            static extern int BuiltInGPSType();
            [DllImport("awclib.dll", SetLastError = true)]
            static extern int GetModelNumber();

            static String GetSystemParameter(uint uiParam)
            {
                // A 128-character buffer whose capacity is passed as the size; a zero return from
                // SystemParametersInfo becomes ApplicationException.
                StringBuilder strb = new StringBuilder(128);
                if (SystemParametersInfo(uiParam, (uint)strb.Capacity, strb, 0) == 0)
                    throw new System.ApplicationException("Failed to get system parameter");
                return strb.ToString();
            }

            public static String GetPlatformType()
            {
                return GetSystemParameter(SPI_GETPLATFORMTYPE);
            }

            public static String GetOEMInfo()
            {
                return GetSystemParameter(SPI_GETOEMINFO);
            }

            public static int GetJunoT41DeviceType()
            {
                try
                {
                    // Any failure of the native call, including a missing awclib.dll, yields None
                    // (0), which no case of GetDataloggerType's T41 switch matches.
                    return BuiltInGPSType();
                }
                catch
                {
                    return (int)JunoT41DeviceType.None;
                }
            }

            public static int GetMCSDeviceType()
            {
                try
                {
                    // Same fallback as the T41 query: any failure yields MCSDeviceType.None.
                    return GetModelNumber();
                }
                catch
                {
                    return (int)MCSDeviceType.None;
                }
            }

            public static String GetIOCTLProductID()
            {
                string productID = string.Empty;

                // Initialize output buffer
                Byte[] OutBuffer = new Byte[20];
                int nOutBufferSize = OutBuffer.Length;

                int nBytesReturned = 0;

                // Queries the HAL product ID into a 20-byte buffer; if the call reports failure,
                // the empty string is returned.
                if (KernelIoControl(IOCTL_HAL_GET_PRODUCT_ID, IntPtr.Zero, 0, OutBuffer, nOutBufferSize, ref nBytesReturned))
                {
                    // Retrieve product ID string from output buffer
                    StringBuilder strProductID = new StringBuilder();
                    // Reads two bytes per character with BitConverter, stopping at the first NUL
                    // or the reported byte count: e.g. 20 bytes returned lets i run 0, 2, … 18, at
                    // most 10 characters.
                    for (int i = 0; i < nBytesReturned - 1; i += 2)
                    {
                        if (System.BitConverter.ToChar(OutBuffer, i) == '\0')
                            break;
                        
                        strProductID.Append(System.BitConverter.ToChar(OutBuffer, i));
                    }
                    productID = strProductID.ToString();
                }

                return productID;
            }
        }

        #endregion

        #region Constants/Properties

        public const int METHOD_BUFFERED = 0;
        public const int FILE_ANY_ACCESS = 0;
        public const int FILE_DEVICE_HAL = 0x00000101;
        public const int IOCTL_HAL_GET_PRODUCT_ID = 0x01012040;

        private static bool IsWindowsCE
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.WinCE;
            }
        }

        private static bool IsEmulator
        {
            get
            {
                // The OS check comes first, so off Windows CE this property returns false without
                // querying OEM info.
                return IsWindowsCE && NativeMethods.GetOEMInfo() == "Microsoft DeviceEmulator";
            }
        }

        #endregion

        #region GetDataloggerType

        public static string GetDataloggerType()
        {
            // Starts as the unknown name, which is returned when a T41 device reports neither
            // Original nor Enhanced.
            string dataloggerType = _unknownDatalogger;
            if (IsEmulator)
            {
                dataloggerType = _emulatorDatalogger;
            }
            else
            {
                // Exact, case-sensitive comparisons against known OEM strings; the first match
                // decides, and later branches are not tried.
                string oemInfo = NativeMethods.GetOEMInfo();

                if (oemInfo == "Brimeto GeoExplorer Series" ||
                    oemInfo == "Brimeto GeoExplorer 6000 Series" ||
                    oemInfo == "Brimeto Geo 7 series"
                    )
                {
                    // Three OEM strings share one family, and IdentifyGeoSubType picks the
                    // concrete type from registry values and the board ID.
                    dataloggerType = IdentifyGeoSubType();
                }
                else if (oemInfo == "Juno SB Handheld")
                {
                    dataloggerType = _junoSBDatalogger;
                }
                else if (oemInfo == "Juno SC Handheld")
                {
                    dataloggerType = _junoSCDatalogger;
                }
                else if (oemInfo == "Juno SD Handheld")
                {
                    dataloggerType = _junoSDDatalogger;
                }
                else if (oemInfo == "Juno SA Handheld")
                {
                    dataloggerType = _junoSADatalogger;
                }
                else if (oemInfo == "Juno 3B Handheld")
                {
                    dataloggerType = _juno3BDatalogger;
                }
                else if (oemInfo == "Juno 3D Handheld")
                {
                    dataloggerType = _juno3DDatalogger;
                }
                else if (oemInfo == "Juno 3E Handheld")
                {
                    dataloggerType = _juno3EDatalogger;
                }
                else if (oemInfo == "Juno 5 Series,GIS-DC Brimeto Navigation Limited")
                {
                    dataloggerType = _juno5Datalogger;
                }
                else if (oemInfo == "Juno T41,Brimeto Navigation Limited")
                {
                    switch ((JunoT41DeviceType)NativeMethods.GetJunoT41DeviceType())
                    {
                        case JunoT41DeviceType.Original:
                            dataloggerType = _junoT41Datalogger;
                            break;

                        case JunoT41DeviceType.Enhanced:
                            dataloggerType = _junoT41EDatalogger;
                            break;
                    }
                }
                else if (oemInfo == "Recon,Tripod Data System")
                {
                    dataloggerType = _reconDatalogger;
                }
                else if (oemInfo == _reconDatalogger)
                {
                    dataloggerType = _reconDatalogger;
                }
                else if (oemInfo == _nomadDatalogger)
                {
                    // A bare _nomadDatalogger OEM string is refined by a registry check in
                    // IdentifyNomadSubType.
                    dataloggerType = IdentifyNomadSubType();
                }
                else if (oemInfo == "TSC3,Brimeto Navigation Limited")
                {
                    dataloggerType = _TSC3Datalogger;
                }
                else
                {
                    // An unrecognised OEM string is returned as it is unless the awclib model
                    // number names a known type: e.g. 11 gives _TSC3Datalogger, 15 gives
                    // _nomad1050Datalogger, and 0 from a failed call keeps the raw string.
                    dataloggerType = NativeMethods.GetOEMInfo();
                    switch ((MCSDeviceType)NativeMethods.GetMCSDeviceType())
                    {
                        case MCSDeviceType.TSC3:
                            dataloggerType = _TSC3Datalogger;
                            break;

                        case MCSDeviceType.Nomad1050:
                            dataloggerType = _nomad1050Datalogger;
                            break;
                    }
                }
            }

            return dataloggerType;
        }

        #endregion

        #region Types of devices

        public static bool IsJunoSeriesS(string dataloggerType)
        {
            // Series tests match on prefixes of the type name, so a raw OEM string beginning with
            // the same text also matches.
            return dataloggerType.StartsWith("Juno S");
        }

        public static bool IsJunoSeries3(string dataloggerType)
        {
            return dataloggerType.StartsWith("Juno 3");
        }

        public static bool IsJunoSeries5(string dataloggerType)
        {
            return dataloggerType.StartsWith(_juno5Datalogger);
        }

        public static bool IsJunoSeriesT41(string dataloggerType)
        {
            // Prefix test, so it is true for both _junoT41Datalogger and _junoT41EDatalogger,
            // whose text begins with the former; IsJunoT41 and IsJunoT41Enhanced compare exactly
            // to tell the two apart.
            return dataloggerType.StartsWith(_junoT41Datalogger);
        }

        public static bool IsJunoT41(string dataloggerType)
        {
            return (dataloggerType == _junoT41Datalogger) ? true : false;
        }

        public static bool IsJunoT41Enhanced(string dataloggerType)
        {
            return (dataloggerType == _junoT41EDatalogger) ? true : false;
        }

        public static bool IsGeoSeries(string dataloggerType)
        {
            return dataloggerType.StartsWith("Geo");
        }

        public static bool IsGeo6000Series(string dataloggerType)
        {
            // Suffix test, true for _geoXH6000Datalogger and _geoXT6000Datalogger among the
            // constants here, and for any other text ending in 6000.
            return dataloggerType.EndsWith("6000");
        }

        public static bool IsGeo7Series(string dataloggerType)
        {
            return dataloggerType.StartsWith("Geo 7");
        }

        public static bool IsNomadSeries(string dataloggerType)
        {
            return dataloggerType.StartsWith(_nomadDatalogger);
        }

        public static bool IsReconSeries(string dataloggerType)
        {
            return dataloggerType.StartsWith(_reconDatalogger);
        }

        public static bool IsTSC3(string dataloggerType)
        {
            return dataloggerType.StartsWith(_TSC3Datalogger);
        }

        public static string GetOemInfo()
        {
            return NativeMethods.GetOEMInfo();
        }

        public static string GetDefaultReceiverPort()
        {
            var dataloggerType = GetDataloggerType();
            // Detects the type again on each call, which repeats the OEM query and, for some
            // families, the registry or HAL lookups.
            return GetDefaultReceiverPort(dataloggerType);
        }

        public static bool HasPhysicalKeyboard
        {
            get
            {
                // True only when the detected name starts with _TSC3Datalogger; every other type
                // reports no keyboard.
                return IsTSC3(GetDataloggerType());
            }
        }

        public static bool HasInternalReceiverPort(string dataloggerType)
        {
            // Any type mapped to a port other than the COM1 fallback counts as having an internal
            // receiver port, so an unrecognised name gives false.
            return GetDefaultReceiverPort(dataloggerType) != "COM1";
        }

        #region GetDefaultReceiverPort

        public static string GetDefaultReceiverPort(string dataloggerType)
        {
            string receiverPortName;

            // Tests run in order and the first true one picks the port: e.g. _juno3DDatalogger
            // fails the Geo prefix, passes IsJunoSeries3 and gets COM4, while _junoT41EDatalogger
            // passes IsJunoSeriesT41 and gets COM2.
            if (IsGeoSeries(dataloggerType))
            {
                receiverPortName = "COM3";
            }
            else if (IsJunoSeriesS(dataloggerType) || IsJunoSeries3(dataloggerType))
            {
                receiverPortName = "COM4";
            }
            else if (IsJunoSeries5(dataloggerType) || IsJunoSeriesT41(dataloggerType) || IsTSC3(dataloggerType))
            {
                receiverPortName = "COM2";
            }
            else if (IsNomadSeries(dataloggerType))
            {
                receiverPortName = "COM2";
            }
            else
            {
                receiverPortName = "COM1";
            }

            return receiverPortName;
        }

        #endregion

        #endregion

        #region GetDeviceName

        public static string GetDeviceName()
        {
            string deviceName = string.Empty;
            // Windows CE keeps the name under the Ident key and desktop Windows under the
            // ComputerName control key, and the value name changes with it.
            string registryKey = IsWindowsCE ? @"HKEY_LOCAL_MACHINE\Ident" : @"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Control\ComputerName";
            string registryValueName = IsWindowsCE ? "Name" : "ComputerName";

            try
            {
                // A value that is not a string gives null from the as-cast, not the empty default.
                deviceName = Registry.GetValue(registryKey, registryValueName, string.Empty) as string;
            }
            catch (Exception)
            {
                // eat exception, name will be empty
            }

            return deviceName;
        }

        #endregion

        #region COM port

        public static Dictionary<string, string> GetComPorts()
        {
            // Keys are port names without colons; serial entries are added first, so a Bluetooth
            // entry with the same port name replaces the serial one.
            Dictionary<string, string> comPortDict = new Dictionary<string, string>();
            GetSerialPorts(comPortDict);
            GetBluetoothPorts(comPortDict);

            // Remove unavailable COM ports on GeoXH5X00(with bluetooth) and GeoXT5x00(without reciever internal port)
            // - 'IsGeoSeries' does not mean H and T series, but GeoXH5X00(with bluetooth) and GeoXT5x00(without reciever internal port)
            if (IsGeoSeries(GetDataloggerType()))
            {
                // Removed after merging, so these names disappear whichever source supplied them;
                // removing a missing key does nothing.
                comPortDict.Remove("COM2");
                comPortDict.Remove("COM4");
                comPortDict.Remove("COM9");
            }

            var comPorts = new List<KeyValuePair<string, string>>();
            foreach (var kvp in comPortDict)
            {
                comPorts.Add(kvp);
            }

            // OrderBy compares the keys as strings, so COM10 sorts before COM2; the dictionary is
            // then cleared and refilled in that order.
            comPorts = comPorts.OrderBy(kvp => kvp.Key).ToList();
            comPortDict.Clear();

            foreach (var kvp in comPorts)
            {
                comPortDict[kvp.Key] = kvp.Value;
            }

            return comPortDict;
        }

        #endregion

        #region IsSHA2Supported

        /// <summary>
        /// Determines whether the installed version of the operating system supports code signing certificates using SHA2 hash.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the version of the operating system supports code signing certificates using SHA2 parameter; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSHA2Supported()
        {
            // Reads the AKU text from System\Versions and compares it number by number with a
            // fixed five-part threshold.
            var AKU = (string)Registry.LocalMachine.OpenSubKey(@"System\Versions", false).GetValue("AKU");

            var versionToTest = new int[] { 0, 5, 3, 12, 39 };
            var digits = AKU.Split('.').Select(x => x.Length > 0 ? int.Parse(x) : 0).ToArray();
            Array.Resize(ref digits, 5);

            // The first differing position decides: 0,5,3,11,0 fails at the fourth number because
            // 11 < 12, and a version equal all the way counts as supported.
            for (int i = 0; i < digits.Length; i++)
            {
                if (digits[i] < versionToTest[i])
                    return false;

                if (digits[i] > versionToTest[i])
                    return true;
            }

            return true;
        }

        #endregion

        #region Private methods

        #region GetDataloggerSubType

        private static String IdentifyGeoSubType()
        {
            // Registry values are tried first; any exception while reading or parsing them leaves
            // the unknown name, so the board ID check below runs.
            string subtype = _unknownDatalogger;

            // Get first two characters of build number & product type from registry 
            // Product Type - Byte 2 of datalogger serial number 
            // Build number = year/workweek (yyww), example: HE266DFG = 0626, GeoXH 2005, Build 26, 2006, workweek 25 (YYWW)
            try
            {
                const string regKey = @"HKEY_LOCAL_MACHINE\System\Receiver";

                string productType = Microsoft.Win32.Registry.GetValue(regKey, "ProductType", string.Empty) as string;
                string buildNumber = Microsoft.Win32.Registry.GetValue(regKey, "Hardware", string.Empty) as string;

                if (!string.IsNullOrEmpty(productType) && !string.IsNullOrEmpty(buildNumber) && (buildNumber.Length > 4))
                {
                    // The last four characters of the Hardware value, which must be over four
                    // long, are parsed and compared with 2008: e.g. X2009 gives 2009 and the 2008
                    // constants, X0626 gives 626 and the 2005 ones; a product type other than H, T
                    // or M stays unknown.
                    int year = int.Parse(buildNumber.Substring(buildNumber.Length - 4));
                    if (year >= 2008)
                    {
                        switch (productType)
                        {
                            case "H":
                                subtype = _geoXH2008Datalogger;
                                break;
                            case "T":
                                subtype = _geoXT2008Datalogger;
                                break;
                            case "M":
                                subtype = _geoXM2008Datalogger;
                                break;
                        }
                    }
                    else
                    {
                        switch (productType)
                        {
                            case "H":
                                subtype = _geoXH2005Datalogger;
                                break;
                            case "T":
                                subtype = _geoXT2005Datalogger;
                                break;
                            case "M":
                                subtype = _geoXM2005Datalogger;
                                break;
                        }
                    }
                }
            }
            catch
            {
            }

            // no registry key, determine periferials to define if Geo5T or Geo7X
            if (subtype == _unknownDatalogger)
            {
                // An empty product ID ends the search with _geo5TDatalogger.
                string bareBoardId = DeviceIdentification.NativeMethods.GetIOCTLProductID();

                if (string.IsNullOrEmpty(bareBoardId))
                {
                    subtype = _geo5TDatalogger;
                    return subtype;
                }

                // The first seven characters select a type from this table, so the ID needs at
                // least seven characters or Substring throws ArgumentOutOfRangeException to the
                // caller.
                switch (bareBoardId.Substring(0, 7))
                {
                    //Tier 1		
                    case "88950-0":
                        subtype = _geoXH6000Datalogger;
                        break;
                    case "88951-0":
                        subtype = _geoXH6000Datalogger;
                        break;
                    case "88952-0":
                        subtype = _geoXH6000Datalogger;
                        break;
                    case "88953-0":
                        subtype = _geoXH6000Datalogger;
                        break;
                    case "88950-2":
                        subtype = _geoXT6000Datalogger;
                        break;
                    case "88951-2":
                        subtype = _geoXT6000Datalogger;
                        break;
                    case "88952-2":
                        subtype = _geoXT6000Datalogger;
                        break;
                    case "88953-2":
                        subtype = _geoXT6000Datalogger;
                        break;    
            
                    //Tier 2
                    case "70950-0":
                        subtype = _geoXH2008Datalogger;
                        break;
                    case "70950-2":
                        subtype = _geoXT2008Datalogger;
                        break;

                    //Wallaby
                    case "70950-5":
                        subtype = _geoXM2008Datalogger;
                        break;
                }

                // This six-character prefix test runs after the table and overrides it with
                // _geo7XDatalogger; an ID matching neither leaves the name unknown.
                if (bareBoardId.Substring(0, 6) == "88180-")
                {
                    subtype = _geo7XDatalogger;
                }
            }

            return subtype;
        }

        private static String IdentifyNomadSubType()
        {
            try
            {
                string regKey = @"HKEY_LOCAL_MACHINE\System\CurrentControlSet\GPS Intermediate Driver\Drivers\Nomad";

                // A null default makes a missing key and a missing value both come back as null.
                String nomadFriendlyName = Microsoft.Win32.Registry.GetValue(regKey, "FriendlyName", null) as String;

                // doesn't exist, must be Nomad 800
                if (regKey == null || nomadFriendlyName == null)
                {
                    return _nomad800BDatalogger;
                }
                // key exists, must be Nomad 900 or higher
                else
                {
                    return _nomadDatalogger;
                }
            }
            // error accessing registry, return Nomad generic type
            catch
            {
                return _nomadDatalogger;
            }
        }

        #endregion

        #region GetComPorts

        /// <summary>
        /// Each active driver whose Name contains COM is recorded with colons removed, e.g. COM1:
        /// becomes COM1 as both key and value; a FriendlyName under the Unimodem subkey of the
        /// driver's Key path replaces the value, also without colons.
        /// </summary>
        private static void GetSerialPorts(Dictionary<string, string> comPortDict)
        {
            RegistryKey HKLM = Registry.LocalMachine;
            using (RegistryKey drivers = HKLM.OpenSubKey(@"Drivers\Active"))
            {
                foreach (string driverKey in drivers.GetSubKeyNames())
                {
                    using (RegistryKey driver = drivers.OpenSubKey(driverKey))
                    {
                        string Name = driver.GetValue("Name") as string;
                        if (Name == null || !Name.Contains("COM"))
                            continue;

                        Name = Name.Replace(":", "");
                        comPortDict[Name] = Name;

                        string Key = driver.GetValue("Key") as string;
                        if (Key == null)
                            continue;

                        using (RegistryKey unimodem = HKLM.OpenSubKey(Key + "\\Unimodem"))
                        {
                            if (unimodem != null)
                            {
                                string FriendlyName = unimodem.GetValue("FriendlyName") as string;
                                if (FriendlyName != null)
                                {
                                    comPortDict[Name] = FriendlyName.Replace(":", "");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each subkey under the Bluetooth serial ports key supplies a port name from its Port
        /// value, stored like a serial port; the value becomes the name entry of the device subkey
        /// named after the port key minus its first four characters, when that subkey exists.
        /// </summary>
        private static void GetBluetoothPorts(Dictionary<string, string> comPortDict)
        {
            RegistryKey HKLM = Registry.LocalMachine;
            using (RegistryKey btPorts = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Bluetooth\Serial\Ports\"))
            {
                foreach (string btPortKey in btPorts.GetSubKeyNames())
                {
                    using (RegistryKey btPort = btPorts.OpenSubKey(btPortKey))
                    {
                        if (btPort == null)
                            continue;

                        string Name = btPort.GetValue("Port") as string;
                        if (Name == null || !Name.Contains("COM"))
                            return;

                        Name = Name.Replace(":", "");
                        comPortDict[Name] = Name;

                        using (RegistryKey btDevices = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Bluetooth\Device\"))
                        {
                            if (btDevices == null)
                                continue;

                            using (RegistryKey btDevice = btDevices.OpenSubKey(btPortKey.Substring(4)))
                            {
                                if (btDevice == null)
                                    continue;

                                string FriendlyName = btDevice.GetValue("name") as string;
                                if (FriendlyName != null)
                                {
                                    comPortDict[Name] = FriendlyName;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
        #endregion
    }
}
