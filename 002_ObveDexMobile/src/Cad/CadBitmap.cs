using System;

using System.Drawing;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// ビットマップ生成のためのクラス
    /// CadBitmapWrapperクラスで使われる
    /// </summary>
    class CadBitmap : IDisposable
    {
        private bool disposed = false;
        #region 構築・破棄


        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="width">ビットマップの幅</param>
        /// <param name="height">ビットマップの高さ</param>
        public CadBitmap(int width, int height)
        {
            Width = width;
            Height = height;
            // Bitmap throws ArgumentException for a non-positive width or height.
            Bitmap = new Bitmap(width, height);
        }

        #endregion
        #region プロパティ


        /// <summary>
        /// ビットマップを取得する
        /// </summary>
        public Bitmap Bitmap { get; private set; }

        /// <summary>
        /// 幅を取得する
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// 高さを取得する
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// ビットマップ
        /// </summary>
        public Size Size
        {
            get
            {
                return new Size(this.Width, this.Height);
            }
        }
        #endregion
        #region 静的メソッド

        /// <summary>
        /// ビットマップ情報を生成する
        /// </summary>
        /// <param name="width">ビットマップの幅</param>
        /// <param name="height">ビットマップの高さ</param>
        /// <returns>ビットマップ情報</returns>
        public static CadBitmap CreateBitmap(int width, int height)
        {
            return new CadBitmap(width, height);
        }
        #endregion
        #region パブリックメソッド

        /// <summary>
        /// リソースを解放する
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #region プロテクトメソッド

        /// <summary>
        /// リソースを解放する
        /// </summary>
        /// <param name="disposing">true の場合は Dispose による呼び出し、false の場合はファイナライザによる呼び出し</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls are ignored.
            if (this.disposed)
            {
                return;
            }
            if (disposing && this.Bitmap != null)
            {
                this.Bitmap.Dispose();
                // Set to null so later access fails clearly instead of touching a disposed GDI+
                // object.
                this.Bitmap = null;
            }
            this.disposed = true;
        }
        #endregion
    }
}
