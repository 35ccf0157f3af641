/*
 * Keeps the VRS correction settings under Settings\GNSSCommunication. These are one company value
 * plus three independent slots, A, B and C, each with a port, a data format, a user ID and a
 * password. Read loads every value and falls back to a default when one is missing, and Write
 * saves them all back. The slots share no state, so changing one does not affect the others.
 */
using System;

namespace ObveDex.Mobile.Communications
{
	/// <summary>
	/// There is no access modifier, so the class is internal to its assembly.
	/// </summary>
	class CorrectionDataSourceVRSPrmIO
	{
		#region メンバ
		/// <summary>
		/// This key is separate from the RTK keys used by the other parameter classes.
		/// </summary>
		private static string RegKeyName
		{
			get { return @"Settings\GNSSCommunication";}
		}
		private const string RegCompany = "Company";
		private const string RegPortA = "PortA";
		private const string RegPortB = "PortB";
		private const string RegPortC = "PortC";
		private const string RegTypeA = "TypeA";
		private const string RegTypeB = "TypeB";
		private const string RegTypeC = "TypeC";
		private const string RegUserIDA = "UserIDA";
		private const string RegUserIDB = "UserIDB";
		private const string RegUserIDC = "UserIDC";
		private const string RegPasswordA = "PasswordA";
		private const string RegPasswordB = "PasswordB";
		private const string RegPasswordC = "PasswordC";
		#endregion

		#region プロパティ
		public CorrectionDataSourceVRSDefine.Company Company { get; set; }
		/// <summary>
		/// The property names differ from the stored names: PortTypeA is saved as "PortA" and
		/// DataFormatA as "TypeA". Renaming those constants would leave values saved earlier
		/// unread.
		/// </summary>
		public CorrectionDataSourceVRSDefine.Port PortTypeA { get; set; }
		public CorrectionDataSourceVRSDefine.Port PortTypeB { get; set; }
		public CorrectionDataSourceVRSDefine.Port PortTypeC { get; set; }
		public CorrectionDataSourceVRSDefine.Type DataFormatA { get; set; }
		public CorrectionDataSourceVRSDefine.Type DataFormatB { get; set; }
		public CorrectionDataSourceVRSDefine.Type DataFormatC { get; set; }
		public string UserIDA { get; set; }
		public string UserIDB { get; set; }
		public string UserIDC { get; set; }
		public string PasswordA { get; set; }
		public string PasswordB { get; set; }
		public string PasswordC { get; set; }
		#endregion
		/// <summary>
		/// Each of the thirteen values is read by its own call, and the enum values take their
		/// defaults from DefaultValue.
		/// </summary>
		public void Read()
		{
			Company = Common.RegistryMgr.GetValue(RegKeyName, RegCompany, DefaultValue.Company);
			PortTypeA = Common.RegistryMgr.GetValue(RegKeyName, RegPortA, DefaultValue.PortA);
			PortTypeB = Common.RegistryMgr.GetValue(RegKeyName, RegPortB, DefaultValue.PortB);
			PortTypeC = Common.RegistryMgr.GetValue(RegKeyName, RegPortC, DefaultValue.PortC);
			DataFormatA = Common.RegistryMgr.GetValue(RegKeyName, RegTypeA, DefaultValue.TypeA);
			DataFormatB = Common.RegistryMgr.GetValue(RegKeyName, RegTypeB, DefaultValue.TypeB);
			DataFormatC = Common.RegistryMgr.GetValue(RegKeyName, RegTypeC, DefaultValue.TypeC);
			// User IDs and passwords default to an empty string, not to a DefaultValue entry.
			UserIDA = Common.RegistryMgr.GetValue(RegKeyName, RegUserIDA, string.Empty);
			UserIDB = Common.RegistryMgr.GetValue(RegKeyName, RegUserIDB, string.Empty);
			UserIDC = Common.RegistryMgr.GetValue(RegKeyName, RegUserIDC, string.Empty);
			PasswordA = Common.RegistryMgr.GetValue(RegKeyName, RegPasswordA, string.Empty);
			PasswordB = Common.RegistryMgr.GetValue(RegKeyName, RegPasswordB, string.Empty);
			PasswordC = Common.RegistryMgr.GetValue(RegKeyName, RegPasswordC, string.Empty);
		}
		/// <summary>
		/// This saves the same thirteen values under the same names that Read uses.
		/// </summary>
		public void Write()
		{
			Common.RegistryMgr.SetValue(RegKeyName, RegCompany, Company, DefaultValue.Company);
			Common.RegistryMgr.SetValue(RegKeyName, RegPortA, PortTypeA, DefaultValue.PortA);
			Common.RegistryMgr.SetValue(RegKeyName, RegPortB, PortTypeB, DefaultValue.PortB);
			Common.RegistryMgr.SetValue(RegKeyName, RegPortC, PortTypeC, DefaultValue.PortC);
			Common.RegistryMgr.SetValue(RegKeyName, RegTypeA, DataFormatA, DefaultValue.TypeA);
			Common.RegistryMgr.SetValue(RegKeyName, RegTypeB, DataFormatB, DefaultValue.TypeB);
			Common.RegistryMgr.SetValue(RegKeyName, RegTypeC, DataFormatC, DefaultValue.TypeC);
			// The string values use the SetValue overload that takes no default argument, unlike
			// the enum values above.
			Common.RegistryMgr.SetValue(RegKeyName, RegUserIDA, UserIDA);
			Common.RegistryMgr.SetValue(RegKeyName, RegUserIDB, UserIDB);
			Common.RegistryMgr.SetValue(RegKeyName, RegUserIDC, UserIDC);
			Common.RegistryMgr.SetValue(RegKeyName, RegPasswordA, PasswordA);
			Common.RegistryMgr.SetValue(RegKeyName, RegPasswordB, PasswordB);
			Common.RegistryMgr.SetValue(RegKeyName, RegPasswordC, PasswordC);
		}
		private class DefaultValue
		{
			/// <summary>
			/// Slot A defaults to Port5001 with TJ_VRS_CMRx. Slots B and C both default to Port2101
			/// but with different data formats.
			/// </summary>
			public static readonly CorrectionDataSourceVRSDefine.Company Company = CorrectionDataSourceVRSDefine.Company.TerasatJapan;
			public static readonly CorrectionDataSourceVRSDefine.Port PortA = CorrectionDataSourceVRSDefine.Port.Port5001;
			public static readonly CorrectionDataSourceVRSDefine.Port PortB = CorrectionDataSourceVRSDefine.Port.Port2101;
			public static readonly CorrectionDataSourceVRSDefine.Port PortC = CorrectionDataSourceVRSDefine.Port.Port2101;
			public static readonly CorrectionDataSourceVRSDefine.Type TypeA = CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMRx;
			public static readonly CorrectionDataSourceVRSDefine.Type TypeB = CorrectionDataSourceVRSDefine.Type.JVR30G;
			public static readonly CorrectionDataSourceVRSDefine.Type TypeC = CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_CMR_X;
		}
	}
}
