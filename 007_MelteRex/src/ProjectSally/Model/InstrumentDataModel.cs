/*
 * Holds instrument setup state on one shared instance: the auto-connect device name, the project
 * name, the last instrument and backsight points and the instrument height. The prism constants
 * live in the RegInst container rather than here. SetGz copies the last points and height into the
 * RegGzG3D container, and GetGz and the GetGz* methods read that stored copy back.
 * LastInstrumentPoint, LastBacksightPoint and LastInstrumentHeight must be set before SetGz, or it
 * stores a cleared record.
 */
using ProjectSally.DatabaseExtensions;

namespace ProjectSally.Model
{
    /// <summary>接続済み測量機器が設置された座標のデータを保持する</summary>
    public class InstrumentDataModel : BaseModel
    {
        static InstrumentDataModel _instance;

        private string _autoConnectDevice = "";
        public string AutoConnectDevice
        {
            get { return _autoConnectDevice; }
            set
            {
                Set(ref _autoConnectDevice, value);
            }
        }

        public int PrismConst
        {
            // Read from the container on each access, so there is no field here; SetPrismConstant
            // calls RaisePropertyChanged for both constants itself.
            get { return ProjectManager.GetContainer<RegInst>().PrismConst; }
        }

        public int NonPrismConst
        {
            get { return ProjectManager.GetContainer<RegInst>().NonPrismConst; }
        }

        public DbCoordinateExt LastInstrumentPoint { get; set; }
        /// <summary>最終後視点</summary>
        public DbCoordinateExt LastBacksightPoint { get; set; }
        /// <summary>最終器械高</summary>
        public double LastInstrumentHeight { get; set; }

        string _projectName;
        /// <summary>プロジェクト名</summary>
        public string ProjectName
        {
            get { return _projectName; }
            set { Set(ref _projectName, value); }
        }

        InstrumentDataModel()
        {
        }

        /// <summary>本クラスのシングルトン取得</summary>
        public static InstrumentDataModel Instance()
        {
            if (_instance == null)
            {
                _instance = new InstrumentDataModel();
            }

            return _instance;
        }

        /// <summary>対回反射プリズム定数、非対回反射プリズム定数設定</summary>
        public void SetPrismConstant(int pc, int npc)
        {
            RegInst ri = ProjectManager.GetContainer<RegInst>();
            ri.PrismConst = pc;
            ri.NonPrismConst = npc;
            // The container is written back before the two properties are announced, so handlers
            // reading PrismConst see the new values.
            ProjectManager.SetContainer(ri, false);
            RaisePropertyChanged("PrismConst");
            RaisePropertyChanged("NonPrismConst");
        }

        /// <summary>基準局設置情報を取得</summary>
        /// <returns>true:取得OK false:未設置</returns>
        public bool GetGz(
            out bool isFromGz,
            out int stationNo, out int backsightNo, out double stationHeight, out bool isBottomNotch, out double direction)
        {
            isFromGz = false;
            stationNo = 0;
            backsightNo = 0;
            stationHeight = 0;
            isBottomNotch = false;
            direction = 0;

            RegGzG3D reg = ProjectManager.GetContainer<RegGzG3D>();
            // A station or backsight number of 0 means nothing is set, which is the state SetGz
            // leaves when a last point is missing; all outputs then stay zero or false.
            if (reg.StationNo == 0 || reg.BacksightNo == 0)
            {
                return false;
            }

            stationNo = reg.StationNo;
            backsightNo = reg.BacksightNo;
            stationHeight = reg.StationHi;
            direction = reg.DirectionAngle;
            isBottomNotch = reg.IsBottomNotch;
            isFromGz = reg.IsFromGZ;

            return true;
        }

