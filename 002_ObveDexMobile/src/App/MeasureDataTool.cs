/*
 * Extends the four-slot display store with a choice of measurement item per slot and fills those
 * slots from TSRawData, GNSSRawData or an RTKBaseCoordinate. A caller sets MeasureViewItem, calls
 * SetDefaultTitleString to derive each slot's title text, Title value and view type, then calls
 * one of the SetMsrData overloads, which walk the same item array in order and write the value for
 * each slot index. An item type that a given method does not handle leaves its slot unchanged.
 * MeasureTitleTool is a pair of static lookup tables that must be filled through AddMsr and
 * AddStakeout before titles can be read from them.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class MeasureDataTool : ListMeasureData
    {
        /// <summary>
        /// Numeric values are set explicitly; each method below handles only a subset, and types
        /// outside it fall to the default branch and leave their slot alone.
        /// </summary>
        public enum MeasureViewItemsType : int
        {
            None = 0,
            VA = 1,
            HA = 2,
            HAAve = 3,
            HD = 4,
            VD = 5,
            SD = 6,
            SD2 = 7,        //追開用
            HL = 8,
            VP = 9,
            X = 10,
            Y = 11,
            Z = 12,
            AZ = 13,

            rSD = 14,
            rHA = 15,
            rHD = 16,
            rVD = 17,
            rVP = 18,
            rGD = 19,              // ゴースト距離

            Lat = 20,               //Latitude
            Lon = 21,               //Longitude
            WgsHgt = 22,            // WGS84
            GeoidH = 23,            // Geoid高
            h = 24,                 // 楕円体高
            H = 25,                 //標高
            PDOP = 26,
            VDOP = 27,
            HDOP = 28,
            GNSSStakeoutWide = 29,       // せん孔データ
            GNSSStakeoutDetail = 30,     // せん孔データ
            GNSSBubble = 31,        // 円形気泡管（ROVER）
            GNSSAR = 32             // 拡張レンジ 
        }

        /// <summary>
        /// None and Null are the same value.
        /// </summary>
        public enum MeasureViewType
        {
            None,
            Null = None,
            Angle,          //角度
            AngleAverage,   //角度平均
            AngleSigma,     //角度標準偏差
            Coordinate,     //絶対座標
            CoordinateCorr, //相対座標
            CumulativDist,  //累加距離
            Distance,       //補正後距離
            DistanceCorr,   //補正距離
            DistanceSD,     //斜距離
            Other,          //その他(測定時間)
            Wide,           //ワイド型
            SlopeVP,        //斜面％表示
            SlopeGP,        //傾斜ｇ価表示
            Stakeout_Right,
            Stakeout_Left,
            Stakeout_Back,
            Stakeout_Front,
            Stakeout_Up,
            Stakeout_Down,
            Stakeout_temp,
            Stakeout_dHA_Right,
            Stakeout_dHA_Left,
            Tsuikai_Angle,          // 追加改
            Tsuikai_DistanceSD,     // 追加改
        }

        //計測値ページ
        public enum MeasurePageIndexType
        {
            PageRawData,        //生データ
            PageDistance,       //距離
            PageSlope,          //斜面
            PageCoordinate,     //座標
            /// <summary>
            /// An alias of PageCoordinate, not a separate page.
            /// </summary>
            PageCoord = PageCoordinate,
            PageBubble,         //円形気泡管
            PageAR,             // AR情報
            PageAdd0,           //追加
            PageAdd1,           //追加
            PageAdd2,           //追加
            PageAdd3,           //追加
            PageStation,
            PageCheckDist,
            Staff,              //杭打ち誘導
            EdmInformation,
            Point,
            Status,
        };

        //Title 内部
        public enum Title
        {
            HA,             //水平角
            HR,
            HAAve,          //水平角平均
            VA,             //鉛直角
            VA1,    //天頂角
            HL,             //斜面方向
            SD,             //SD
            SD1,     //斜距離
            VD,             //VD
            HD,             //HD
            HD1,    //水平距離
            VP,             //Ｖｐ
            X,              //X
            Y,              //Y
            Z,              //Z
            AZ,             //AZ

            rSD,
            rHA,
            rHD,
            rVD,
            rVP,
            rGD,            //ゴースト距離

            Stakeout_Right,
            Stakeout_Left,
            Stakeout_Back,
            Stakeout_Front,
            Stakeout_Up,
            Stakeout_Down,
            Stakeout_dHA,
            dX,              //dX
            dY,              //dY
            dZ,              //dZ
            /// <summary>
            /// None is the last member and is what ListMeasureData puts in every ListTitleF2 slot
            /// at construction.
            /// </summary>
            None
        }

        /// <summary>
        /// Sets every view item to None, then stores the angle settings and coordinate resources
        /// that the title and value methods read later; neither is checked for null, so a null
        /// argument fails only once an item that needs it is processed.
        /// </summary>
        public MeasureDataTool(AnglePrmIO anglePrmIO, CoordinateResources coordRes)
        {
            for (int n = 0; n < m_MeasureViewItems.Length; n++)
            {
                m_MeasureViewItems[n] = MeasureViewItemsType.None;
            }
            this.AnglePrm = anglePrmIO;
            this.CoordRes = coordRes;
        }

        private AnglePrmIO AnglePrm
        {
            get; set;
        }

        CoordinateResources CoordRes
        {
            get; set;
        }

        /// <summary>
        /// Position n chooses what is written to slot n. The setter stores the given array itself,
        /// and it must not hold more than four entries, because each position indexes the
        /// four-entry lists.
        /// </summary>
        private MeasureViewItemsType[] m_MeasureViewItems = new MeasureViewItemsType[4];
        public MeasureViewItemsType[] MeasureViewItem
        {
            get
            {
                return m_MeasureViewItems;
            }
            set
            {
                m_MeasureViewItems = value;
            }

        }

        //ページ
        private MeasurePageIndexType m_MeasurePageIndex;
        public MeasurePageIndexType MeasurePageIndex
        {
            get
            {
                return m_MeasurePageIndex;
            }
            set
            {
                m_MeasurePageIndex = value;
            }
        }

        private bool m_Visible = true;
        public bool Visible
        {
            get
            {
                return m_Visible;
            }
            set
            {
                m_Visible = value;
            }
        }

        //タイトル（描画タイトル）
        public void SetDefaultTitleString()
        {
            // nItem follows the array position, so slot n gets the title for MeasureViewItem[n];
            // it is advanced for unhandled items too, which keep their previous title, Title and
            // view type.
            int nItem = 0;
            foreach (MeasureViewItemsType itemType in this.m_MeasureViewItems)
            {
                switch (itemType)
                {
                    // Title text comes from the MeasureTitleTool table, so AddMsr must have
                    // registered this item beforehand, otherwise the lookup yields null.
                    case MeasureViewItemsType.HA:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.HA;
                        this.ListViewType[nItem] = MeasureViewType.Angle;
                        break;
                    case MeasureViewItemsType.AZ:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.AZ;
                        this.ListViewType[nItem] = MeasureViewType.Angle;
                        break;
                    case MeasureViewItemsType.HAAve: //n = 3: HA平均
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.HAAve;
                        this.ListViewType[nItem] = MeasureViewType.Angle;
                        break;
                    case MeasureViewItemsType.VA:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.VA;
                        this.ListViewType[nItem] = MeasureViewType.Angle;
                        break;
                    case MeasureViewItemsType.HL:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.HL;
                        this.ListViewType[nItem] = MeasureViewType.Angle;
                        break;
                    case MeasureViewItemsType.HD:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.HD;
                        this.ListViewType[nItem] = MeasureViewType.DistanceCorr;
                        break;
                    case MeasureViewItemsType.SD:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.SD;
                        this.ListViewType[nItem] = MeasureViewType.DistanceSD;
                        break;
                    case MeasureViewItemsType.VD:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.VD;
                        this.ListViewType[nItem] = MeasureViewType.Distance;
                        break;
                    case MeasureViewItemsType.VP: //n = 9: VP
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.VP;
                        this.ListViewType[nItem] = MeasureViewType.SlopeVP;
                        break;
                    // X, Y and Z take their labels from the coordinate resources instead of the
                    // title table; X and Y are marked CoordinateCorr while Z is Coordinate.
                    case MeasureViewItemsType.X: //n = 10: X
                        this.ListTitleF1[nItem] = this.CoordRes.GetLabelFirst();
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.X;
                        this.ListViewType[nItem] = MeasureViewType.CoordinateCorr;
                        break;
                    case MeasureViewItemsType.Y: //n = 11: Y
                        this.ListTitleF1[nItem] = this.CoordRes.GetLabelSecond();
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Y;
                        this.ListViewType[nItem] = MeasureViewType.CoordinateCorr;
                        break;
                    case MeasureViewItemsType.Z: //n = 12: Z
                        this.ListTitleF1[nItem] = this.CoordRes.GetLabelThird();
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Coordinate;
                        break;
                    // GNSS latitude and longitude reuse the HA and VA Title values with the Angle
                    // view type.
                    case MeasureViewItemsType.Lat:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.HA;
                        this.ListViewType[nItem] = MeasureViewType.Angle;
                        break;
                    case MeasureViewItemsType.Lon:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.VA;
                        this.ListViewType[nItem] = MeasureViewType.Angle;
                        break;
                    // Every GNSS height item shares Title.Z with the Coordinate view type.
                    case MeasureViewItemsType.WgsHgt:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Coordinate;
                        break;
                    case MeasureViewItemsType.GeoidH:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Coordinate;
                        break;
                    case MeasureViewItemsType.h:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Coordinate;
                        break;
                    case MeasureViewItemsType.H:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Coordinate;
                        break;
                    // DOP items also use Title.Z, but with the Distance view type.
                    case MeasureViewItemsType.PDOP:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Distance;
                        break;
                    case MeasureViewItemsType.VDOP:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Distance;
                        break;
                    case MeasureViewItemsType.HDOP:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.Z;
                        this.ListViewType[nItem] = MeasureViewType.Distance;
                        break;
                    // An empty slot still reads its title from the table, and gets Title.SD with
                    // view type None.
                    case MeasureViewItemsType.None:
                        this.ListTitleF1[nItem] = MeasureTitleTool.TitleMsr(itemType);
                        this.ListTitleF2[nItem] = MeasureDataTool.Title.SD;//ダミー
                        this.ListViewType[nItem] = MeasureViewType.None;
                        break;
                    default:
                        break;
                }
                nItem++;
            }
        }

        /// <summary>
        /// Fills the slots from one TSRawData reading as seen from the given station, with
        /// horizontalDistance supplied by the caller for the HD item.
        /// </summary>
        public void SetMsrData(TSRawData tsRawData, Station station, Distance horizontalDistance)
        {
            // isFlg is true only when a slope distance exists; distance and coordinate items show
            // their values when it is true and Distance.DataEmpty otherwise, while angle and VP
            // items are written either way.
            bool isFlg = false;
            if (tsRawData.SlopeDistance != Distance.DataEmpty)
            {
                isFlg = true;
            }

            // The target coordinate is computed once and shared by the X, Y and Z items.
            Coordinate target = station.GetTargetCoordinate(tsRawData);

            int n = 0;
            foreach (MeasureViewItemsType itemType in this.m_MeasureViewItems)
            {
                switch (itemType)
                {
                    case MeasureViewItemsType.HA:
                        // HA converts with the configured zero direction from AnglePrm and the
                        // station's backsight angle.
                        this.SetMsrData(n, tsRawData.HorizontalAngle, this.AnglePrm.H0Direction, station.BackSightAngle);
                        break;
                    case MeasureViewItemsType.AZ:
                        // AZ always converts with AngleH0Direction.North instead of the configured
                        // direction.
                        this.SetMsrData(n, tsRawData.HorizontalAngle, AngleH0Direction.North , station.BackSightAngle);
                        break;
                    case MeasureViewItemsType.VA:
                        // The vertical angle is converted here and then passed to the plain angle
                        // overload, so it is converted only once.
                        Angle va = AppResources.ConvertVA(tsRawData.VerticalAngle, this.AnglePrm.V0Direction);
                        this.SetMsrData(n, va);
                        break;
                    case MeasureViewItemsType.HL:
                        this.SetMsrDataHL(n, tsRawData.HorizontalAngle, this.AnglePrm.H0Direction, station.BackSightAngle);
                        break;
                    case MeasureViewItemsType.HD:
                        // HD shows the caller's horizontalDistance but is still gated on the slope
                        // distance through isFlg.
                        this.SetMsrData(n, horizontalDistance, isFlg);
                        break;
                    case MeasureViewItemsType.SD:
                        this.SetMsrData(n, tsRawData.SlopeDistance, isFlg);
                        break;
                    case MeasureViewItemsType.SD2: //追開用にSD2を追加しておく。
                        {
                            //集数距離２の情報。取得できない場合は空を入れる。
                            TsuikaiTSRawData tsuikaiTsRawData = tsRawData as TsuikaiTSRawData;
                            // Only TsuikaiTSRawData carries SlopeDistance2; for any other data the
                            // slot is set to DataEmpty when SlopeDistance is null and otherwise
                            // left unchanged.
                            if (tsuikaiTsRawData != null)
                            {
                                this.SetMsrData(n, tsuikaiTsRawData.SlopeDistance2, isFlg);
                            }
                            else if (tsRawData != null)
                            {
                                if (tsRawData.SlopeDistance == null)
                                {
                                    this.SetMsrData(n, Distance.DataEmpty, isFlg);
                                }
                            }
                        }
                        break;
                    case MeasureViewItemsType.VD:
                        // VD goes through SetMsrDataVD, so its over-range limit is 9999.999 rather
                        // than 9999999.99.
                        this.SetMsrDataVD(n, station.GetTargetVerticalDistance(tsRawData), isFlg);
                        break;
                    case MeasureViewItemsType.VP: //n = 9: VP
                        // VP is written as preformatted text, so only F1 and F2 part 0 change.
                        this.SetMsrData(n, this.CreateSlantPerStr(tsRawData));
                        break;
                    case MeasureViewItemsType.X: //n = 10: X
                        this.SetMsrData(n, this.CoordRes.GetCoordinateFirst(target), isFlg);
                        break;
                    case MeasureViewItemsType.Y: //n = 11: Y
                        this.SetMsrData(n, this.CoordRes.GetCoordinateSecond(target), isFlg);
                        break;
                    case MeasureViewItemsType.Z: //n = 12: Z
                        this.SetMsrData(n, this.CoordRes.GetCoordinateThird(target), isFlg);
                        break;
                    default:
                        break;
                }
                n++;
            }
        }

        /// <summary>
        /// Turns the vertical angle, in radians, into the percent value handed to ToString_rVp.
        /// Within 45 degrees of 0 or 2π it passes 101, within 45 degrees of π it passes -101, one
        /// more in magnitude than the formula below can reach there. Elsewhere it passes cot(angle)
        /// × 100; example: π/3 gives 0.5 / 0.866 × 100 ≈ 57.7.
        /// </summary>
        private string CreateSlantPerStr(TSRawData tsRawData)
        {
            Distance mokuhyochi = 101;
            // Exactly π/4 and 7π/4 fall through to the formula and give 100, while exactly π is
            // caught by the second test and returns -101.
            if (0 <= tsRawData.VerticalAngle && tsRawData.VerticalAngle < Math.PI / 4.0)
            {
                mokuhyochi = 101;
                return AppResources.ToString_rVp(mokuhyochi);
            }
            if (Math.PI * 3 / 4 < tsRawData.VerticalAngle && tsRawData.VerticalAngle <= Math.PI)
            {
                mokuhyochi = -101;
                return AppResources.ToString_rVp(mokuhyochi);
            }
            if (Math.PI <= tsRawData.VerticalAngle && tsRawData.VerticalAngle < Math.PI * 5 / 4.0)
            {
                mokuhyochi = -101;
                return AppResources.ToString_rVp(mokuhyochi);
            }
            if (Math.PI * 7 / 4.0 < tsRawData.VerticalAngle && tsRawData.VerticalAngle <= 2 * Math.PI)
            {
                mokuhyochi = 101;
                return AppResources.ToString_rVp(mokuhyochi);
            }
            // Outside the four ranges above, |cot| is at most 1, so this value lies between -100
            // and 100.
            mokuhyochi = (Math.Cos(tsRawData.VerticalAngle) / Math.Sin(tsRawData.VerticalAngle)) * 100;
            // Example: 5π/3 gives 0.5 / -0.866 × 100 ≈ -57.7, which the flip turns into 57.7, the
            // same as π/3.
            if (Math.PI <= tsRawData.VerticalAngle && tsRawData.VerticalAngle < 2 * Math.PI)//天頂角が180度から360度の時のみ、符号反転させる。
            {
                mokuhyochi = -1 * mokuhyochi;
            }
            return AppResources.ToString_rVp(mokuhyochi);
        }

        /// <summary>
        /// Fills the slots from GNSS raw data; isUseCoordConvert is passed on to
        /// DataCenter.GetTargetCoordinate, and the resulting target feeds every plane and height
        /// item.
        /// </summary>
        public void SetMsrData(DataCenter dataCenter, GNSSRawData gnssRawData, bool isUseCoordConvert = false)
        {
            Coordinate target = dataCenter.GetTargetCoordinate(gnssRawData, isUseCoordConvert);

            int n = 0;
            foreach (MeasureViewItemsType itemType in this.m_MeasureViewItems)
            {
                switch (itemType)
                {
                    // Latitude and longitude set only F1 text, through SetMsrDataLatLon, with no
                    // null check.
                    case MeasureViewItemsType.Lat:
                        this.SetMsrDataLatLon(n, gnssRawData.PositionGroundLatitude);
                        break;
                    case MeasureViewItemsType.Lon:
                        this.SetMsrDataLatLon(n, gnssRawData.PositionGroundLongitude);
                        break;
                    case MeasureViewItemsType.WgsHgt:
                        // Height items are gated on PositionGroundWgsHgt and plane items on
                        // PositionGroundLatitude; a missing value shows Distance.DataEmpty through
                        // the two-argument overload.
                        if (gnssRawData.PositionGroundWgsHgt != null)
                        {
                            this.SetMsrData(n, gnssRawData.PositionGroundWgsHgt, true);
                        }
                        else
                        {
                            this.SetMsrData(n, Distance.DataEmpty);
                        }
                        break;
                    case MeasureViewItemsType.GeoidH:
                        // GeoidH shows the same third coordinate of the target as Z, h and H,
                        // gated on the WGS height.
                        if (gnssRawData.PositionGroundWgsHgt != null)
                        {
                            this.SetMsrData(n, this.CoordRes.GetCoordinateThird(target), true);
                        }
                        else
                        {
                            this.SetMsrData(n, Distance.DataEmpty);
                        }
                        break;
                    case MeasureViewItemsType.X: //n = 10: X
                        if (gnssRawData.PositionGroundLatitude != null)
                        {
                            this.SetMsrData(n, this.CoordRes.GetCoordinateFirst(target), true);
                        }
                        else
                        {
                            this.SetMsrData(n, Distance.DataEmpty);
                        }
                        break;
                    case MeasureViewItemsType.Y: //n = 11: Y
                        if (gnssRawData.PositionGroundLatitude != null)
                        {
                            this.SetMsrData(n, this.CoordRes.GetCoordinateSecond(target), true);
                        }
                        else
                        {
                            this.SetMsrData(n, Distance.DataEmpty);
                        }
                        break;
                    // Z has no statements, so it falls through to h and H; all three show the
                    // target's third coordinate.
                    case MeasureViewItemsType.Z: //n = 12: Z

                    case MeasureViewItemsType.h:
                    case MeasureViewItemsType.H:
                        if (gnssRawData.PositionGroundWgsHgt != null)
                        {
                            this.SetMsrData(n, this.CoordRes.GetCoordinateThird(target), true);
                        }
                        else
                        {
                            this.SetMsrData(n, Distance.DataEmpty);
                        }
                        break;
                    default:
                        break;
                }
                n++;
            }
        }

        /// <summary>
        /// Fills the slots from a fixed base coordinate: the target is built from its X and Y (cast
        /// to double) and Height, nothing is checked for null, and every distance item is shown
        /// with the flag set.
        /// </summary>
        public void SetMsrDataRTKBase(Mobile.Communications.RTKBaseCoordinate baseCoord)
        {
            Coordinate target = new Coordinate((double)baseCoord.X, (double)baseCoord.Y, baseCoord.Height);

            int n = 0;
            foreach (MeasureViewItemsType itemType in this.m_MeasureViewItems)
            {
                switch (itemType)
                {
                    case MeasureViewItemsType.Lat:
                        this.SetMsrDataLatLon(n, baseCoord.Latitude);
                        break;
                    case MeasureViewItemsType.Lon:
                        this.SetMsrDataLatLon(n, baseCoord.Longitude);
                        break;
                    case MeasureViewItemsType.WgsHgt:
                        // WgsHgt shows the base Height directly, while GeoidH, Z, h and H show the
                        // third coordinate of the built target through the coordinate resources.
                        this.SetMsrData(n, baseCoord.Height, true);
                        break;
                    case MeasureViewItemsType.GeoidH:
                        this.SetMsrData(n, this.CoordRes.GetCoordinateThird(target), true);
                        break;
                    case MeasureViewItemsType.X:
                        this.SetMsrData(n, this.CoordRes.GetCoordinateFirst(target), true);
                        break;
                    case MeasureViewItemsType.Y:
                        this.SetMsrData(n, this.CoordRes.GetCoordinateSecond(target), true);
                        break;
                    case MeasureViewItemsType.Z: //n = 12: Z

                    case MeasureViewItemsType.h:
                    case MeasureViewItemsType.H:
                        this.SetMsrData(n, this.CoordRes.GetCoordinateThird(target), true);
                        break;
                    default:
                        break;
                }
                n++;
            }
        }
        /// <summary>
        /// Copies through the element-wise setters, so this object keeps its own lists: strings and
        /// enum values are copied, but Face2String entries become shared with input. Each list in
        /// input needs at least four entries; PageTitle, MeasureViewItem, MeasurePageIndex and
        /// Visible are not copied.
        /// </summary>
        public void Copy(ListMeasureData input)
        {
            this.ListInfo = input.ListInfo;
            this.ListMsrF1Data = input.ListMsrF1Data;
            this.ListMsrF2Data = input.ListMsrF2Data;
            this.ListTitleF1 = input.ListTitleF1;
            this.ListTitleF2 = input.ListTitleF2;
            this.ListViewType = input.ListViewType;
        }
    }

    /// <summary>
    /// Static title tables keyed by view item and by Title, shared across the whole process; AddMsr
    /// and AddStakeout use Dictionary.Add, which throws on a key already present, so the matching
    /// Clear must run before a table is filled again.
    /// </summary>
    public static class MeasureTitleTool
    {
        private static Dictionary<MeasureDataTool.MeasureViewItemsType, string> m_DictionaryData = new Dictionary<MeasureDataTool.MeasureViewItemsType, string>();

        public static void ClearMsr()
        {
            if (m_DictionaryData != null)
            {
                m_DictionaryData.Clear();
            }
        }

        public static void AddMsr(MeasureDataTool.MeasureViewItemsType data, string title)
        {
            if (m_DictionaryData != null)
            {
                m_DictionaryData.Add(data, title);
            }
        }

        /// <summary>
        /// A missing key returns null, because TryGetValue writes the default into title; the empty
        /// string is returned only when the table reference is null.
        /// </summary>
        public static string TitleMsr(MeasureDataTool.MeasureViewItemsType data)
        {
            string title = string.Empty;
            if (m_DictionaryData != null)
            {
                m_DictionaryData.TryGetValue(data, out title);
            }
            return title;
        }

        private static Dictionary<MeasureDataTool.Title, string> m_DicStakeoutData = new Dictionary<MeasureDataTool.Title, string>();
        public static void ClearStakeout()
        {
            if (m_DicStakeoutData != null)
            {
                m_DicStakeoutData.Clear();
            }
        }
        public static void AddStakeout(MeasureDataTool.Title data, string title)
        {
            if (m_DicStakeoutData != null)
            {
                m_DicStakeoutData.Add(data, title);
            }
        }

        /// <summary>
        /// Same lookup as TitleMsr over the stakeout table, with the same null result for a missing
        /// key.
        /// </summary>
        public static string TitleStakeout(MeasureDataTool.Title data)
        {
            string title = string.Empty;
            if (m_DicStakeoutData != null)
            {
                m_DicStakeoutData.TryGetValue(data, out title);
            }

            return title;
        }
    }
}
