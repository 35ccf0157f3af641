/*
 * Imports a georeferenced PNG as a BGI image entity. Import reads the six-line world file at the
 * given path into a WorldParameter. It loads the PNG with the same base name in the same folder,
 * both as a decoded frame and as raw bytes. It then maps the first and last pixel to map
 * coordinates and writes a BGI record, a layer, an entity row and an image row in one transaction.
 * It returns false without touching the database when an argument is missing or the PNG has no
 * frames. File and database errors are thrown, and a failed write is rolled back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.DBManager.Tables;
using ObveDex.Mobile.BgiManager.DXF;

namespace ObveDex.Mobile.BgiManager
{
    /// <summary>
    /// 画像取り込みクラス.
    /// </summary>
    class ImageImporter
    {
        /// <summary>
        /// Worldファイルパラメータ内部クラス.
        /// </summary>
        class WorldParameter
        {
            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public WorldParameter()
            {
                // All six coefficients start as DataEmpty, so any field left unread stays marked
                // empty rather than zero.
                E = F = Common.Distance.DataEmpty;
                D = E;
                C = D;
                B = C;
                A = B;
            }

            /// <summary>
            /// A値.
            /// </summary>
            public Common.Distance A { get; set; }

            /// <summary>
            /// B値.
            /// </summary>
            public Common.Distance B { get; set; }

            /// <summary>
            /// C値.
            /// </summary>
            public Common.Distance C { get; set; }

            /// <summary>
            /// D値.
            /// </summary>
            public Common.Distance D { get; set; }

            /// <summary>
            /// E値.
            /// </summary>
            public Common.Distance E { get; set; }

            /// <summary>
            /// F値.
            /// </summary>
            public Common.Distance F { get; set; }

            /// <summary>
            /// 指定座標位置から地図座標の計算.
            /// </summary>
            /// <param name="x">座標X</param>
            /// <param name="y">座標Y</param>
            /// <returns>座標ポイント</returns>
            public Common.Coordinate CalcCoordinate(Common.Distance x, Common.Distance y)
            {
                // Affine map from pixel column x and row y: east uses D, E and F, and north uses
                // A, B and C. For example, with D=0.5, E=0, F=1000, A=0, B=-0.5 and C=2000, pixel
                // (10, 4) gives east 1005 and north 1998.
                Common.Distance distE = (this.D * x) + (this.E * y) + this.F; // イースト座標
                Common.Distance distN = (this.A * x) + (this.B * y) + this.C; // ノース座標
                // The third value is DataEmpty; only east and north are computed.
                Common.Coordinate ans = new Common.Coordinate((double)distE, (double)distN, (double)Common.Distance.DataEmpty); // 結果返却
                return ans;
            }
        }

        /// <summary>
        /// 取り込み位置プログレス比率.
        /// </summary>
        public const int RatioOfRead = 25;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public ImageImporter()
        {
        }

        /// <summary>
        /// 実行処理.DBコネクションは呼び出し元で解放を行うのでここでは行わない.
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="path">ファイルパス</param>
        /// <param name="progressCallback">プログレス設定オブジェクト</param>
        /// <returns>判定</returns>
        public bool Import(
            DBConnection dbConnection,
            string path,
            DXF.ImportProgressDelegate progressCallback)
        {
			// An empty path or a null connection returns false before any file is opened.
			if (!string.IsNullOrEmpty(path) && dbConnection != null)
            {
                // PGWファイルのパラメータ取得
                WorldParameter worldParam;
				// path names the world file; ReadImage derives the PNG path from it.
				if (ReadFromPGW(path, out worldParam)) 
                {
                    // BITMAPと画像パラメータ取得
                    BitmapFrame image;
                    byte[] imageBytes;
                    // A missing PNG throws from FileStream rather than making Import return false.
                    ReadImage(path, out image, out imageBytes);
                    // BGIデータ取得
                    if (image != null) {
                        // The BGI name is the file name without extension. progressCallback is not
                        // passed on; WriteToDB receives null.
                        Common.Coordinate startPoint, endPoint;
                        GetImageStartEndPoint(worldParam, image.PixelWidth, image.PixelHeight, out startPoint, out endPoint);
                        // DB登録処理
                        WriteToDB(dbConnection, Path.GetFileNameWithoutExtension(path), imageBytes, startPoint, endPoint, null);
                        // 結果返却
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// PGWファイルから更新済のパラメータ設定を取得.
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="worldParameter">世界絶対座標のパラメータ</param>
        /// <returns>判定</returns>
        static bool ReadFromPGW(string path, out WorldParameter worldParameter)
        {
            // The out value is assigned first, so it is set before any read can throw.
            worldParameter = new WorldParameter();
            // PGWファイルの内容を読込
            StreamReader reader = new StreamReader(path);
			if (reader != null)
            {
                // Lines are read in the order A, D, B, E, C, F; CalcCoordinate depends on this
                // assignment.
                worldParameter.A = ReadParameter(reader);
                worldParameter.D = ReadParameter(reader);
                worldParameter.B = ReadParameter(reader);
                worldParameter.E = ReadParameter(reader);
                worldParameter.C = ReadParameter(reader);
                worldParameter.F = ReadParameter(reader);
                reader.Close();
                return true;
            }
            else 
            {
                return false;
            }
        }

        /// <summary>
        /// Reads and parses one line; a blank or whitespace-only line gives DataEmpty. At end of
        /// file ReadLine returns null and Trim throws, so the world file needs all six lines.
        /// </summary>
        static Common.Distance ReadParameter(StreamReader reader)
        {
            if (reader != null)
            {
                string str = reader.ReadLine().Trim();
                if (!string.IsNullOrEmpty(str))
                {
                    return Common.Distance.Parse(str);
                }
            }
            return Common.Distance.DataEmpty;
        }

        static void ReadImage(string fullPath, out BitmapFrame image, out Byte[] imageBytes)
        {
			// Builds the PNG path from the world file's folder and base name, so dir/site.pgw
			// becomes dir/site.png.
			string dirPath = Path.GetDirectoryName(fullPath);
			string fileName = Path.GetFileNameWithoutExtension(fullPath);
            string pngPath = String.Format("{0}.png", Path.Combine(dirPath, fileName));
            using (System.IO.FileStream st = new System.IO.FileStream(pngPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                // PreservePixelFormat keeps the PNG's own pixel format; only the first frame is
                // used.
                PngBitmapDecoder decoder = new PngBitmapDecoder(st, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                if (decoder != null && decoder.Frames != null && 1 <= decoder.Frames.Count)
                {
                    image = decoder.Frames[0];
                }
                else
                {
                    image = null;
                }
            }

            // The file is opened a second time to read its raw bytes for storage, separately from
            // the decoder.
            using (System.IO.FileStream st = new System.IO.FileStream(pngPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                // The array is sized to the whole file length.
                imageBytes = new Byte[st.Length];
                st.Read(imageBytes, 0, imageBytes.Length);
            }
        }

        static void GetImageStartEndPoint(
            WorldParameter worldParameter, Int32 pixelWidth, Int32 pixelHeight, 
            out Common.Coordinate pointStart, out Common.Coordinate pointEnd)
        {
            // Placeholder values that both branches below overwrite.
            pointStart = pointEnd = new Common.Coordinate((double)Common.Distance.DataEmpty, (double)Common.Distance.DataEmpty, (double)Common.Distance.DataEmpty);
            // Corners are taken at pixel (0,0) and at the last pixel (width-1, height-1); for a
            // 100x50 image the second is (99,49).
            Common.Coordinate A = worldParameter.CalcCoordinate((Common.Distance)0d, (Common.Distance)0d);
            Common.Coordinate B = worldParameter.CalcCoordinate((Common.Distance)(double)(pixelWidth - 1), (Common.Distance)(double)(pixelHeight - 1));
            // The corner with the larger north value becomes the start; on a tie, B becomes the
            // start.
            if ((double)A.N > (double)B.N)
            {
                pointStart = A;
                pointEnd = B;
            }
            else
            {
                pointStart = B;
                pointEnd = A;
            }
        }

        /// <summary>
        /// 画像データをDBに書込む.
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="bgiName">BGI名</param>
        /// <param name="imageBytes">画像byte配列</param>
        /// <param name="pointStart">開始座標</param>
        /// <param name="pointEnd">終了座標</param>
        /// <param name="progressCallback">プログレス設定オブジェクト</param>
        static void WriteToDB(
            DBConnection dbConnection, string bgiName, byte[] imageBytes, 
            Common.Coordinate pointStart, Common.Coordinate pointEnd,
            DXF.ImportProgressDelegate progressCallback)
        {
            // One transaction covers all four inserts, so a failure in any of them leaves none in
            // place.
            dbConnection.BeginTransaction();
            try
            {
                // Each step uses the ID from the step before. The BGI ID goes into the layer name
                // and the rows, the layer ID goes to the entity, and the entity ID goes to the
                // image row.
                int bgiID = DxfImporter.RegisterBgi(dbConnection, bgiName);
                string layerNameHeader = App.BaseCadControl.GetBgiLayerName(bgiID);
                var layer = RegisterLayers(dbConnection, bgiID, layerNameHeader);
                if (layer != null)
                {
                    TblBgiEntity entity = RegisterEntity(dbConnection, bgiID, layer.LayerID);
                    if (entity != null)
                    {
                        RegisterEntityImage(dbConnection, bgiID, entity.EntityID, imageBytes, pointStart, pointEnd);
                    }
                }
                // The commit also runs when the layer or entity is null, keeping whatever was
                // already inserted.
                dbConnection.CommitTransaction();
            }
            catch
            {
                // Any exception undoes the whole import and is rethrown unchanged to Import's
                // caller.
                dbConnection.RollBackTransaction();
                throw;
            }
        }

        static TblBgiLayer RegisterLayers(DBConnection dbConnection, int bgiID, string layerNameHeader)
        {
            // The layer name is the BGI's layer prefix plus Bitmap; colour and line style are
            // converted from DXF BYBLOCK and SOLID.
            TblBgiLayer layer = new TblBgiLayer 
            { 
                BgiID = bgiID, 
                ColorCode = DxfImporter.DxfToCadColorCode(DxfColorCode.BYBLOCK), 
                LayerName = layerNameHeader + "Bitmap",
                LineStyle = DxfImporter.DxfToCadLineStyle(DxfLineStyle.SOLID), 
                Visible = true 
            }; // BGIデータレイヤ名を初期設定
            // WriteToDB reads LayerID only after this call.
            layer.AddToDB(dbConnection); // データベース登録

            return layer;
        }

        static TblBgiEntity RegisterEntity(DBConnection dbConnection, int bgiID, int layerID)
        {
            // The entity gets EOrder 0, colour 0, a solid line and no source type. EntityType is
            // the image member of the CAD enum, cast to Int32.
            TblBgiEntity entity = new TblBgiEntity
            { 
                LayerID = layerID, BgiID = bgiID, EOrder = 0, 
                EntityType = (Int32)Cad.CadEntity.EntityType.Iamge, ColorCode = 0, 
                LineStyle = Cad.CadEntity.LineStyle.SOLID, 
                SourceType = SrcEntityType.None 
            };
            // WriteToDB reads the entity's EntityID only after this insert.
            entity.AddToDB(dbConnection);
            return entity;
        }

        static void RegisterEntityImage(
            DBConnection dbConnection, int bgiID, int entityID, 
            byte[] imageBytes, Common.Coordinate pointStart, Common.Coordinate pointEnd)
        {
            { // 画像をトランザクション登録
                // The image row carries both the BGI ID and the entity ID, plus the raw PNG bytes
                // and the two corners.
                TblBgiEntityImage entity = new TblBgiEntityImage
                { 
                    EntityID = entityID, BgiID = bgiID, 
                    ImageBytes = imageBytes, PointStart = pointStart, PointEnd = pointEnd
                };
                entity.AddToDB(dbConnection);
            }
        }
    }
}