        /// <summary>基準局設置情報を設定</summary>
        public void SetGz(double directionAngle, bool isBottomNotch, bool isFromGz)
        {
            // Every field is reset and stored first, so a call without both last points still
            // clears any earlier setup.
            RegGzG3D reg = ProjectManager.GetContainer<RegGzG3D>();
            reg.StationNo = 0;
            reg.StationName = "";
            reg.StationX = 0d;
            reg.StationY = 0d;
            reg.StationZ = 0d;

            reg.BacksightNo = 0;
            reg.BacksightName = "";
            reg.BacksightX = 0d;
            reg.BacksightY = 0d;
            reg.BacksightZ = 0d;

            reg.StationHi = 0d;
            reg.DirectionAngle = 0d;
            reg.IsBottomNotch = false;
            reg.IsFromGZ = false;

            ProjectManager.SetContainer(reg, false);

            if (LastInstrumentPoint == null || LastBacksightPoint == null)
            {
                return;
            }

            reg.StationNo = LastInstrumentPoint.No;
            reg.StationName = LastInstrumentPoint.Name;
            reg.StationX = LastInstrumentPoint.X;
            reg.StationY = LastInstrumentPoint.Y;
            // StationZ stays 0 unless the point has a valid height; the backsight Z below follows
            // the same rule.
            if (LastInstrumentPoint.IsValid3D)
            {
                reg.StationZ = LastInstrumentPoint.Z;
            }

            reg.BacksightNo = LastBacksightPoint.No;
            reg.BacksightName = LastBacksightPoint.Name;
            reg.BacksightX = LastBacksightPoint.X;
            reg.BacksightY = LastBacksightPoint.Y;
            if (LastBacksightPoint.IsValid3D)
            {
                reg.BacksightZ = LastBacksightPoint.Z;
            }

            // The height is the value held when SetGz runs, not when the points were chosen.
            reg.StationHi = LastInstrumentHeight;
            reg.DirectionAngle = directionAngle;
            reg.IsBottomNotch = isBottomNotch;
            reg.IsFromGZ = isFromGz;
            if (isFromGz)
            {
                reg.IsBottomNotch = false;   //ジンバル併設受信機局にはレーザー誘導ノッチは無い
            }

            // The filled record is stored with true, while the cleared one above was stored with
            // false.
            ProjectManager.SetContainer(reg, true);
        }

        public Logicross.Calc.Xyz GetGzStationPoint()
        {
            RegGzG3D reg = ProjectManager.GetContainer<RegGzG3D>();
            // Returns null unless the stored setup has IsFromGZ set. The point is rebuilt from the
            // values copied by SetGz, so later edits to that coordinate do not show here.
            if (reg.IsFromGZ == false)
            {
                return null;
            }
            return new Logicross.Calc.Xyz(reg.StationX, reg.StationY, reg.StationZ);
        }

        /// <summary>
        /// Uses the same condition as GetGzStationPoint and returns the stored number and name
        /// together with the values as a record.
        /// </summary>
        public DbCoordinateExt GetGzStationDbPoint()
        {
            RegGzG3D reg = ProjectManager.GetContainer<RegGzG3D>();
            if (reg.IsFromGZ == false)
            {
                return null;
            }
            return new DbCoordinateExt(reg.StationNo, reg.StationName, reg.StationX, reg.StationY, reg.StationZ);
        }

        public Logicross.Calc.Xyz GetGzBacksightPoint()
        {
            RegGzG3D reg = ProjectManager.GetContainer<RegGzG3D>();
            if (reg.IsFromGZ == false)
            {
                return null;
            }
            return new Logicross.Calc.Xyz(reg.BacksightX, reg.BacksightY, reg.BacksightZ);
        }

        public DbCoordinateExt GetGzBacksightDbPoint()
        {
            RegGzG3D reg = ProjectManager.GetContainer<RegGzG3D>();
            if (reg.IsFromGZ == false)
            {
                return null;
            }
            return new DbCoordinateExt(reg.BacksightNo, reg.BacksightName, reg.BacksightX, reg.BacksightY, reg.BacksightZ);
        }
    }
}
