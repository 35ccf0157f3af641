/*
 * Names the traverse screens; several alias names share a value with an earlier member, so
 * comparisons and switches cannot tell aliases apart.
 */
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using System.Windows.Interop;


namespace ObveDex.Mobile.App
{
    public enum TraversePage
    {
        /// <summary>
        /// None is 0, the value a new TraversePage variable starts with.
        /// </summary>
        None
        , Kakusa
        , Results
        , Result = Results
        , Measure
        , Rotate
        , Flip
        , Kubun
        , AutoHalf
        , Half = AutoHalf
        , Parameter
        , ExtensionHori
        , ReMeasure
        , 自動測定2R結果画面
        , 自動測定Tro2R計算結果画面
        , 追随2R計算結果画面
        , AutoMeasure = AutoHalf
        , ErrorPrism = Flip
        , Inverse = Results
        , Kakutou = Kakusa
        , List = Kakusa
    }

}
