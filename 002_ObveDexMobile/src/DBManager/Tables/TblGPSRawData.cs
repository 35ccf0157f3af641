/*
 * Maps one row of the GPSRawData table onto an object: every column has a private backing field
 * and a public property, and each property setter raises the inherited Modified flag only when the
 * new value differs from the stored one. The static members create a throwaway instance and pass
 * SQL text, keys or search strings to the generic routines inherited from BaseTables. The instance
 * methods UpdateToDB, AddToDB and DeleteFromDB act on the current row. The override methods
 * declare command parameters, bind field values to them, load fields from a reader and store the
 * generated key after an insert. The same column list is spelled out in the INSERT and UPDATE
 * text, the parameter declarations, the data binding, the reader and the CREATE TABLE builder, so
 * a column change has to be made in all of them.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
	/// <summary>
	/// Row object for GPSRawData. The base constructor receives the table name and the key column
	/// GPSRawID, which the reader also passes back in as KeyName on every column lookup.
	/// </summary>
	internal class TblGPSRawData : BaseTables
	{
		/// <summary>
		/// Primary key. It is filled by OnReadFromDB or by OnSetupLastIndentity after an insert, is
		/// left out of the INSERT column list, and must be greater than zero before the instance
		/// DeleteFromDB does anything.
		/// </summary>
		private int gPSRawIDField;
		private int pointIDField;
		/// <summary>
		/// Latitude and longitude are held as Angle values but are declared as Double parameters
		/// and columns. SqlTool.SetAngle and SqlTool.GetAngle do the conversion in both directions.
		/// </summary>
		private Angle latitudeField;
		private Angle longitudeField;
		/// <summary>
		/// Height held as a Distance. It is written with SqlTool.SetDistance and read with
		/// SqlTool.GetDistance, like the other Distance fields below.
		/// </summary>
		private Distance wgsHgtField;
		/// <summary>
		/// Nullable counts and ids such as this one are read back with GetIntNull, so a database
		/// NULL comes back as a null value instead of a number.
		/// </summary>
		private int? numSatelliteField;
		/// <summary>
		/// Measurement time. It is bound with SetDateTime, and it is one of the two columns, with
		/// PointID, whose parameter and column declarations pass no trailing flag.
		/// </summary>
		private DateTime msrDateField;
		private int? coordIDField;
		/// <summary>
		/// Non-nullable here, but the AntennaID parameter and column are declared with the true
		/// flag. The reader uses GetInt rather than GetIntNull for it.
		/// </summary>
		private int antennaIDField;
		private Distance antennaHeightField;
		private Distance antennaTotalHeightField;
		/// <summary>
		/// The nullable double fields are bound through SetObject. A null value is boxed by C# as a
		/// null reference before SetObject receives it.
		/// </summary>
		private double? rmsField;
		private double? pdopField;
		private double? hdopField;
		private double? vdopField;
		private int pointTypeField;
		private int? epocNumField;
		private int? satelliteGField;
		private int? satelliteJField;
		private int? satelliteRField;
		private int? satelliteEField;
		private int? satelliteCField;
		private int receiverIDField;
		/// <summary>
		/// Free text read with GetString and bound as a String parameter. It is the only string
		/// column of the row.
		/// </summary>
		private string receiverNameField;
		/// <summary>
		/// Bound and created as a Bit column, and read back with GetBool.
		/// </summary>
		private bool enableL5Field;
		private int elevationMaskField;
		private int minSVsField;
		private int gNSSTypeField;
		private int? rTKBaseIDField;
		/// <summary>
		/// The six VCV fields are each stored in their own nullable Double column and appear in
		/// every column list, including GetColumnItems.
		/// </summary>
		private double? vCVxxField;
		private double? vCVxyField;
		private double? vCVxzField;
		private double? vCVyyField;
		private double? vCVyzField;
		private double? vCVzzField;
		/// <summary>
		/// AlignmentStatus and MotionState are the only columns whose parameter and column
		/// declarations pass false as the trailing flag.
		/// </summary>
		private int alignmentStatusField;
		private double? velocityHeadingField;
		private double? velocityHorizontalField;
		private double? velocityVerticalField;
		private int motionStateField;
		private double? tiltPitchField;
		private double? tiltRollField;
		private double? tiltYawField;
		private double? tiltPitchPrecisionField;
		private double? tiltRollPrecisionField;
		private double? tiltYawPrecisionField;
		/// <summary>
		/// Second set of position fields. GroundLatitude, GroundLongitude and GroundWgsHgt use the
		/// same Angle and Distance conversions as Latitude, Longitude and WgsHgt.
		/// </summary>
		private Angle groundLatitudeField;
		private Angle groundLongitudeField;
		private Distance groundWgsHgtField;
		/// <summary>
		/// Last column in every list. Its parameter and column declarations pass true like most
		/// others, and it is read with GetIntNull.
		/// </summary>
		private int? stationIDField;

		/// <summary>
		/// Only some fields are set here. Every other field keeps its C# default: zero for int,
		/// null for nullable types and string, false for bool. A new instance therefore has key 0,
		/// which the instance DeleteFromDB refuses to act on.
		/// </summary>
		public TblGPSRawData() : base("GPSRawData", "GPSRawID")
		{
			gPSRawIDField = 0;
			pointIDField = 0;

			// Latitude and longitude start as Angle.DataEmpty. The ground coordinates and the
			// Distance fields are left at their type defaults.
			latitudeField = Angle.DataEmpty;
			longitudeField = Angle.DataEmpty;

			numSatelliteField = new int?();
			// new DateTime() equals DateTime.MinValue, so an unset measurement time is written
			// with that value.
			msrDateField = new DateTime();
			coordIDField = new int?();

			rmsField = new double?();

			epocNumField = new int?();

			rTKBaseIDField = new int?();
			gNSSTypeField = 0;
			stationIDField = new int?();
		}

		/// <summary>
		/// The setter is internal, unlike the other setters. Code outside the assembly can read the
		/// key but cannot assign it.
		/// </summary>
		public int GPSRawID
		{
			get { return gPSRawIDField; }
			internal set
			{
				// This compare-then-assign pattern is repeated in every setter below. Assigning
				// the value already stored leaves Modified untouched, and any real change sets it
				// to true. Nothing in this class sets it back to false except OnReadFromDB.
				if (gPSRawIDField != value)
				{
					gPSRawIDField = value;
					Modified = true;
				}
			}
		}

		public int PointID
		{
			get { return pointIDField; }
			set
			{
				if (pointIDField != value)
				{
					pointIDField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// The change test relies on the != operator of Angle. Whatever that operator counts as
		/// different decides whether Modified is raised.
		/// </summary>
		public Angle Latitude
		{
			get { return latitudeField; }
			set
			{
				if (latitudeField != value)
				{
					latitudeField = value;
					Modified = true;
				}
			}
		}

		public Angle Longitude
		{
			get { return longitudeField; }
			set
			{
				if (longitudeField != value)
				{
					longitudeField = value;
					Modified = true;
				}
			}
		}

		public Distance WgsHgt
		{
			get { return wgsHgtField; }
			set
			{
				if (wgsHgtField != value)
				{
					wgsHgtField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// Nullable comparison follows the C# lifted rules. Null against 5 counts as a change, null
		/// against null does not, and 5 against 5 does not.
		/// </summary>
		public int? NumSatellite
		{
			get { return numSatelliteField; }
			set
			{
				if (numSatelliteField != value)
				{
					numSatelliteField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// DateTime != compares ticks, so two times that differ only by a tick still count as a
		/// change and set Modified.
		/// </summary>
		public DateTime MsrDate
		{
			get { return msrDateField; }
			set
			{
				if (msrDateField != value)
				{
					msrDateField = value;
					Modified = true;
				}
			}
		}

		public int? CoordID
		{
			get { return coordIDField; }
			set
			{
				if (coordIDField != value)
				{
					coordIDField = value;
					Modified = true;
				}
			}
		}

		public int AntennaID
		{
			get { return antennaIDField; }
			set
			{
				if (antennaIDField != value)
				{
					antennaIDField = value;
					Modified = true;
				}
			}
		}

		public Distance AntennaHeight
		{
			get { return antennaHeightField; }
			set
			{
				if (antennaHeightField != value)
				{
					antennaHeightField = value;
					Modified = true;
				}
			}
		}

		public Distance AntennaTotalHeight
		{
			get { return antennaTotalHeightField; }
			set
			{
				if (antennaTotalHeightField != value)
				{
					antennaTotalHeightField = value;
					Modified = true;
				}
			}
		}
    
		/// <summary>
		/// For nullable doubles, NaN != NaN is true in C#, so assigning NaN over a stored NaN still
		/// sets Modified. Null against null does not.
		/// </summary>
		public double? RMS
		{
			get { return rmsField; }
			set
			{
				if (rmsField != value)
				{
					rmsField = value;
					Modified = true;
				}
			}
		}

		public double? PDOP
		{
			get { return pdopField; }
			set
			{
				if (pdopField != value)
				{
					pdopField = value;
					Modified = true;
				}
			}
		}

		public double? HDOP
		{
			get { return hdopField; }
			set
			{
				if (hdopField != value)
				{
					hdopField = value;
					Modified = true;
				}
			}
		}

		public double? VDOP
		{
			get { return vdopField; }
			set
			{
				if (vdopField != value)
				{
					vdopField = value;
					Modified = true;
				}
			}
		}
    
    public int PointType
    {
      get { return pointTypeField; }
      set
      {
        if (pointTypeField != value)
        {
          pointTypeField = value;
          Modified = true;
        }
      }
    }

		public int? EpocNum
		{
			get { return epocNumField; }
			set
			{
				if (epocNumField != value)
				{
					epocNumField = value;
					Modified = true;
				}
			}
		}

		public int? SatelliteG
		{
			get { return satelliteGField; }
			set
			{
				if (satelliteGField != value)
				{
					satelliteGField = value;
					Modified = true;
				}
			}
		}

		public int? SatelliteJ
		{
			get { return satelliteJField; }
			set
			{
				if (satelliteJField != value)
				{
					satelliteJField = value;
					Modified = true;
				}
			}
		}

    public int? SatelliteR
    {
      get { return satelliteRField; }
      set
      {
        if (satelliteRField != value)
        {
          satelliteRField = value;
          Modified = true;
        }
      }
    }

    public int? SatelliteE
    {
      get { return satelliteEField; }
      set
      {
        if (satelliteEField != value)
        {
          satelliteEField = value;
          Modified = true;
        }
      }
    }

    public int? SatelliteC
    {
      get { return satelliteCField; }
      set
      {
        if (satelliteCField != value)
        {
          satelliteCField = value;
          Modified = true;
        }
      }
    }

    public int ReceiverID
		{
			get { return receiverIDField; }
			set
			{
				if (receiverIDField != value)
				{
					receiverIDField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// String != compares contents ordinally. Null and an empty string count as different, so
		/// switching between them sets Modified.
		/// </summary>
		public string ReceiverName
		{
			get { return receiverNameField; }
			set
			{
				if (receiverNameField != value)
				{
					receiverNameField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// A plain bool setter: flipping false to true or back marks the row modified.
		/// </summary>
		public bool EnableL5
		{
			get { return enableL5Field; }
			set
			{
				if (enableL5Field != value)
				{
					enableL5Field = value;
					Modified = true;
				}
			}
		}

		public int ElevationMask
		{
			get { return elevationMaskField; }
			set
			{
				if (elevationMaskField != value)
				{
					elevationMaskField = value;
					Modified = true;
				}
			}
		}

		public int MinSVs
		{
			get { return minSVsField; }
			set
			{
				if (minSVsField != value)
				{
					minSVsField = value;
					Modified = true;
				}
			}
		}

    public int GNSSType
    {
      get { return gNSSTypeField; }
      set
      {
        if (gNSSTypeField != value)
        {
          gNSSTypeField = value;
          Modified = true;
        }
      }
    }

		public int? RTKBaseID
		{
			get { return rTKBaseIDField; }
			set
			{
				if (rTKBaseIDField != value)
				{
					rTKBaseIDField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// The six VCV setters behave like the other nullable double setters: null to a value, a
		/// value to null, or one value to another each set Modified.
		/// </summary>
		public double? VCVxx
		{
			get { return vCVxxField; }
			set
			{
				if (vCVxxField != value)
				{
					vCVxxField = value;
					Modified = true;
				}
			}
		}

		public double? VCVxy
		{
			get { return vCVxyField; }
			set
			{
				if (vCVxyField != value)
				{
					vCVxyField = value;
					Modified = true;
				}
			}
		}

		public double? VCVxz
		{
			get { return vCVxzField; }
			set
			{
				if (vCVxzField != value)
				{
					vCVxzField = value;
					Modified = true;
				}
			}
		}

		public double? VCVyy
		{
			get { return vCVyyField; }
			set
			{
				if (vCVyyField != value)
				{
					vCVyyField = value;
					Modified = true;
				}
			}
		}

		public double? VCVyz
		{
			get { return vCVyzField; }
			set
			{
				if (vCVyzField != value)
				{
					vCVyzField = value;
					Modified = true;
				}
			}
		}

		public double? VCVzz
		{
			get { return vCVzzField; }
			set
			{
				if (vCVzzField != value)
				{
					vCVzzField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// AlignmentStatus is a non-nullable int whose column is declared with the false flag. A
		/// default instance writes 0.
		/// </summary>
		public int AlignmentStatus
		{
			get { return alignmentStatusField; }
			set
			{
				if (alignmentStatusField != value)
				{
					alignmentStatusField = value;
					Modified = true;
				}
			}
		}

		public double? VelocityHeading
		{
			get { return velocityHeadingField; }
			set
			{
				if (velocityHeadingField != value)
				{
					velocityHeadingField = value;
					Modified = true;
				}
			}
		}

		public double? VelocityHorizontal
		{
			get { return velocityHorizontalField; }
			set
			{
				if (velocityHorizontalField != value)
				{
					velocityHorizontalField = value;
					Modified = true;
				}
			}
		}

		public double? VelocityVertical
		{
			get { return velocityVerticalField; }
			set
			{
				if (velocityVerticalField != value)
				{
					velocityVerticalField = value;
					Modified = true;
				}
			}
		}

		/// <summary>
		/// MotionState also writes 0 when never set, because the field is a non-nullable int.
		/// </summary>
		public int MotionState
		{
			get { return motionStateField; }
			set
			{
				if (motionStateField != value)
				{
					motionStateField = value;
					Modified = true;
				}
			}
		}

		public double? TiltPitch
		{
			get { return tiltPitchField; }
			set
			{
				if (tiltPitchField != value)
				{
					tiltPitchField = value;
					Modified = true;
				}
			}
		}

		public double? TiltRoll
		{
			get { return tiltRollField; }
			set
			{
				if (tiltRollField != value)
				{
					tiltRollField = value;
					Modified = true;
				}
			}
		}

		public double? TiltYaw
		{
			get { return tiltYawField; }
			set
			{
				if (tiltYawField != value)
				{
					tiltYawField = value;
					Modified = true;
				}
			}
		}
    
    public double? TiltPitchPrecision
    {
      get { return tiltPitchPrecisionField; }
      set
      {
        if (tiltPitchPrecisionField != value)
        {
          tiltPitchPrecisionField = value;
          Modified = true;
        }
      }
    }

    public double? TiltRollPrecision
    {
      get { return tiltRollPrecisionField; }
      set
      {
        if (tiltRollPrecisionField != value)
        {
          tiltRollPrecisionField = value;
          Modified = true;
        }
      }
    }

    public double? TiltYawPrecision
    {
      get { return tiltYawPrecisionField; }
      set
      {
        if (tiltYawPrecisionField != value)
        {
          tiltYawPrecisionField = value;
          Modified = true;
        }
      }
    }

    /// <summary>
    /// Setting the ground coordinates marks the row modified through the same Angle and Distance
    /// comparisons used by Latitude, Longitude and WgsHgt.
    /// </summary>
    public Angle GroundLatitude
    {
      get { return groundLatitudeField; }
      set
      {
        if (groundLatitudeField != value)
        {
          groundLatitudeField = value;
          Modified = true;
        }
      }
    }

    public Angle GroundLongitude
    {
      get { return groundLongitudeField; }
      set
      {
        if (groundLongitudeField != value)
        {
          groundLongitudeField = value;
          Modified = true;
        }
      }
    }

    public Distance GroundWgsHgt
    {
      get { return groundWgsHgtField; }
      set
      {
        if (groundWgsHgtField != value)
        {
          groundWgsHgtField = value;
          Modified = true;
        }
      }
    }

    /// <summary>
    /// Nullable station id. It is the last property and the last column written on insert and
    /// update.
    /// </summary>
    public int? StationID
    {
      get { return stationIDField; }
      set
      {
        if (stationIDField != value)
        {
          stationIDField = value;
          Modified = true;
        }
      }
    }

    // ====================
    // =====  STATIC  =====
    // ====================

    public static bool AddToDB(DBConnection dbConnection, List<TblGPSRawData> list)
		{
      // The throwaway instance exists only to reach the inherited instance routine. The INSERT
      // text below lists every column except GPSRawID, whose value comes back through
      // OnSetupLastIndentity. The text is built once and handed on together with the whole list.
      TblGPSRawData dummy = new TblGPSRawData();

			/*
			 If you edit these queries, you must check:
			 - indexOf functions inside makeCreateTable-function in SqlCreate.
			 - SetParameters function.
			 - SetDatas function.
			 - reader's indexes in OnReadFromDB function
			 */
      string sqlCommand = "INSERT INTO GPSRawData " +
                          "(PointID, Latitude, Longitude, WgsHgt, NumSatellite, " +
                          "MsrDate, CoordID, AntennaID, AntennaHeight, "+
                          "AntennaTotalHeight, RMS, " +
                          "PDOP, HDOP, VDOP, PointType, " +
                          "EpocNum, SatelliteG, SatelliteJ, " +
                          "SatelliteR, SatelliteE, SatelliteC, " +
                          "ReceiverID, ReceiverName, ElevationMask, MinSVs, EnableL5, " +
                          "GNSSType, RTKBaseID, VCVxx, " +
                          "VCVxy, VCVxz, VCVyy, " +
                          "VCVyz, VCVzz, AlignmentStatus, " +
                          "VelocityHeading, VelocityHorizontal, VelocityVertical, " +
                          "MotionState, TiltPitch, TiltRoll, " +
                          "TiltYaw, TiltPitchPrecision, TiltRollPrecision, " +
                          "TiltYawPrecision, GroundLatitude, GroundLongitude, " +
                          "GroundWgsHgt, StationID) " +
                        "VALUES " +
                          "(@PointID, @Latitude, @Longitude, @WgsHgt, @NumSatellite, " +
                          "@MsrDate, @CoordID, @AntennaID, @AntennaHeight, @AntennaTotalHeight, @RMS, " +
                          "@PDOP, @HDOP, @VDOP, @PointType, " +
                          "@EpocNum, @SatelliteG, @SatelliteJ, " +
                          "@SatelliteR, @SatelliteE, @SatelliteC, " +
                          "@ReceiverID, @ReceiverName, @ElevationMask, @MinSVs, @EnableL5, " +
                          "@GNSSType, @RTKBaseID, @VCVxx, @VCVxy, @VCVxz, @VCVyy, " +
                          "@VCVyz, @VCVzz, @AlignmentStatus, @VelocityHeading, @VelocityHorizontal, " +
                          "@VelocityVertical, @MotionState, @TiltPitch, @TiltRoll, @TiltYaw, " +
                          "@TiltPitchPrecision, @TiltRollPrecision, @TiltYawPrecision, " +
                          "@GroundLatitude, @GroundLongitude, @GroundWgsHgt, " +
                          "@StationID)";

      // Returns whatever the inherited AddToDB reports for the batch. The instance AddToDB reaches
      // this same code through a one-element list.
      return dummy.AddToDB(dbConnection, list, sqlCommand);
		}

    public static bool CopyToDB(DBConnection dbConnection, List<TblGPSRawData> list)
    {
      // A new empty instance is used only to call the inherited copy routine. None of its fields
      // take part.
      TblGPSRawData dummy = new TblGPSRawData();

      // The lambda returns the difference between an item's key and an id, which is zero when they
      // match. For example, key 12 against id 9 gives 3. The static AddToDB and DeleteFromDB
      // method groups are passed in so the routine can insert and delete rows of this table.
      return dummy.CopyToDB(dbConnection, list,
        (item, id) => item.GPSRawID - id,
        AddToDB,
        DeleteFromDB);
    }

    public static TblGPSRawData ReadFromDB(DBConnection dbConnection, int gPSRawID)
		{
			// Loads one row by key through the inherited generic reader. The object returned comes
			// from that routine, not from this throwaway instance.
			TblGPSRawData dummy = new TblGPSRawData();

			return dummy.ReadFromDB<TblGPSRawData>(dbConnection, gPSRawID);
		}

		public static List<TblGPSRawData> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
		{
			// The search and order strings are passed through unchanged to the inherited SearchDB,
			// which returns the matching rows as a list.
			TblGPSRawData dummy = new TblGPSRawData();

			return dummy.SearchDB<TblGPSRawData>(dbConnection, searchCondition, orderCondition);
		}

    public static int Count(DBConnection dbConnection, string searchCondition)
    {
      // Counts rows matching searchCondition through the inherited generic routine.
      TblGPSRawData dummy = new TblGPSRawData();

      return dummy.Count<TblGPSRawData>(dbConnection, searchCondition);
    }

    public static bool DeleteFromDB(DBConnection dbConnection, int gPSRawID)
		{
			// Deletes one row by key. Unlike the instance overload, it applies no
			// greater-than-zero check of its own before calling the inherited routine.
			TblGPSRawData dummy = new TblGPSRawData();

			return dummy.DeleteFromDB<TblGPSRawData>(dbConnection, gPSRawID);
		}

    public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
    {
      // Deletes by a free condition string and returns the int produced by the inherited routine.
      TblGPSRawData dummy = new TblGPSRawData();

      return dummy.DeleteFromDB<TblGPSRawData>(dbConnection, searchCondition);
    }

    public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
    {
      // Returns the GPSRawID values of rows matching the condition. The desc flag is forwarded to
      // the inherited routine unchanged.
      TblGPSRawData dummy = new TblGPSRawData();

      return dummy.GetPrimarykeyList<TblGPSRawData>(dbConnection, searchCondition, desc);
    }
    

    // ========================
    // =====  NONE STATIC  =====
    // ========================

    public bool UpdateToDB(DBConnection dbConnection)
		{
			// Rewrites every non-key column of the row whose GPSRawID matches. The @GPSRawID
			// parameter used in the WHERE clause is the one that OnSetupParameters and
			// OnSetupDatas add only in their isUpdate branch.
			string sqlCommand = "UPDATE GPSRawData SET " +
                          "PointID = @PointID, Latitude = @Latitude, Longitude = @Longitude, WgsHgt = @WgsHgt, NumSatellite = @NumSatellite, " +
                          "MsrDate = @MsrDate, CoordID = @CoordID, AntennaID = @AntennaID, AntennaHeight = @AntennaHeight, " +
                          "AntennaTotalHeight = @AntennaTotalHeight, RMS = @RMS, " +
                          "PDOP = @PDOP, HDOP = @HDOP, VDOP = @VDOP, PointType = @PointType, " +
                          "EpocNum = @EpocNum, SatelliteG = @SatelliteG, SatelliteJ = @SatelliteJ,  " +
                          "SatelliteR = @SatelliteR,  SatelliteE = @SatelliteE, SatelliteC = @SatelliteC, " +
                          "ReceiverID = @ReceiverID, ReceiverName = @ReceiverName, ElevationMask = @ElevationMask, MinSVs = @MinSVs, " +
                          "EnableL5 = @EnableL5, GNSSType = @GNSSType, RTKBaseID = @RTKBaseID, VCVxx = @VCVxx, " +
                          "VCVxy = @VCVxy, VCVxz= @VCVxz, VCVyy = @VCVyy, " +
                          "VCVyz = @VCVyz, VCVzz = @VCVzz, AlignmentStatus= @AlignmentStatus, " +
                          "VelocityHeading = @VelocityHeading, VelocityHorizontal = @VelocityHorizontal, VelocityVertical = @VelocityVertical, " +
                          "MotionState = @MotionState, TiltPitch = @TiltPitch, TiltRoll = @TiltRoll, TiltYaw = @TiltYaw, " +
                          "TiltPitchPrecision = @TiltPitchPrecision, TiltRollPrecision = @TiltRollPrecision, TiltYawPrecision = @TiltYawPrecision, " +
                          "GroundLatitude = @GroundLatitude, GroundLongitude = @GroundLongitude, GroundWgsHgt = @GroundWgsHgt, " +
                          "StationID = @StationID " +
                        "WHERE GPSRawID = @GPSRawID";

			// The inherited UpdateToDB runs the text with this instance's values and returns its
			// result.
			return UpdateToDB(dbConnection, sqlCommand);
		}

		public bool AddToDB(DBConnection dbConnection)
		{
			// With no connection the method returns false without touching the row or the Modified
			// flag.
			if (dbConnection != null)
			{
				// Wraps this row in a one-element list so that single inserts and batch inserts
				// share the static AddToDB and its SQL text.
				List<TblGPSRawData> list = new List<TblGPSRawData>(1);
				list.Add(this);

				return AddToDB(dbConnection, list);
			}

			return false;
		}

		public bool DeleteFromDB(DBConnection dbConnection)
		{
			// Acts only when there is a connection and the key is positive. A row that was never
			// stored keeps key 0 from the constructor and returns false here.
			if (dbConnection != null && gPSRawIDField > 0)
			{
				// Calls the static overload that takes an int key. The key field itself is not
				// changed afterwards.
				bool result = DeleteFromDB(dbConnection, gPSRawIDField);
				// Modified is set whether or not the delete succeeded, and only the delete result
				// is returned.
				Modified = true;
				return result;
			}

			return false;
		}

		// =====  InBaseTables  =====

		protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
		{
			// SetParameters sequence must be same value of SetDatas sequence!!!
			if (isUpdate)
			{
				// The key parameter is declared first and only for updates, because the INSERT
				// text has no @GPSRawID.
				SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int);
			}

			// PointID and MsrDate are declared without the trailing flag that every other
			// parameter passes.
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointID", SqlTool.DBItemType.Int);
			// The Angle and Distance values are declared as Double. SetAngle and SetDistance in
			// OnSetupDatas supply the numbers bound to these parameters.
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Latitude", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Longitude", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WgsHgt", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@NumSatellite", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AntennaID", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AntennaHeight", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AntennaTotalHeight", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RMS", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PDOP", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HDOP", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VDOP", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointType", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EpocNum", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SatelliteG", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SatelliteJ", SqlTool.DBItemType.Int, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SatelliteR", SqlTool.DBItemType.Int, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SatelliteE", SqlTool.DBItemType.Int, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SatelliteC", SqlTool.DBItemType.Int, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ReceiverID", SqlTool.DBItemType.Int, true);
      // ReceiverName is the only String parameter. The nullable id and count parameters around it
      // are Int and carry true.
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ReceiverName", SqlTool.DBItemType.String, true);
			// EnableL5 is declared as Bit, matching the Bit column in GetCreateTable and the
			// GetBool read.
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EnableL5", SqlTool.DBItemType.Bit, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ElevationMask", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MinSVs", SqlTool.DBItemType.Int, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GNSSType", SqlTool.DBItemType.Int, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RTKBaseID", SqlTool.DBItemType.Int, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCVxx", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCVxy", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCVxz", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCVyy", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCVyz", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCVzz", SqlTool.DBItemType.Double, true);
			// AlignmentStatus and, further down, MotionState pass false, matching their column
			// declarations in GetCreateTable.
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AlignmentStatus", SqlTool.DBItemType.Int, false);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VelocityHeading", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VelocityHorizontal", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VelocityVertical", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MotionState", SqlTool.DBItemType.Int, false);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TiltPitch", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TiltRoll", SqlTool.DBItemType.Double, true);
			SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TiltYaw", SqlTool.DBItemType.Double, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TiltPitchPrecision", SqlTool.DBItemType.Double, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TiltRollPrecision", SqlTool.DBItemType.Double, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TiltYawPrecision", SqlTool.DBItemType.Double, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GroundLatitude", SqlTool.DBItemType.Double, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GroundLongitude", SqlTool.DBItemType.Double, true);
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GroundWgsHgt", SqlTool.DBItemType.Double, true);
      // StationID closes the list, in the same position it holds in the INSERT text, the bindings,
      // the reader and the table definition.
      SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int, true);
    }

		/// <summary>
		/// Converts the generic input to this class with TConverter and binds its private fields
		/// directly, not its properties, to the parameters that OnSetupParameters declared. The key
		/// is bound only when isUpdate is true. Angle, Distance and DateTime fields go through
		/// their dedicated SqlTool setters, and the rest through SetObject. The in-code comment
		/// asks that the order here match the parameter declarations.
		/// </summary>
		protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
		{
			// Columns sequence also must be same of SetupParameters!!!
			TblGPSRawData convInput = TConverter<T, TblGPSRawData>(input);

			if (isUpdate)
			{
				// The key value is bound only for updates, where the UPDATE text's WHERE clause
				// uses it.
				SqlTool.SetObject(sqlCommand, "@GPSRawID", convInput.gPSRawIDField);
			}

			SqlTool.SetObject(sqlCommand, "@PointID", convInput.pointIDField);
			// Angle values go through SetAngle rather than SetObject, because the parameters were
			// declared as Double.
			SqlTool.SetAngle(sqlCommand, "@Latitude", convInput.latitudeField);
			SqlTool.SetAngle(sqlCommand, "@Longitude", convInput.longitudeField);
			// Distance values likewise go through SetDistance.
			SqlTool.SetDistance(sqlCommand, "@WgsHgt", convInput.wgsHgtField);
			// A nullable int with no value is boxed to a null reference before SetObject receives
			// it.
			SqlTool.SetObject(sqlCommand, "@NumSatellite", convInput.numSatelliteField);
			// The DateTime field is bound with SetDateTime, so an unset time is sent as
			// DateTime.MinValue.
			SqlTool.SetDateTime(sqlCommand, "@MsrDate", convInput.msrDateField);
			SqlTool.SetObject(sqlCommand, "@CoordID", convInput.coordIDField);
      SqlTool.SetObject(sqlCommand, "@AntennaID", convInput.antennaIDField);
			SqlTool.SetDistance(sqlCommand, "@AntennaHeight", convInput.antennaHeightField);
			SqlTool.SetDistance(sqlCommand, "@AntennaTotalHeight", convInput.antennaTotalHeightField);
			SqlTool.SetObject(sqlCommand, "@RMS", convInput.rmsField);
			SqlTool.SetObject(sqlCommand, "@PDOP", convInput.pdopField);
			SqlTool.SetObject(sqlCommand, "@HDOP", convInput.hdopField);
			SqlTool.SetObject(sqlCommand, "@VDOP", convInput.vdopField);
			SqlTool.SetObject(sqlCommand, "@PointType", convInput.pointTypeField);
			SqlTool.SetObject(sqlCommand, "@EpocNum", convInput.epocNumField);
			SqlTool.SetObject(sqlCommand, "@SatelliteG", convInput.satelliteGField);
			SqlTool.SetObject(sqlCommand, "@SatelliteJ", convInput.satelliteJField);
      SqlTool.SetObject(sqlCommand, "@SatelliteR", convInput.satelliteRField);
      SqlTool.SetObject(sqlCommand, "@SatelliteE", convInput.satelliteEField);
      SqlTool.SetObject(sqlCommand, "@SatelliteC", convInput.satelliteCField);
      SqlTool.SetObject(sqlCommand, "@ReceiverID", convInput.receiverIDField);
      // ReceiverName is passed as it is, so a null string reaches SetObject as null.
      SqlTool.SetObject(sqlCommand, "@ReceiverName", convInput.receiverNameField);
			// The bool field is bound through SetObject into the parameter declared as Bit.
			SqlTool.SetObject(sqlCommand, "@EnableL5", convInput.enableL5Field);
			SqlTool.SetObject(sqlCommand, "@ElevationMask", convInput.elevationMaskField);
			SqlTool.SetObject(sqlCommand, "@MinSVs", convInput.minSVsField);
      SqlTool.SetObject(sqlCommand, "@GNSSType", convInput.gNSSTypeField);
      SqlTool.SetObject(sqlCommand, "@RTKBaseID", convInput.rTKBaseIDField);
			SqlTool.SetObject(sqlCommand, "@VCVxx", convInput.vCVxxField);
			SqlTool.SetObject(sqlCommand, "@VCVxy", convInput.vCVxyField);
			SqlTool.SetObject(sqlCommand, "@VCVxz", convInput.vCVxzField);
			SqlTool.SetObject(sqlCommand, "@VCVyy", convInput.vCVyyField);
			SqlTool.SetObject(sqlCommand, "@VCVyz", convInput.vCVyzField);
			SqlTool.SetObject(sqlCommand, "@VCVzz", convInput.vCVzzField);
			SqlTool.SetObject(sqlCommand, "@AlignmentStatus", convInput.alignmentStatusField);
			SqlTool.SetObject(sqlCommand, "@VelocityHeading", convInput.velocityHeadingField);
			SqlTool.SetObject(sqlCommand, "@VelocityHorizontal", convInput.velocityHorizontalField);
			SqlTool.SetObject(sqlCommand, "@VelocityVertical", convInput.velocityVerticalField);
			SqlTool.SetObject(sqlCommand, "@MotionState", convInput.motionStateField);
			SqlTool.SetObject(sqlCommand, "@TiltPitch", convInput.tiltPitchField);
			SqlTool.SetObject(sqlCommand, "@TiltRoll", convInput.tiltRollField);
			SqlTool.SetObject(sqlCommand, "@TiltYaw", convInput.tiltYawField);
      SqlTool.SetObject(sqlCommand, "@TiltPitchPrecision", convInput.tiltPitchPrecisionField);
      SqlTool.SetObject(sqlCommand, "@TiltRollPrecision", convInput.tiltRollPrecisionField);
      SqlTool.SetObject(sqlCommand, "@TiltYawPrecision", convInput.tiltYawPrecisionField);
      // The ground coordinates use the same Angle and Distance conversions as Latitude, Longitude
      // and WgsHgt.
      SqlTool.SetAngle(sqlCommand, "@GroundLatitude", convInput.groundLatitudeField);
      SqlTool.SetAngle(sqlCommand, "@GroundLongitude", convInput.groundLongitudeField);
      SqlTool.SetDistance(sqlCommand, "@GroundWgsHgt", convInput.groundWgsHgtField);
      SqlTool.SetObject(sqlCommand, "@StationID", convInput.stationIDField);
		}

		/// <summary>
		/// Loads the current reader row into the fields. Modified is cleared first and the fields
		/// are assigned directly, bypassing the setters, so a freshly loaded object reads as
		/// unmodified. Each column is fetched by name together with KeyName. Nullable fields use
		/// the GetIntNull and GetDoubleNull helpers, while the non-nullable fields use GetInt,
		/// GetBool and the other plain helpers.
		/// </summary>
		internal override void OnReadFromDB(DbDataReader reader)
		{
			// Cleared before the loads. Because the assignments below skip the setters, nothing
			// raises the flag again during the read.
			Modified = false;

			// The key is read like any other column, so a loaded row has the key the instance
			// DeleteFromDB and UpdateToDB need.
			gPSRawIDField = SqlTool.GetInt(reader, KeyName, "GPSRawID");
			pointIDField = SqlTool.GetInt(reader, KeyName, "PointID");
			latitudeField = SqlTool.GetAngle(reader, KeyName, "Latitude");
			longitudeField = SqlTool.GetAngle(reader, KeyName, "Longitude");
			wgsHgtField = SqlTool.GetDistance(reader, KeyName, "WgsHgt");
			// GetIntNull keeps a database NULL as a null value, so the nullable fields round-trip
			// nulls written by SetObject.
			numSatelliteField = SqlTool.GetIntNull(reader, KeyName, "NumSatellite");
			msrDateField = SqlTool.GetDateTime(reader, KeyName, "MsrDate");
			coordIDField = SqlTool.GetIntNull(reader, KeyName, "CoordID");
      // AntennaID, ReceiverID, ElevationMask and MinSVs are read with GetInt into non-nullable
      // fields, although their columns are declared with the true flag.
      antennaIDField = SqlTool.GetInt(reader, KeyName, "AntennaID");
			antennaHeightField = SqlTool.GetDistance(reader, KeyName, "AntennaHeight");
			antennaTotalHeightField = SqlTool.GetDistance(reader, KeyName, "AntennaTotalHeight");
			rmsField = SqlTool.GetDoubleNull(reader, KeyName, "RMS");
			pdopField = SqlTool.GetDoubleNull(reader, KeyName, "PDOP");
			hdopField = SqlTool.GetDoubleNull(reader, KeyName, "HDOP");
			vdopField = SqlTool.GetDoubleNull(reader, KeyName, "VDOP");
			pointTypeField = SqlTool.GetInt(reader, KeyName, "PointType");
			epocNumField = SqlTool.GetIntNull(reader, KeyName, "EpocNum");
			satelliteGField = SqlTool.GetIntNull(reader, KeyName, "SatelliteG");
			satelliteJField = SqlTool.GetIntNull(reader, KeyName, "SatelliteJ");
      satelliteRField = SqlTool.GetIntNull(reader, KeyName, "SatelliteR");
      satelliteEField = SqlTool.GetIntNull(reader, KeyName, "SatelliteE");
      satelliteCField = SqlTool.GetIntNull(reader, KeyName, "SatelliteC");
      receiverIDField = SqlTool.GetInt(reader, KeyName, "ReceiverID");
      // The string column is read with GetString. The Bit column that follows is read with
      // GetBool.
      receiverNameField = SqlTool.GetString(reader, KeyName, "ReceiverName");
			enableL5Field = SqlTool.GetBool(reader, KeyName, "EnableL5");
			elevationMaskField = SqlTool.GetInt(reader, KeyName, "ElevationMask");
			minSVsField = SqlTool.GetInt(reader, KeyName, "MinSVs");
      gNSSTypeField = SqlTool.GetInt(reader, KeyName, "GNSSType");
      rTKBaseIDField = SqlTool.GetIntNull(reader, KeyName, "RTKBaseID");
			vCVxxField = SqlTool.GetDoubleNull(reader, KeyName, "VCVxx");
			vCVxyField = SqlTool.GetDoubleNull(reader, KeyName, "VCVxy");
			vCVxzField = SqlTool.GetDoubleNull(reader, KeyName, "VCVxz");
			vCVyyField = SqlTool.GetDoubleNull(reader, KeyName, "VCVyy");
			vCVyzField = SqlTool.GetDoubleNull(reader, KeyName, "VCVyz");
			vCVzzField = SqlTool.GetDoubleNull(reader, KeyName, "VCVzz");
			alignmentStatusField = SqlTool.GetInt(reader, KeyName, "AlignmentStatus");
			velocityHeadingField = SqlTool.GetDoubleNull(reader, KeyName, "VelocityHeading");
			velocityHorizontalField = SqlTool.GetDoubleNull(reader, KeyName, "VelocityHorizontal");
			velocityVerticalField = SqlTool.GetDoubleNull(reader, KeyName, "VelocityVertical");
			motionStateField = SqlTool.GetInt(reader, KeyName, "MotionState");
			tiltPitchField = SqlTool.GetDoubleNull(reader, KeyName, "TiltPitch");
			tiltRollField = SqlTool.GetDoubleNull(reader, KeyName, "TiltRoll");
			tiltYawField = SqlTool.GetDoubleNull(reader, KeyName, "TiltYaw");
      tiltPitchPrecisionField = SqlTool.GetDoubleNull(reader, KeyName, "TiltPitchPrecision");
      tiltRollPrecisionField = SqlTool.GetDoubleNull(reader, KeyName, "TiltRollPrecision");
      tiltYawPrecisionField = SqlTool.GetDoubleNull(reader, KeyName, "TiltYawPrecision");
      // The ground position is read back through GetAngle and GetDistance, matching the SetAngle
      // and SetDistance calls used on write.
      groundLatitudeField = SqlTool.GetAngle(reader, KeyName, "GroundLatitude");
      groundLongitudeField = SqlTool.GetAngle(reader, KeyName, "GroundLongitude");
      groundWgsHgtField = SqlTool.GetDistance(reader, KeyName, "GroundWgsHgt");
      stationIDField = SqlTool.GetIntNull(reader, KeyName, "StationID");
    }

    /// <summary>
    /// Stores the key that the database generated for an inserted row. The input is converted to
    /// this class and its key field is assigned directly, so the Modified flag stays as it was.
    /// </summary>
    protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
    {
      // The value comes from BaseTables.GetLastIndentity on the same connection.
      TConverter<T, TblGPSRawData>(input).gPSRawIDField = BaseTables.GetLastIndentity(dbConnection);
    }

    /// <summary>
    /// Builds the CREATE TABLE text for GPSRawData. The key is declared first, then each column in
    /// the same order as the INSERT list, then two constraints, and SqlCreate.GetCreateTable
    /// assembles the result. The in-code comment warns that other code refers to positions in this
    /// list.
    /// </summary>
    internal static string GetCreateTable(DBConnection.DataBaseType type)
		{
			// If you edit here :: MUST check indexOf functions declaration!!!!
			List<SqlCreate> sqlCreates = new List<SqlCreate>();
			// GPSRawID is declared through AddPrimaryKey, so it is the only column not declared
			// with AddItem.
			SqlCreate.AddPrimaryKey(ref sqlCreates, "GPSRawID", SqlTool.DBItemType.Int);
			SqlCreate.AddItem(ref sqlCreates, "PointID", SqlTool.DBItemType.Int);
			// The Angle and Distance properties are stored as Double columns. Conversion happens
			// only in SqlTool, not in the schema.
			SqlCreate.AddItem(ref sqlCreates, "Latitude", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "Longitude", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "WgsHgt", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "NumSatellite", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref sqlCreates, "MsrDate", SqlTool.DBItemType.DateTime);
			SqlCreate.AddItem(ref sqlCreates, "CoordID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref sqlCreates, "AntennaID", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref sqlCreates, "AntennaHeight", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "AntennaTotalHeight", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "RMS", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "PDOP", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "HDOP", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VDOP", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "PointType", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref sqlCreates, "EpocNum", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref sqlCreates, "SatelliteG", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref sqlCreates, "SatelliteJ", SqlTool.DBItemType.Int, true);
      SqlCreate.AddItem(ref sqlCreates, "SatelliteR", SqlTool.DBItemType.Int, true);
      SqlCreate.AddItem(ref sqlCreates, "SatelliteE", SqlTool.DBItemType.Int, true);
      SqlCreate.AddItem(ref sqlCreates, "SatelliteC", SqlTool.DBItemType.Int, true);
      SqlCreate.AddItem(ref sqlCreates, "ReceiverID", SqlTool.DBItemType.Int, true);
      SqlCreate.AddItem(ref sqlCreates, "ReceiverName", SqlTool.DBItemType.String, true);
			SqlCreate.AddItem(ref sqlCreates, "EnableL5", SqlTool.DBItemType.Bit, true);
			SqlCreate.AddItem(ref sqlCreates, "ElevationMask", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref sqlCreates, "MinSVs", SqlTool.DBItemType.Int, true);
      SqlCreate.AddItem(ref sqlCreates, "GNSSType", SqlTool.DBItemType.Int, true);
      SqlCreate.AddItem(ref sqlCreates, "RTKBaseID", SqlTool.DBItemType.Int, true);
			SqlCreate.AddItem(ref sqlCreates, "VCVxx", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VCVxy", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VCVxz", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VCVyy", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VCVyz", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VCVzz", SqlTool.DBItemType.Double, true);
			// AlignmentStatus and MotionState pass false, the same flag they use in
			// OnSetupParameters.
			SqlCreate.AddItem(ref sqlCreates, "AlignmentStatus", SqlTool.DBItemType.Int, false);
			SqlCreate.AddItem(ref sqlCreates, "VelocityHeading", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VelocityHorizontal", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "VelocityVertical", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "MotionState", SqlTool.DBItemType.Int, false);
			SqlCreate.AddItem(ref sqlCreates, "TiltPitch", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "TiltRoll", SqlTool.DBItemType.Double, true);
			SqlCreate.AddItem(ref sqlCreates, "TiltYaw", SqlTool.DBItemType.Double, true);
      SqlCreate.AddItem(ref sqlCreates, "TiltPitchPrecision", SqlTool.DBItemType.Double, true);
      SqlCreate.AddItem(ref sqlCreates, "TiltRollPrecision", SqlTool.DBItemType.Double, true);
      SqlCreate.AddItem(ref sqlCreates, "TiltYawPrecision", SqlTool.DBItemType.Double, true);
      SqlCreate.AddItem(ref sqlCreates, "GroundLatitude", SqlTool.DBItemType.Double, true);
      SqlCreate.AddItem(ref sqlCreates, "GroundLongitude", SqlTool.DBItemType.Double, true);
      SqlCreate.AddItem(ref sqlCreates, "GroundWgsHgt", SqlTool.DBItemType.Double, true);
      SqlCreate.AddItem(ref sqlCreates, "StationID", SqlTool.DBItemType.Int, true);
			// Ties PointID to PointNameControl and CoordID to Coordinate through
			// SqlCreate.AddConstraint. These are the only two constraints in the table.
			SqlCreate.AddConstraint(ref sqlCreates, "PointID", "PointNameControl");
			SqlCreate.AddConstraint(ref sqlCreates, "CoordID", "Coordinate");

			// The table name given here must match the one in the SQL text and in the base
			// constructor call.
			return SqlCreate.GetCreateTable("GPSRawData", sqlCreates);
		}


    /// <summary>
    /// Returns 40 column descriptions as name and type pairs. It leaves out the key, PointID,
    /// Latitude, Longitude, NumSatellite, MsrDate, CoordID, RMS, EpocNum and StationID. The VCV
    /// columns come last here, unlike in the table order. The Angle and Distance columns are
    /// described as Double, matching their table types.
    /// </summary>
    public static List<ColumnItem> GetColumnItems()
    {
      List<ColumnItem> list = new List<ColumnItem>();

      // WgsHgt opens the list. The Latitude and Longitude columns declared before it in the table
      // are not part of this list.
      list.Add(new ColumnItem("WgsHgt", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("AntennaID", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("AntennaHeight", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("AntennaTotalHeight", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("PDOP", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("HDOP", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VDOP", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("PointType", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("SatelliteG", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("SatelliteJ", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("SatelliteR", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("SatelliteE", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("SatelliteC", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("ReceiverID", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("ReceiverName", SqlTool.DBItemType.String));
      list.Add(new ColumnItem("ElevationMask", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("MinSVs", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("EnableL5", SqlTool.DBItemType.Bit));
      list.Add(new ColumnItem("GNSSType", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("RTKBaseID", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("AlignmentStatus", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("VelocityHeading", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VelocityHorizontal", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VelocityVertical", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("MotionState", SqlTool.DBItemType.Int));
      list.Add(new ColumnItem("TiltPitch", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("TiltRoll", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("TiltYaw", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("TiltPitchPrecision", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("TiltRollPrecision", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("TiltYawPrecision", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("GroundLatitude", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("GroundLongitude", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("GroundWgsHgt", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VCVxx", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VCVxy", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VCVxz", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VCVyy", SqlTool.DBItemType.Double));
      list.Add(new ColumnItem("VCVyz", SqlTool.DBItemType.Double));
      // The last VCV entry closes the list. A new list is built on every call, so callers may
      // change the result without affecting later calls.
      list.Add(new ColumnItem("VCVzz", SqlTool.DBItemType.Double));

      return list;
    }
  }
}
