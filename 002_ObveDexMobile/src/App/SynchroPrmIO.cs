/*
 * Holds the settings of the file synchronization service: the chosen service, sign-in data for the
 * TCC and Connect services, the Bluetooth port and device, the conflict policy, the extension
 * filters and the root folders on each side. The constructor calls Clear to load the DefaultValue
 * set. Read then replaces each property from the registry through RegistryMgr, falling back to
 * DefaultValue, or to an empty string for the Bluetooth device, where an entry is missing. Write
 * stores every property back. Entries are grouped under Settings\Service and its TCC, Connect and
 * Bluetooth subkeys, and property changes reach the registry only through Write.
 */
using static GARTEBEX.DataExchange.FileManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class SynchroPrmIO
	{
		#region defalut value
		/// <summary>
		/// Fallback values for Read and the starting values Clear assigns; as static fields they
		/// are shared by every instance.
		/// </summary>
		private static class DefaultValue
		{
			public static ServiceType Service = ServiceType.TCC;
			public static string TCCDeviceID = string.Empty;
			public static string TCCOrganization = string.Empty;
			public static string TCCPassword = string.Empty;
			public static string TCCWorkGroup = string.Empty;
			/// <summary>
			/// The TCC service has no built-in address: empty until the user sets one.
			/// </summary>
			public static string TCCServerUrl = string.Empty;
			public static string ConnectUserName = string.Empty;
			public static string ConnectPassword = string.Empty;
			public static ConflictResolution ConflictResolution = ConflictResolution.None;
			/// <summary>
			/// By default the adopt list is on and the exclusion list off; the adopt default lists
			/// entries separated by commas and ends with a trailing comma.
			/// </summary>
			public static bool IsExtensionAdopt = true;
			public static bool IsExtensionExclusion = false;
			public static string ExtensionAdopt = "csv,xml,";
			public static string ExtensionExclusion = string.Empty;
			/// <summary>
			/// Evaluated during DefaultValue's type initialization; Path.Combine with a single
			/// argument returns that argument unchanged.
			/// </summary>
			public static string PathRootLocalDevice = JobLogic.GetFolderPath(System.IO.Path.Combine("BrimetoSync/SiteWorks/Data"));
			public static string PathRootLocalPC = @"C:\Brimeto Synchronizer Data\PC\Brimeto SCS900 Data";
			public static string PathRootTCC = "BrimetoSynchronizerData";
			public static string PathRootConnect = "Brimeto Synchronizer Data";
			public static int PortNo = 1;
		}
		#endregion

		#region enimu
		/// <summary>
		/// Three members are aliases with equal underlying values: BluetoothSyncFiles is Device,
		/// FileServer is Connect and SynchroFAJob is TCC, so comparisons match under either name,
		/// and ToString on such a value may return either name.
		/// </summary>
		public enum ServiceType { TCC, Connect, Device, BluetoothSyncFiles = Device, FileServer = Connect, SynchroFAJob = TCC }
		#endregion

		#region reg path
		/// <summary>
		/// Entries not tied to one service sit directly under Settings\Service; the TCC, Connect
		/// and Bluetooth subkeys hold the rest.
		/// </summary>
		private readonly string ServiceReg = @"Settings\Service";
		private readonly string ServiceEnt = "Service";
		private readonly string ServiceTCCReg = @"Settings\Service\TCC";
		private readonly string TCCDeviceIDEnt = "DeviceID";
		private readonly string TCCOrganizationEnt = "Organization";
		private readonly string TCCPasswordEnt = "Password";
		private readonly string TCCWorkGroupEnt = "WorkGroup";
		private readonly string TCCServerUrlEnt = "ServerUrl";
		private readonly string ServiceConnectReg = @"Settings\Service\Connect";
		private readonly string ConnectUserNameEnt = "UserName";
		/// <summary>
		/// Uses the same entry name as TCCPasswordEnt and is kept apart from it only by its subkey.
		/// </summary>
		private readonly string ConnectPasswordEnt = "Password";
		private readonly string ServiceBluetoothReg = @"Settings\Service\Bluetooth";
		private readonly string PortNoEnt = "PortNo";
		private readonly string BluetoothAddressEnt = "BluetoothAddress";
		private readonly string BluetoothNameEnt = "BluetoothName";
		/// <summary>
		/// This string field shares its name with the ConflictResolution enum, so inside this class
		/// the plain name means the field except where only a type can stand, as in a type
		/// argument.
		/// </summary>
		private readonly string ConflictResolution = "ConflictResolution";
		private readonly string IsExtensionAdoptEnt = "IsExtensionAdopt";
		private readonly string IsExtensionExclusionEnt = "IsExtensionExclusion";
		private readonly string ExtensionAdoptEnt = "ExtensionAdopt";
		private readonly string ExtensionExclusionEnt = "ExtensionExclusion";
		private readonly string PathRootLocalPCEnt = "PathRootLocalPC";
		private readonly string PathRootTCCEnt = "PathRootTCC";
		private readonly string PathRootConnectEnt = "PathRootConnect";
		#endregion

		#region constructor
		public SynchroPrmIO()
		{
			// Starts from the DefaultValue set; stored settings become visible only after Read.
			Clear();
		}
		#endregion

		#region attribute
		public ServiceType Service { get; set; }
		public string TCCDeviceID { get; set; }
		public string TCCOrganization { get; set; }
		public string TCCPassword { get; set; }
		public string TCCWorkGroup { get; set; }
		/// <summary>
		/// Address of the TCC service, e.g. "http://127.0.0.1:38400/".
		/// </summary>
		public string TCCServerUrl { get; set; }
		public string ConnectUserName { get; set; }
		public string ConnectPassword { get; set; }
		public int PortNo { get; set; }
		public string BluetoothAddress { get; set; }
		public string BluetoothName { get; set; }
		public ConflictResolution Conflict { get; set; }
		public bool IsExtensionAdopt { get; set; }
		public bool IsExtensionExclusion { get; set; }
		public string ExtensionAdopt { get; set; }
		public string ExtensionExclusion { get; set; }
		public string PathRootLocal { get; set; }
		public string PathRootTCC { get; set; }
		public string PathRootConnect { get; set; }
		#endregion

		#region I/O
		public void Read()
		{
			Service = RegistryMgr.GetValue<ServiceType>(ServiceReg, ServiceEnt, DefaultValue.Service);
			Conflict = RegistryMgr.GetValue<ConflictResolution>(ServiceReg, ConflictResolution, DefaultValue.ConflictResolution);
			IsExtensionAdopt = RegistryMgr.GetValue<bool>(ServiceReg, IsExtensionAdoptEnt, DefaultValue.IsExtensionAdopt);
			IsExtensionExclusion = RegistryMgr.GetValue<bool>(ServiceReg, IsExtensionExclusionEnt, DefaultValue.IsExtensionExclusion);
			ExtensionAdopt = RegistryMgr.GetValue<string>(ServiceReg, ExtensionAdoptEnt, DefaultValue.ExtensionAdopt);
			ExtensionExclusion = RegistryMgr.GetValue<string>(ServiceReg, ExtensionExclusionEnt, DefaultValue.ExtensionExclusion);
			// PathRootLocal is stored under the entry named PathRootLocalPC and falls back to the
			// PC default.
			PathRootLocal = RegistryMgr.GetValue<string>(ServiceReg, PathRootLocalPCEnt, DefaultValue.PathRootLocalPC);
			PathRootTCC = RegistryMgr.GetValue<string>(ServiceReg, PathRootTCCEnt, DefaultValue.PathRootTCC);
			PathRootConnect = RegistryMgr.GetValue<string>(ServiceReg, PathRootConnectEnt, DefaultValue.PathRootConnect);
			TCCDeviceID = RegistryMgr.GetValue<string>(ServiceTCCReg, TCCDeviceIDEnt, DefaultValue.TCCDeviceID);
			TCCOrganization = RegistryMgr.GetValue<string>(ServiceTCCReg, TCCOrganizationEnt, DefaultValue.TCCOrganization);
			TCCPassword = RegistryMgr.GetValue<string>(ServiceTCCReg, TCCPasswordEnt, DefaultValue.TCCPassword);
			TCCWorkGroup = RegistryMgr.GetValue<string>(ServiceTCCReg, TCCWorkGroupEnt, DefaultValue.TCCWorkGroup);
			TCCServerUrl = RegistryMgr.GetValue<string>(ServiceTCCReg, TCCServerUrlEnt, DefaultValue.TCCServerUrl);
			ConnectUserName = RegistryMgr.GetValue<string>(ServiceConnectReg, ConnectUserNameEnt, DefaultValue.ConnectUserName);
			ConnectPassword = RegistryMgr.GetValue<string>(ServiceConnectReg, ConnectPasswordEnt, DefaultValue.ConnectPassword);
			PortNo = RegistryMgr.GetValue<int>(ServiceBluetoothReg, PortNoEnt, DefaultValue.PortNo);
			// The Bluetooth device has no DefaultValue entry, so a missing address or name reads
			// as an empty string.
			BluetoothAddress = RegistryMgr.GetValue<string>(ServiceBluetoothReg, BluetoothAddressEnt, string.Empty);
			BluetoothName = RegistryMgr.GetValue<string>(ServiceBluetoothReg, BluetoothNameEnt, string.Empty);
		}
		public void Write()
		{
			// Uses the same keys and entry names as Read, with one SetValue call per property.
			RegistryMgr.SetValue<ServiceType>(ServiceReg, ServiceEnt, Service);
			RegistryMgr.SetValue<ConflictResolution>(ServiceReg, ConflictResolution, Conflict);
			RegistryMgr.SetValue<bool>(ServiceReg, IsExtensionAdoptEnt, IsExtensionAdopt);
			RegistryMgr.SetValue<bool>(ServiceReg, IsExtensionExclusionEnt, IsExtensionExclusion);
			RegistryMgr.SetValue<string>(ServiceReg, ExtensionAdoptEnt, ExtensionAdopt);
			RegistryMgr.SetValue<string>(ServiceReg, ExtensionExclusionEnt, ExtensionExclusion);
			RegistryMgr.SetValue<string>(ServiceReg, PathRootLocalPCEnt, PathRootLocal);
			RegistryMgr.SetValue<string>(ServiceReg, PathRootTCCEnt, PathRootTCC);
			RegistryMgr.SetValue<string>(ServiceReg, PathRootConnectEnt, PathRootConnect);
			RegistryMgr.SetValue<string>(ServiceTCCReg, TCCDeviceIDEnt, TCCDeviceID);
			RegistryMgr.SetValue<string>(ServiceTCCReg, TCCOrganizationEnt, TCCOrganization);
			RegistryMgr.SetValue<string>(ServiceTCCReg, TCCPasswordEnt, TCCPassword);
			RegistryMgr.SetValue<string>(ServiceTCCReg, TCCWorkGroupEnt, TCCWorkGroup);
			RegistryMgr.SetValue<string>(ServiceTCCReg, TCCServerUrlEnt, TCCServerUrl);
			RegistryMgr.SetValue<string>(ServiceConnectReg, ConnectUserNameEnt, ConnectUserName);
			RegistryMgr.SetValue<string>(ServiceConnectReg, ConnectPasswordEnt, ConnectPassword);
			RegistryMgr.SetValue<int>(ServiceBluetoothReg, PortNoEnt, PortNo);
			RegistryMgr.SetValue<string>(ServiceBluetoothReg, BluetoothAddressEnt, BluetoothAddress, string.Empty);
			RegistryMgr.SetValue<string>(ServiceBluetoothReg, BluetoothNameEnt, BluetoothName, string.Empty);
		}
		public void Clear()
		{
			// Resets the properties in memory only; the registry keeps its values until Write is
			// called.
			Service = DefaultValue.Service;
			TCCDeviceID = DefaultValue.TCCDeviceID;
			TCCOrganization = DefaultValue.TCCOrganization;
			TCCPassword = DefaultValue.TCCPassword;
			TCCWorkGroup = DefaultValue.TCCWorkGroup;
			TCCServerUrl = DefaultValue.TCCServerUrl;
			ConnectUserName = DefaultValue.ConnectUserName;
			ConnectPassword = DefaultValue.ConnectPassword;
			// Fully qualified because the plain name ConflictResolution in this class means the
			// string field declared above.
			Conflict = GARTEBEX.DataExchange.FileManager.ConflictResolution.None;
			IsExtensionAdopt = DefaultValue.IsExtensionAdopt;
			IsExtensionExclusion = DefaultValue.IsExtensionExclusion;
			ExtensionAdopt = DefaultValue.ExtensionAdopt;
			ExtensionExclusion = DefaultValue.ExtensionExclusion;
			// PathRootLocal takes the PC default, the same fallback Read uses for it.
			PathRootLocal = DefaultValue.PathRootLocalPC;
			PathRootTCC = DefaultValue.PathRootTCC;
			PathRootConnect = DefaultValue.PathRootConnect;
		}
		#endregion
	}
}
