/*
 * Stores typed settings through DbRegistry and addresses each setting by a path built from
 * RegistryRoot and a key, plus an entry name. RegistryMgr maps each supported type to a stored
 * form: class types are stored as they are, enums, int and bool as int, and Distance, double,
 * Angle, Pressure and Temperature as their own type. Any other value type yields the default on
 * read and false on write. Initialize must supply a connection before the overloads without a
 * DBConnection argument do anything, because every path checks for a null connection and falls
 * back to the default or false. Writes that take a default remove the entry when the value equals
 * that default, so an absent entry reads back as the default. RegistryDistance and RegistryAngle
 * store values as unit-formatted strings under an entry name suffixed per unit.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// レジストリの管理クラスです。
	/// </summary>
	public static class RegistryMgr {
		/// <summary>
		/// Prefix combined with every key. While it is empty, Path.Combine returns the key as
		/// given.
		/// </summary>
		static private string m_RegistryRoot = String.Empty;

		/// <summary>
		/// レジストリのルート名を取得します。
		/// </summary>
		public static string RegistryRoot {
			get { return m_RegistryRoot; }
			set { m_RegistryRoot = value; }
		}

		/// <summary>
		/// 指定されたキー、エントリの取得(返値が変数)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="defaultValue">デフォルト値</param>
		/// <returns>取得値</returns>
		public static T GetValue<T>(string key, string entry, T defaultValue) {
			// Uses the connection set by Initialize; without one, defaultValue comes back.
			return GetValue<T>(DBConnection, key, entry, defaultValue);
		}

		/// <summary>
		/// Reads under RegistryRoot with the given connection. The type checks below decide which
		/// stored type the entry is read as.
		/// </summary>
		public static T GetValue<T>(DBConnection dbConnection, string key, string entry, T defaultValue) {
			string rootPath = RegistryMgr.RegistryRoot;

			Type type = typeof(T);
			// Reference types, including string and object, skip all conversion.
			if (type.IsClass == true) {
				return GetValueMain<T>(dbConnection, rootPath, key, entry, defaultValue);
			}
			else {
				// Enums are value types stored as their int value, so an enum member with value 2
				// is saved and read as 2.
				if (type.IsEnum == true) {
					return GetValueAsInt<T>(dbConnection, rootPath, key, entry, defaultValue);
				}
				if (type == typeof(int)) {
					return GetValueAsInt<T>(dbConnection, rootPath, key, entry, defaultValue);
				}
				if (type == typeof(Distance)) {
					Distance defDistance = Util.Convert<T, Distance>(defaultValue);
					// The default goes into Distance, the stored value comes out as Distance, and
					// Util.Convert maps it back to T.
					return Util.Convert<Distance, T>(GetValueAs<Distance>(dbConnection, rootPath, key, entry, defDistance));
				}
				if (type == typeof(double)) {
					double def = Util.Convert<T, double>(defaultValue);
					return Util.Convert<double, T>(GetValueAs<double>(dbConnection, rootPath, key, entry, def));
				}
				if (type == typeof(Angle)) {
					Angle defAngle = Util.Convert<T, Angle>(defaultValue);
					return Util.Convert<Angle, T>(GetValueAs<Angle>(dbConnection, rootPath, key, entry, defAngle));
				}
				if (type == typeof(Pressure)) {
					Pressure defPressure = Util.Convert<T, Pressure>(defaultValue);
					return Util.Convert<Pressure, T>(GetValueAs<Pressure>(dbConnection, rootPath, key, entry, defPressure));
				}
				if (type == typeof(Temperature)) {
					Temperature defTemp = Util.Convert<T, Temperature>(defaultValue);
					return Util.Convert<Temperature, T>(GetValueAs<Temperature>(dbConnection, rootPath, key, entry, defTemp));
				}
				if (type == typeof(bool)) {
					// bool is stored as an int through Util.BoolToInt and read back through
					// Util.IntToBool, and the default goes through the same mapping.
					int defVal = Util.BoolToInt(Util.Convert<T, bool>(defaultValue));
					return Util.Convert<bool, T>(Util.IntToBool(GetValueAsInt<int>(dbConnection, rootPath, key, entry, defVal)));
				}
			}
			// Value types not listed above, such as long or float, are never read, and the
			// caller's default is returned.
			return defaultValue;
		}

		private static T GetValueMain<T>(DBConnection dbConnection, string rootPath, string key, string entry, T defaultValue) {
			object returnValue = defaultValue;

			// Path.Combine returns the key alone when the key is rooted, and throws
			// ArgumentNullException when either part is null.
			string fullPath = Path.Combine(rootPath, key);
			// Only an empty root together with an empty key gives an empty path, and then nothing
			// is read.
			if( !String.IsNullOrEmpty(fullPath) ) {
				return( GetValueEx<T>(dbConnection, fullPath, entry, defaultValue) );
			}
			return (T)returnValue;
		}
		private static T GetValueAsInt<T>(DBConnection dbConnection, string rootPath, string key, string entry, T defaultValue) {
			// The default goes through int as well, so the lookup works on int and the result is
			// converted back to T.
			int defInt = Util.Convert<T, int>(defaultValue);
			return Util.Convert<int, T>(GetValueMain<int>(dbConnection, rootPath, key, entry, defInt));
		}
		/// <summary>
		/// Passes straight to GetValueMain for double and the measurement types.
		/// </summary>
		private static T GetValueAs<T>(DBConnection dbConnection, string rootPath, string key, string entry, T defaultValue) {
			return GetValueMain<T>(dbConnection, rootPath, key, entry, defaultValue);
		}

		/// <summary>
		/// 指定されたキー、エントリに文字列や数値データを設定します。
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="data">エントリの値</param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static bool SetValue<T>(string key, string entry, T data, T defaultValue) {
			// Uses the connection set by Initialize, and returns false when none is set.
			return SetValue<T>(DBConnection, key, entry, data, defaultValue);
		}
		/// <summary>
		/// Mirrors the type routing of GetValue&lt;T&gt;, so a value is written in the same stored
		/// form it will be read back in.
		/// </summary>
		public static bool SetValue<T>(DBConnection dbConnection, string key, string entry, T data, T defaultValue) {
			string rootPath = RegistryMgr.RegistryRoot;

			Type type = typeof(T);
			if (type.IsClass == true) {
				return SetValueMain<T>(dbConnection, rootPath, key, entry, data, defaultValue);
			}
			else {
				if (type.IsEnum == true) {
					return SetValueAsInt<T>(dbConnection, rootPath, key, entry, data, defaultValue);
				}
				if (type == typeof(int)) {
					return SetValueAsInt<T>(dbConnection, rootPath, key, entry, data, defaultValue);
				}
				if (type == typeof(Distance)) {
					Distance distance = Util.Convert<T, Distance>(data);
					return SetValueAs<Distance>(dbConnection, rootPath, key, entry, distance, Util.Convert<T, Distance>(defaultValue));
				}
				if (type == typeof(double)) {
					double value = Util.Convert<T, double>(data);
					return SetValueAs<double>(dbConnection, rootPath, key, entry, value, Util.Convert<T, double>(defaultValue));
				}
				if (type == typeof(Angle)) {
					Angle angle = Util.Convert<T, Angle>(data);
					return SetValueAs<Angle>(dbConnection, rootPath, key, entry, angle, Util.Convert<T, Angle>(defaultValue));
				}
				if (type == typeof(Pressure)) {
					Pressure pressure = Util.Convert<T, Pressure>(data);
					return SetValueAs<Pressure>(dbConnection, rootPath, key, entry, pressure, Util.Convert<T, Pressure>(defaultValue));
				}
				if (type == typeof(Temperature)) {
					Temperature temperature = Util.Convert<T, Temperature>(data);
					return SetValueAs<Temperature>(dbConnection, rootPath, key, entry, temperature, Util.Convert<T, Temperature>(defaultValue));
				}
				if (type == typeof(bool)) {
					int val1 = Util.BoolToInt(Util.Convert<T, bool>(data));
					int val2 = Util.BoolToInt(Util.Convert<T, bool>(defaultValue));
					// Both data and default are mapped to int before the default-aware write.
					return SetValueMain<int>(dbConnection, rootPath, key, entry, val1, val2);
				}
			}
			// Unsupported value types are not written, and the method reports false.
			return false;
		}

		private static bool SetValueMain<T>(DBConnection dbConnection, string rootPath, string key, string entry, T data, T defaultValue) {
			string fullPath = Path.Combine(rootPath, key);
			if( !String.IsNullOrEmpty(fullPath) ) {
				// An empty combined path gives false without reaching storage.
				return( SetValueEx<T>(dbConnection, fullPath, entry, data, defaultValue) );
			}
			return( false );
		}
		private static bool SetValueAsInt<T>(DBConnection dbConnection, string rootPath, string key, string entry, T data, T defaultValue) {
			// Both data and default become int, so the default check in SetValueEx compares ints.
			int intData = Util.Convert<T, int>(data);
			int defInt = Util.Convert<T, int>(defaultValue);
			return SetValueMain<int>(dbConnection, rootPath, key, entry, intData, defInt);
		}
		private static bool SetValueAs<T>(DBConnection dbConnection, string rootPath, string key, string entry, T data, T defaultValue) {
			return SetValueMain<T>(dbConnection, rootPath, key, entry, data, defaultValue);
		}

		/// <summary>
		/// 文字列を取得
		/// </summary>
		public static object GetValue(string key, string entry) {
			// The default is null, so a missing entry or a missing connection yields null.
			return( GetValue<object>(key, entry, (object)null ) );
		}
		public static object GetValue(string key, string entry, object defaultValue) {
			return( GetValue<object>(key, entry, defaultValue) );
		}

		/// <summary>
		/// 文字列を設定
		/// </summary>
		public static bool SetValue(string key, string entry, object data) {
			// Goes to the three-argument SetValue<T>, which has no default, so this overload never
			// deletes an entry for matching a default.
			return( SetValue<object>(key, entry, data) );
		}

		/// <summary>
		/// キー名とエントリ名を元に削除を行います。
		/// </summary>
		/// <param name="key"></param>
		/// <param name="entry"></param>
		public static void DeleteValue(string key, string entry) {
			string fullPath = Path.Combine(RegistryRoot, key);
			// Returns nothing, so a missing connection or an empty path goes unnoticed by the
			// caller.
			DeletelValue(DBConnection, fullPath, entry);
		}

		/// <summary>
		/// キー名を元に、子にあるキー名を取得します。
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static List<string> GetKeys(string key) {
			string fullPath = Path.Combine(RegistryRoot, key);
			// Returns null, not an empty list, when no connection is set or the combined path is
			// empty.
			return GetKeys(DBConnection, fullPath);
		}

		/// <summary>
		/// キー名を元に、その下にあるキー名の削除を行います。
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static bool DeleteKeys(string key) {
			string fullPath = Path.Combine(RegistryRoot, key);
			return DeleteKeys(DBConnection, fullPath);
		}

		/// <summary>
		/// The Ex forms take the connection explicitly instead of the one from Initialize, but
		/// still prefix RegistryRoot.
		/// </summary>
		public static void DeleteValueEx(DBConnection dbConnection, string key, string entry) {
			string fullPath = Path.Combine(RegistryRoot, key);
			DeletelValue(dbConnection, fullPath, entry);
		}

		public static List<string> GetKeysEx(DBConnection dbConnection, string key) {
			string fullPath = Path.Combine(RegistryRoot, key);
			return GetKeys(dbConnection, fullPath);
		}

		public static bool DeleteKeysEx(DBConnection dbConnection, string key) {
			string fullPath = Path.Combine(RegistryRoot, key);
			return DeleteKeys(dbConnection, fullPath);
		}



		/// <summary>
		/// Default connection for the overloads without a DBConnection argument. Only Initialize
		/// sets it.
		/// </summary>
		private static DBConnection DBConnection { get; set; }

		#region:private static T GetValueEx<T>( DBConnection dbConnection, String fullPath, String entry, T defaultValue )
		// -------
		private static T GetValueEx<T>(DBConnection dbConnection, String fullPath, String entry, T defaultValue) {
			// Each read builds a new DbRegistry for the path. A null connection or an empty path
			// returns the default without touching storage.
			if( dbConnection != null && !String.IsNullOrEmpty(fullPath) ) {
				return( new DbRegistry(dbConnection, fullPath).GetValue<T>(entry, defaultValue) );
			}
			return( defaultValue );
		}
		#endregion

		#region:private static bool SetValueEx<T>( DBConnection dbConnection, String fullPath, String entry, T data, [T defaultValue]  )
		// -------
		private static bool SetValueEx<T>(DBConnection dbConnection, String fullPath, String entry, T data, T defaultValue) {
			if( dbConnection != null && !String.IsNullOrEmpty(fullPath) ) {
				// A null value neither writes nor deletes anything, but the method still returns
				// true.
				if ((object)data == null) {
					if ((object)GetValueEx<T>(dbConnection, fullPath, entry, data) != null) {
					}
				}
				// 追加or更新
				else if (dbConnection != null && !String.IsNullOrEmpty(fullPath)) {
					bool isExist = false;
					// isExist reports whether the entry is stored, which a comparison of values
					// alone cannot tell.
					T storedItem = new DbRegistry(dbConnection, fullPath).GetValue<T>(entry, defaultValue, ref isExist);
					// A value equal to the default is kept by its absence. With default 10 and
					// data 10, a stored 15 is deleted, so later reads return 10 from the default.
					// If nothing is stored, nothing happens.
					if (Compare<T>(data, defaultValue)) {
						// Defaultと同じ場合
						if (isExist == true) {
							// 値が存在していた場合は削除する
							DbRegistry dbRegistry = new DbRegistry(dbConnection, fullPath);
							dbRegistry.DeleteValue(entry);
						}
					}
					else {
						// Otherwise the entry is written only when it is missing or holds a
						// different value, so saving the same value again causes no write.
						if (Compare<T>(storedItem, data)) {
							// 一致する場合
							if (isExist == false) {
								// 値が存在していない場合は、値を書き込む
								DbRegistry dbRegistry = new DbRegistry(dbConnection, fullPath);
								dbRegistry.SetValue<T>(entry, data);
							}
						}
						else {
							// 一致しない場合は、値を書き込む
							DbRegistry dbRegistry = new DbRegistry(dbConnection, fullPath);
							dbRegistry.SetValue<T>(entry, data);
						}
					}
				}
				// true means a connection and a path were available, not that anything was
				// written.
				return true;
			}
			return( false );
		}
		/// <summary>
		/// A write without a default never deletes; it only adds or updates.
		/// </summary>
		private static bool SetValueEx<T>(DBConnection dbConnection, String fullPath, String entry, T data) {
			if( dbConnection != null && !String.IsNullOrEmpty(fullPath) ) {
				if ((object)data == null) {
					if ((object)GetValueEx<T>(dbConnection, fullPath, entry, data) != null) {
					}
				}
				// 追加or更新
				else if (dbConnection != null && !String.IsNullOrEmpty(fullPath)) {
					bool isExist = false;
					// The stored value is read with default(T) and compared. For string that
					// default is null, which Compare treats as unequal, so a missing string entry
					// is always written.
					T storedItem = new DbRegistry(dbConnection, fullPath).GetValue<T>(entry, default(T), ref isExist);
					if (Compare<T>(storedItem, data)) {
						// 一致する場合
						if (isExist == false) {
							// 値が存在していない場合は、値を書き込む
							DbRegistry dbRegistry = new DbRegistry(dbConnection, fullPath);
							dbRegistry.SetValue<T>(entry, data);
						}
					}
					else {
						// 一致しない場合は、値を書き込む
						DbRegistry dbRegistry = new DbRegistry(dbConnection, fullPath);
						dbRegistry.SetValue<T>(entry, data);
					}
				}
				return true;
			}
			return( false );
		}
		#endregion
		#region private static bool Compare<T>(T item1, T item2)
		/// <summary>
		/// 2つの値が一致するかを比較します。
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="item1"></param>
		/// <param name="item2"></param>
		/// <returns></returns>
		static private bool Compare<T>(T item1, T item2) {
			// If either side is null they count as unequal, so two nulls also count as different.
			object v1 = item1;
			object v2 = item2;
			if (v1 == null || v2 == null)
				return false;
			// A user-defined struct such as Pressure is not a primitive and reports
			// TypeCode.Object, so it reaches the type checks below. Enums and bool never arrive
			// here because callers convert them to int first.
			TypeCode code = Type.GetTypeCode(typeof(T));
			switch (code) {
				case TypeCode.Int32:
					int int1 = Util.Convert<T, int>(item1);
					int int2 = Util.Convert<T, int>(item2);
					return int1 == int2;
				case TypeCode.Double:
					double dbl1 = Util.Convert<T, double>(item1);
					double dbl2 = Util.Convert<T, double>(item2);
					return dbl1 == dbl2;
				case TypeCode.String:
					string str1 = Util.Convert<T, string>(item1);
					string str2 = Util.Convert<T, string>(item2);
					return str1 == str2;
			}
			Type type = typeof(T);
			// Each measurement type compares with its own ==, which for Pressure is exact double
			// equality.
			if (type == typeof(Distance)) {
				Distance dist1 = Util.Convert<T, Distance>(item1);
				Distance dist2 = Util.Convert<T, Distance>(item2);
				return dist1 == dist2;
			}
			else if (type == typeof(Angle)) {
				Angle ang1 = Util.Convert<T, Angle>(item1);
				Angle ang2 = Util.Convert<T, Angle>(item2);
				return ang1 == ang2;
			}
			else if (type == typeof(Temperature)) {
				Temperature temp1 = Util.Convert<T, Temperature>(item1);
				Temperature temp2 = Util.Convert<T, Temperature>(item2);
				return temp1 == temp2;
			}
			else if (type == typeof(Pressure)) {
				Pressure press1 = Util.Convert<T, Pressure>(item1);
				Pressure press2 = Util.Convert<T, Pressure>(item2);
				return press1 == press2;
			}
			// Other types, including object and any class other than string, never compare equal,
			// so SetValueEx always writes them.
			return false;
		}
		#endregion

		/// <summary>
		/// 指定されたキー、エントリに文字列データを設定します。
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="data">エントリの値</param>
		/// <returns></returns>
		public static bool SetValue<T>(string key, string entry, T data) {
			// Uses the connection set by Initialize. This form has no default, so nothing is
			// deleted.
			return( SetValue<T>(DBConnection, key, entry, data) );
		}
		public static bool SetValue<T>(DBConnection dbConnection, string key, string entry, T data) {
			string rootPath = RegistryMgr.RegistryRoot;

			// Same type routing as the default-aware SetValue<T>, so both forms store a type the
			// same way.
			Type type = typeof(T);
			if (type.IsClass == true) {
				return SetValueMain<T>(dbConnection, rootPath, key, entry, data);
			}
			else {
				if (type.IsEnum == true) {
					return SetValueAsInt<T>(dbConnection, rootPath, key, entry, data);
				}
				if (type == typeof(int)) {
					return SetValueAsInt<T>(dbConnection, rootPath, key, entry, data);
				}
				if (type == typeof(Distance)) {
					Distance distance = Util.Convert<T, Distance>(data);
					return SetValueAs<Distance>(dbConnection, rootPath, key, entry, distance);
				}
				if (type == typeof(double)) {
					double value = Util.Convert<T, double>(data);
					return SetValueAs<double>(dbConnection, rootPath, key, entry, value);
				}
				if (type == typeof(Angle)) {
					Angle angle = Util.Convert<T, Angle>(data);
					return SetValueAs<Angle>(dbConnection, rootPath, key, entry, angle);
				}
				if (type == typeof(Pressure)) {
					Pressure pressure = Util.Convert<T, Pressure>(data);
					return SetValueAs<Pressure>(dbConnection, rootPath, key, entry, pressure);
				}
				if (type == typeof(Temperature)) {
					Temperature temperature = Util.Convert<T, Temperature>(data);
					return SetValueAs<Temperature>(dbConnection, rootPath, key, entry, temperature);
				}
				if (type == typeof(bool)) {
					int val = Util.BoolToInt(Util.Convert<T, bool>(data));
					// bool is stored as the int from Util.BoolToInt, which is the form
					// GetValue<bool> reads back.
					return SetValueMain<int>(dbConnection, rootPath, key, entry, val);
				}
			}
			return false;
		}

		/// <summary>
		/// Same path rule as the default-aware SetValueMain: an empty combined path gives false.
		/// </summary>
		private static bool SetValueMain<T>(DBConnection dbConnection, string rootPath, string key, string entry, T data) {
			string fullPath = Path.Combine(rootPath, key);
			if( !String.IsNullOrEmpty(fullPath) ) {
				return( SetValueEx<T>(dbConnection, fullPath, entry, data) );
			}
			return( false );
		}
		private static bool SetValueAsInt<T>(DBConnection dbConnection, string rootPath, string key, string entry, T data) {
			// Enums and int are written as int, matching GetValueAsInt on the read side.
			int intData = Util.Convert<T, int>(data);
			return SetValueMain<int>(dbConnection, rootPath, key, entry, intData);
		}
		private static bool SetValueAs<T>(DBConnection dbConnection, string rootPath, string key, string entry, T data) {
			return SetValueMain<T>(dbConnection, rootPath, key, entry, data);
		}

		/// <summary>
		/// Once a connection is stored, later calls keep it. A null argument leaves the default
		/// unset, so a later call can still fill it.
		/// </summary>
		public static void Initialize(DBConnection dbConnection, string dbFullPath) {
			if (DBConnection == null) {
				DBConnection = dbConnection;
			}

			if (dbConnection != null && !String.IsNullOrEmpty(dbFullPath)) {
				// Calls OpenReg on the connection passed in even when it was not kept as the
				// default. An empty path skips this step.
				dbConnection.OpenReg(dbFullPath);
			}
		}

		#region:private static bool DeletelValue( DBConnection dbConnection, String fullPath, String entry )
		private static bool DeletelValue(DBConnection dbConnection, String fullPath, String entry) {
			// key, entry が null のとき、keyが存在する場合は削除される
			if( dbConnection != null && !String.IsNullOrEmpty(fullPath) ) {
				DbRegistry dbRegistry = new DbRegistry(dbConnection, fullPath);
				// Returns true once the delete is issued; whether the entry existed is not
				// reported.
				dbRegistry.DeleteValue(entry);
				return( true );
			}
			return( false );
		}
		#endregion
		#region:private static List<String> GetKeys( DBConnection dbConnection, String key)
		// -----------------
		private static List<String> GetKeys(DBConnection dbConnection, String key) {
			if (dbConnection != null && String.IsNullOrEmpty(key) == false) {
				// 対象レジストリの子
				key = Path.Combine(key, "*");
				DbRegistry dbRegistry = new DbRegistry(dbConnection, key);

				return dbRegistry.GetKeys(string.Empty);
			}
			return null;
		}
		#endregion

		#region:private static bool DeleteKeys( DBConnection dbConnection, String key )
		private static bool DeleteKeys(DBConnection dbConnection, String key) {
			// Takes the list from GetKeys and uses each element directly as a DbRegistry path.
			List<String> fullPathes = GetKeys(dbConnection, key);

			if (fullPathes != null) {
				foreach (String path in fullPathes) {
					DbRegistry dbRegistry = new DbRegistry(dbConnection, path);
					// Each child is removed by deleting with an empty entry name on its path.
					dbRegistry.DeleteValue(string.Empty);
				}
				// Returns true even when there were no children, and false only when GetKeys
				// returned null.
				return true;
			}
			return false;
		}
		#endregion
	}

	/// 距離
	public static class RegistryDistance {
		/// <summary>
		/// 指定されたキー、エントリを取得(xml)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="defaultValue">デフォルト値</param>
		/// <param name="keta"></param>
		/// <param name="unit"></param>
		/// <returns>取得値</returns>
		public static Distance GetValue(string key, string entry, Distance defaultValue, double keta, DistanceUnit unit) {
			// The format is the unit letter from GetUnitFormat followed by the digit part from
			// RoundEx.GetRountPrmKeta. The default is turned into text with the same format, so an
			// absent entry parses back like a stored one.
			string format = (
								RegistryDistance.GetUnitFormat(unit)
								+ RoundEx.GetRountPrmKeta(keta)
							);
			string def = defaultValue.ToString(format);
			// Each unit has its own entry: Meter uses the name as given, IFeet adds -I and UFeet
			// adds -U. A value saved for one unit is not read for another.
			string fEntry = entry + RegistryDistance.GetAddKey(unit);
			string value = RegistryMgr.GetValue<string>(key, fEntry, def);
			// An empty string, whether stored or made from the default, reads as
			// Distance.DataEmpty instead of being parsed.
			if (value == null || value.Length == 0) {
				return Distance.DataEmpty;
			}
			// Parse receives the same unit that chose the entry name and format.
			return Distance.Parse(value, unit);
		}
		/// <summary> 指定されたキー、エントリを取得(デフォルト単位:mm) </summary>
		public static Distance GetValue(string key, string entry, Distance defaultValue) {
			// Uses the rounding and unit from ConstantData.
			return( GetValue(key, entry, defaultValue, ConstantData.DistanceCoordinateRound, ConstantData.DistanceUnit) );
		}
		/// <summary> 指定されたキー、エントリを取得(デフォルト単位:mm) </summary>
		public static Distance GetValue(string key, string entry, Distance defaultValue, DistanceUnit unit) {
			return( GetValue(key, entry, defaultValue, ConstantData.DistanceCoordinateRound, unit) );
		}
		/// <summary>
		/// 指定されたキー、エントリに数値データを設定(保存時単位:mm)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="input">エントリの値</param>
		/// <param name="keta">桁数</param>
		/// <param name="unit">単位</param>
		/// <returns></returns>
		public static bool SetValue(string key, string entry, Distance input, double keta, DistanceUnit unit) {
			// The public overloads always add the unit suffix, matching what GetValue reads.
			return( SetValue(key, entry, input, keta, unit, true) );
		}
		/// <summary>
		/// 指定されたキー、エントリに数値データを設定(保存時単位:mm)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="input">エントリの値</param>
		/// <returns></returns>
		public static bool SetValue(string key, string entry, Distance input) {
			return( SetValue(key, entry, input, ConstantData.DistanceCoordinateRound, ConstantData.DistanceUnit, true) );
		}
		/// <summary>
		/// 指定されたキー、エントリに数値データを設定(保存時単位:mm)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="input">エントリの値</param>
		/// <param name="unit">単位</param>
		/// <returns></returns>
		public static bool SetValue(string key, string entry, Distance input, DistanceUnit unit) {
			return( SetValue(key, entry, input, ConstantData.DistanceCoordinateRound, unit, true) );
		}

		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="input">エントリの値</param>
		/// <param name="keta">桁数</param>
		/// <param name="unit">単位</param>
		/// <param name="valueAdd">追加するか</param>
		internal static bool SetValue(string key, string entry, Distance input, double keta, DistanceUnit unit, bool valueAdd) {
			string format = (
								GetUnitFormat(unit)
								+ RoundEx.GetRountPrmKeta(keta)
							);
			string tEntry = entry;
			// With valueAdd false the bare entry name is used, which GetValue reads only for Meter
			// or an unknown unit.
			if ( valueAdd ) {
				tEntry = entry + GetAddKey(unit);
			}

			String	value = input.ToString(format);
			// Uses the SetValue without a default, so the text is written whenever it is missing
			// or differs from what is stored, and it is never deleted.
			return RegistryMgr.SetValue<string>(key, tEntry, value);
		}
		/// <summary>
		/// 単位記憶用文字列取得
		/// </summary>
		/// <param name="unit"></param>
		/// <returns></returns>
		internal static string GetUnitFormat(DistanceUnit unit) {
			switch (unit) {
				case DistanceUnit.Meter:
					return( "M" );
				case DistanceUnit.IFeet:
					return( "I" );
				case DistanceUnit.UFeet:
					return( "U" );
			}
			// An unknown unit formats like Meter.
			return( "M" );
		}
		internal static string GetAddKey(DistanceUnit unit) {
			switch (unit) {
				case DistanceUnit.Meter:
				return(string.Empty);
				case DistanceUnit.IFeet:
				return("-I");
				case DistanceUnit.UFeet:
				return("-U");
			}
			// An unknown unit also shares Meter's bare entry name.
			return( string.Empty );
		}
	}

	/// 角度
	public static class RegistryAngle {
		// 角度
		/// <summary>
		/// 指定されたキー、エントリを取得(デフォルト単位:DMS)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="defaultValue">デフォルト値</param>
		/// <returns>取得値</returns>
		public static Angle GetValue(string key, string entry, Angle defaultValue) {
			// Uses the DMS rounding and the angle unit from ConstantData.
			return( GetValue(key, entry, defaultValue, ConstantData.AngleRoundDMS, ConstantData.AngleUnit) );
		}
		/// <summary>
		/// 指定されたキー、エントリを取得(デフォルト単位:DMS)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <returns>取得値</returns>
		public static Angle GetValue(string key, string entry) {
			// With a DataEmpty default, a missing entry returns DataEmpty.
			return( GetValue(key, entry, Angle.DataEmpty) );
		}
		/// <summary>
		/// 指定されたキー、エントリに数値データを設定(保存時単位:DMS)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="input">エントリの値</param>
		/// <returns></returns>
		public static bool SetValue(string key, string entry, Angle input) {
			return( SetValue(key, entry, input, ConstantData.AngleRoundDMS, ConstantData.AngleUnit, true) );
		}
		/// <summary>
		/// 指定されたキー、エントリを取得(xml)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="defaultValue">デフォルト値</param>
		/// <param name="keta">桁数</param>
		/// <param name="unit">単位</param>
		/// <returns>取得値</returns>
		private static Angle GetValue(string key, string entry, Angle defaultValue, double keta, AngleUnit unit) {
			string def = string.Empty;
			// A DataEmpty default becomes an empty string, which makes a missing entry read as
			// DataEmpty below.
			if ( defaultValue != Angle.DataEmpty ) {
				// Only Gon and Mil are formatted with a unit letter. DMS, Degree and any other
				// unit become DMS text from RoundEx.ToStringDMS, as in SetValue.
				switch (unit) {
					case AngleUnit.Gon:	// gon
					case AngleUnit.Mil:	// mil
						string format = RegistryAngle.GetUnitFormat(unit) + RoundEx.GetRountPrmKeta(keta);
						def = defaultValue.ToString(format);
						break;
					default:
						def = RoundEx.ToStringDMS(defaultValue, keta);
						break;
				}
			}
			else {
				def = string.Empty;
			}

			// DMS and Degree share the bare entry name, Gon adds -G and Mil adds -M.
			string fEntry = entry + RegistryAngle.GetAddKey(unit);
			string value = RegistryMgr.GetValue<string>(key, fEntry, def);
			if (value == null || value.Length == 0) {
				return Angle.DataEmpty;
			}

			return Angle.Parse(value, unit);
		}
		/// <summary>
		/// 指定されたキー、エントリに数値データを設定(xml)
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		/// <param name="input">エントリの値</param>
		/// <param name="keta">桁数</param>
		/// <param name="unit">単位</param>
		/// <param name="valueAdd">追加するか</param>
		internal static bool SetValue(string key, string entry, Angle input, double keta, AngleUnit unit, bool valueAdd) {
			string value = string.Empty;
			// Must produce the same text form as GetValue's default for the same unit, because
			// Angle.Parse reads both.
			switch (unit) {
				case AngleUnit.Gon:	// gon
				case AngleUnit.Mil:	// mil
					string format = GetUnitFormat(unit) + RoundEx.GetRountPrmKeta(keta);
					value = input.ToString(format);
					break;
				default:
					value = RoundEx.ToStringDMS(input, keta);
					break;
			}

			string tEntry = entry;
			if ( valueAdd ) {
				tEntry = entry + RegistryAngle.GetAddKey(unit);
			}

			// Written without a default, so the entry is kept even when it equals the default
			// angle.
			return RegistryMgr.SetValue<string>(key, tEntry, value);
		}
		/// <summary>
		/// 単位記憶用文字列取得
		/// </summary>
		/// <param name="unit"></param>
		/// <returns></returns>
		internal static string GetUnitFormat(AngleUnit unit) {
			switch(unit) {
				case AngleUnit.DMS:
				case AngleUnit.Degree:
					return( "D" );
				case AngleUnit.Gon:
					return( "G" );
				case AngleUnit.Mil:
					return( "M" );
			}
			// An unknown unit falls back to the degree letter.
			return( "D" );
		}
		internal static string GetAddKey(AngleUnit unit) {
			switch(unit) {
				case AngleUnit.DMS:
				case AngleUnit.Degree:
					return "";
				case AngleUnit.Gon:
					return( "-G" );
				case AngleUnit.Mil:
					return( "-M" );
			}
			return "";
		}
	}
}
