/*
 * Reads a stable horizontal angle from a TSControl. GetAngle passes the stored control to the
 * static GetData, which takes one reading and then up to 20 more. Each reading is rounded in DMS
 * with step 1.0, and the loop stops when a rounded reading equals the previous rounded one. The
 * unrounded reading is then kept in m_HorizontalAngle, which callers read through HorizontalAngle
 * after GetAngle returns true. A failed read shows an error message, and an exception shows the
 * unexpected-error dialog.
 */
using System;
using System.Windows;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 水平角データ取得
    /// </summary>
    public class GetHorizontalVerticalAngle
    {

        /// <summary>
        /// TSControlオブジェクト
        /// </summary>
        TSControl m_TSControl;

        /// <summary>
        /// 水平角
        /// </summary>
        Angle m_HorizontalAngle = Angle.DataEmpty;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="tsControl"></param>
        public GetHorizontalVerticalAngle(TSControl tsControl)
        {
            m_TSControl = tsControl;
        }


        #region プロパティ
        /// <summary>
        /// 水平方向角度値を取得
        /// </summary>
        public Angle HorizontalAngle
        {
            get { return m_HorizontalAngle; }
        }
        #endregion //プロパティ

        #region パブリックメソッド
        /// <summary>
        /// 水平角、水平角確度を取得
        /// </summary>
        /// <returns></returns>
        public bool GetAngle()
        {
            // Starts false, so an exception caught below also makes GetAngle return false.
            bool returnValue = false;

            try
            {
                returnValue = GetData(m_TSControl, ref m_HorizontalAngle);

                // エラーなら、エラーメッセージ
                if (!returnValue)
                {
                    MesBox.ShowError(Resources.ErrMes_HAData);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }

            return returnValue;
        }
        #endregion

        /// <summary>
        /// 水平角を取得
        /// 安定するまでトライ
        /// </summary>
        /// <param name="tsControl"></param>
        /// <param name="horizontalAngle"></param>
        /// <returns></returns>
        private static bool GetData(TSControl tsControl, ref Angle horizontalAngle)
        {
            if (tsControl != null)
            {
                // Cleared first, so if no two readings agree the field stays DataEmpty and
                // HasValue below reports false.
                horizontalAngle = Angle.DataEmpty;

                // 一回測定する
                Angle angle = tsControl.GetHAngle();

                angle = Angle.Round(angle, AngleUnit.DMS, 1.0);

                // 水平角を取得
                // 20回トライしても安定しなければ失敗
                for (int i = 0; i < 20; i++)
                {
                    Angle current = tsControl.GetHAngle();
                    Angle rounded = current;

                    rounded = Angle.Round(rounded, AngleUnit.DMS, 1.0);

                    // 同じ値が２回続いて連続したら終了
                    if (angle == rounded)
                    {
                        // Keeps the raw reading, not the rounded value used for the comparison.
                        horizontalAngle = current;
                        break;
                    }

                    // Each rounded reading becomes the reference for the next one, so only two
                    // consecutive equal readings end the loop; for example, rounded readings A, B,
                    // B stop at the third read.
                    angle = rounded;
                }

                // True only when a stable pair was found within the first reading plus 20 more; a
                // null control returns false below without touching horizontalAngle.
                return horizontalAngle.HasValue;
            }

            return false;
        }
    }
}
