/*
 * Holds the shared state of one traverse observation session: the raw TS data, the station, the
 * survey data, the conform parameters for each survey type, the chosen survey type, the face
 * direction and a traverse counter. The constructor and both Clear overloads rebuild all of this,
 * reading the parameters and the current survey type through TraverseConformPrmIO for the current
 * JPGrade. CurrentTraverseConformPrm selects one parameter set by CurrentTkSurveyType.
 * IncrementCurrentTraverseNum advances the counter only after the backsight reading for the
 * current number has both faces.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 結線系観測共通データクラス
    /// </summary>
    public class TraverseData : BaseLogicData
    {
        #region コンストラクタ
        public TraverseData(DataCenter dataCenter, TsuikaiTSRawData traverseTSRawData, ObveDex.Mobile.Communications.TSControl.JPGradeType jPGrade) : base(dataCenter)
        {
            // Delegating to Clear gives a new instance the same state as a reset one.
            Clear(traverseTSRawData, jPGrade);
        }
        #endregion
        
        #region プロパティ
        public TsuikaiStation TraverseStation { get; set; }
        public TsuikaiTSRawData TraverseTSRawData { get; set; }
        public TraverseSvyData SvyData { get; set; }
        public TraverseConformPrm CurrentTraverseConformPrm
        {
            // Find returns null if no entry matches, and Clear adds entries only for Traverse,
            // Brder and Radial.
            get { return TraverseConformPrmList.Find(input => input.TkSurveyType == this.CurrentTkSurveyType); }
        }
        public List<TraverseConformPrm> TraverseConformPrmList { get; set; }
        /// <summary>
        /// The counter is one-based: Clear sets it to 1, and IsFinishedBSPointRL reads item index
        /// currentTraverseNum - 1.
        /// </summary>
        public int CurrentTraverseNum { get; set; }

        public TkSurveyType CurrentTkSurveyType { get; set; }
        /// <summary>
        /// 測定開始時の正／反方向
        /// </summary>
        public FaceDirectionType FaceDirection { get; set; }

        /// <summary>
        /// 観測モード：連続オート
        /// </summary>
        public AutoModeType AutoMode { get; set; }

        /// <summary>
        /// 測定モード
        /// </summary>
        public MeasureMode MsrMode { get; set; }

        public ObveDex.Mobile.Communications.TSControl.JPGradeType JPGrade { get; private set; }

        /// <summary>
        /// BACK前の画面(展開点設置後)
        /// </summary>
        public Type BackPageType { get; set; }
        #endregion

        #region enum
        /// <summary>
        /// F1 and Face1R share Face1's value 0 and F2 shares Face2's value 1, so comparisons cannot
        /// tell these aliases apart.
        /// </summary>
        public enum FaceDirectionType
        {
            Face1,
            F1 = Face1,
            Face1R = Face1,
            Face2,
            F2 = Face2,
            None,
        }

        /// <summary>
        /// ON equals ALL (1) and NotSet equals OFF (0), so the default value reads as both OFF and
        /// NotSet.
        /// </summary>
        public enum AutoModeType
        {
            OFF,
            ALL,
            ON = ALL,
            Half,
            Auto,
            NotSet = OFF,
        }

        public enum MeasureMode
        {
            /// <summary>
            /// 通常の結線点A2点以上測定
            /// </summary>
            Normal,
            /// <summary>
            /// 結線点再測
            /// </summary>
            ReMsrPoint,
            /// <summary>
            /// 追加点再測
            /// </summary>
            ReMsrTsuikai,
            WeatherMode,
            ReMeasure,
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// メモリ内容破棄
        /// </summary>
        public void Clear()
        {
            // The current JPGrade is kept, and the raw data is replaced by a new empty instance.
            this.Clear(new TsuikaiTSRawData(), this.JPGrade);
        }

        /// <summary>
        /// メモリ内容破棄
        /// </summary>
        public void Clear(TsuikaiTSRawData traverseTSRawData, ObveDex.Mobile.Communications.TSControl.JPGradeType jPGrade)
        {
            TraverseTSRawData = traverseTSRawData;
            TraverseStation = new TsuikaiStation();
            TraverseConformPrmList = new List<TraverseConformPrm>();
            SvyData = new TraverseSvyData();
            // JPGrade is assigned before the loop because every TraverseConformPrmIO below is
            // built from it.
            this.JPGrade = jPGrade;
            
            //測定条件は範囲を変更するのに、任意TKI設定を参照するのでJPGradeを変更しない
            for (int i = 0; i < 3; i++)
            {
                var surveyType = TkSurveyType.Traverse;
                // The index maps 0 to Traverse, 1 to Brder and 2 to Radial, which fixes the list
                // order.
                switch (i)
                {
                    case 0:
                        surveyType = TkSurveyType.Traverse;
                        break;
                    case 1:
                        surveyType = TkSurveyType.Brder;
                        break;
                    case 2:
                        surveyType = TkSurveyType.Radial;
                        break;
                }
                // Each survey type gets its own IO object, and ReadDiff runs before the values are
                // wrapped in TraverseConformPrm.
                var conformPrm = new TraverseConformPrmIO(this.JPGrade);
                conformPrm.ReadDiff(surveyType);
                var traverseConformPrm = new TraverseConformPrm(conformPrm);

                TraverseConformPrmList.Add(traverseConformPrm);
            }
            //結線系測定タイプ
            var tkSurveyTypeIo = new TraverseConformPrmIO(this.JPGrade);
            tkSurveyTypeIo.ReadTkSurveyType();

            // The current survey type comes from the value the IO object reads, not from the
            // caller.
            CurrentTkSurveyType = tkSurveyTypeIo.TkSurveyType;

            this.FaceDirection = FaceDirectionType.Face1;
            this.CurrentTraverseNum = 1;
        }

        /// <summary>
        /// インデックスのカウントアップ
        /// </summary>
        public void IncrementCurrentTraverseNum()
        {
            // For example, with CurrentTraverseNum 2, item 1 of the first point needs both HAngleR
            // and HAngleL. Until then, repeated calls leave the counter unchanged.
            if (IsFinishedBSPointRL(SvyData.PointDataList, CurrentTraverseNum))
            {
                CurrentTraverseNum++;
            }
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 後視点の読定終了判定
        /// </summary>
        /// <param name="pointDataList"></param>
        /// <param name="currentTraverseNum"></param>
        /// <returns></returns>
        private static bool IsFinishedBSPointRL(List<TraversePointData> pointDataList, int currentTraverseNum)
        {
            // The first entry of the point list is treated as the backsight point, and the result
            // is null-checked before use.
            var backPoint = Util.Find<TraversePointData>(pointDataList, 0);
            if (backPoint != null)
            {
                var backPointItem = Util.Find<TraversePointItemData>(backPoint.PointItemList, (currentTraverseNum - 1));
                if (backPointItem != null)
                {
                    // Both the right-face and the left-face horizontal angles must be present.
                    return (backPointItem.HAngleR.HasValue && backPointItem.HAngleL.HasValue);
                }
            }

            // The reading counts as unfinished when either the point or its item is missing.
            return false;
        }
        #endregion
    }
}
