/*
 * Stores an image entity: two corner coordinates, PointStart and PointEnd, and the encoded image
 * bytes, under the EntityID of a BgiEntity row. GetCreateTable makes that EntityID the primary key
 * and links it to BgiEntity. Writes take ImageBytes into the table. Reads fill ImageBytes and then
 * decode them into a WPF BitmapFrame on the application's dispatcher, so Image is set only by a
 * read. As in the circle table, the insert writes EntityID itself and OnSetupLastIndentity does
 * nothing, while BaseTables drives the rest through the overridden parameter, data and read
 * callbacks.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiEntityImage : BaseTables
    {
        /// <summary>
        /// Table name, also the prefix passed to SqlTool when reading columns and used in the BgiID
        /// delete.
        /// </summary>
        public const string KEYNAME = "BgiEntityImage";
        /// <summary>
        /// constructor
        /// </summary>
        public TblBgiEntityImage()
            : base(TblBgiEntityImage.KEYNAME, "EntityID")
        {
            // The -1 key keeps DeleteFromDB from running until a real EntityID is set; both
            // corners start as Distance.DataEmpty, and there is no image yet.
            EntityID = -1;
            BgiID = -1;
            PointStart = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            PointEnd = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Image = null;
            ImageBytes = null;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public TblBgiEntityImage(int entityID, int BgiID)
          : base(TblBgiEntityImage.KEYNAME, "EntityID")
        {
            // The parameter BgiID has the same name as the property, so "this." is needed to reach
            // the property.
            this.EntityID = entityID;
            this.BgiID = BgiID;
            PointStart = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            PointEnd = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Image = null;
            ImageBytes = null;
        }


        /* -- About Columns -- */
        /// <summary>
        /// Id
        /// </summary>
        public int EntityID { get; internal set; }
        /// <summary>
        /// BgiID_
        /// </summary>
        internal int BgiID { get; set; }
        /// <summary>
        /// PointStart
        /// </summary>
        public Coordinate PointStart { get; set; }
        /// <summary>
        /// PointEnd
        /// </summary>
        public Coordinate PointEnd { get; set; }
        /// <summary>
        /// Image
        /// </summary>
        public BitmapFrame Image { get; private set; }
        /// <summary>
        /// ImageBytes
        /// </summary>
        public byte[] ImageBytes { get; set; }


        /* --- BASIC TRANSCATION PART --- */
        /// <summary>
        /// AddToDB
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblBgiEntityImage> list)
        {
            TblBgiEntityImage c = new TblBgiEntityImage();
            // Each corner takes three columns, N1/E1/Z1 and N2/E2/Z2; only ImageBytes is stored,
            // never the decoded Image.
            string SQL = "INSERT INTO BgiEntityImage "
                            + "(EntityID, BgiID, N1, E1, Z1, N2, E2, Z2, ImageBytes) "
                            + "VALUES "
                            + "(@EntityID, @BgiID, @N1, @E1, @Z1, @N2, @E2, @Z2, @ImageBytes)";
            return c.AddToDB(dbConnection, list, SQL);
        }

        /// <summary>
        /// ReadFromDB
        /// </summary>
        public static TblBgiEntityImage ReadFromDB(DBConnection dbConnection, int entID)
        {
            // Reads one row by EntityID; OnReadFromDB decodes the image during the read, so a row
            // with bytes also needs the application dispatcher.
            TblBgiEntityImage c = new TblBgiEntityImage();
            return c.ReadFromDB<TblBgiEntityImage>(dbConnection, entID);
        }
        /// <summary>
        /// SearchDB
        /// </summary>
        public static List<TblBgiEntityImage> SearchDB(DBConnection dbConnection, String searchCondition, String orderCondition)
        {
            TblBgiEntityImage c = new TblBgiEntityImage();
            return c.SearchDB<TblBgiEntityImage>(dbConnection, searchCondition, orderCondition);
        }
        /// <summary>
        /// SearchDB
        /// </summary>
        public static List<TblBgiEntityImage> SearchDB(DBConnection dbConnection, int entID)
        {
            // Filters on the primary key EntityID, so the list holds at most one image, e.g. entID
            // 40 gives "EntityID = 40".
            string searchCondition = "EntityID = " + entID.ToString();
            return SearchDB(dbConnection, searchCondition, null);
        }
        /// <summary>
        /// Count
        /// </summary>
        public static int Count(DBConnection dbConnection, String searchCondition)
        {
            TblBgiEntityImage c = new TblBgiEntityImage();
            return c.Count<TblBgiEntityImage>(dbConnection, searchCondition);
        }
        /// <summary>
        /// DeleteFromDB
        /// </summary>
        public static bool DeleteFromDB(DBConnection dbConnection, int entID)
        {
            TblBgiEntityImage c = new TblBgiEntityImage();
            // The id goes to the base delete for this table, whose key column the constructor
            // names as EntityID.
            return c.DeleteFromDB<TblBgiEntityImage>(dbConnection, entID);
        }
        /// <summary>
        /// DeleteFromDBByBgiId
        /// </summary>
        public static bool DeleteFromDBByBgiId(DBConnection dbConnection, int bgiID)
        {
            // Removes every image of one Bgi; the result is true only when at least one row was
            // deleted.
            string SQL = string.Format("DELETE FROM {0} WHERE {1} = {2}", KEYNAME, "BgiID", bgiID.ToString());
            return (0 < DeleteFromDB(dbConnection, SQL));
        }
        /// <summary>
        /// AddToDB
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false; otherwise the object goes through the batch insert as
            // a one-element list.
            if (dbConnection != null)
            {
                List<TblBgiEntityImage> list = new List<TblBgiEntityImage>(1);
                list.Add(this);
                return TblBgiEntityImage.AddToDB(dbConnection, list);
            }
            else
                return false;
        }
        /// <summary>
        /// DeleteFromDB
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Needs a key above zero. Modified is set true afterwards whatever the delete
            // returned.
            if ((dbConnection != null) && (EntityID > 0))
            {
                bool b = DeleteFromDB(dbConnection, EntityID);
                Modified = true;
                return b;
            }
            else
                return false;
        }
        /* --- BASIC TRANSCATION PART END --- */

        /// <summary>
        /// OnSetupParameters
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // isUpdate is not looked at, so the key is always a parameter, as the insert SQL
            // needs.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N1", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E1", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z1", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N2", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E2", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z2", SqlTool.DBItemType.Double);
            // The bytes go into an Image-typed parameter, matching the column type in
            // GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ImageBytes", SqlTool.DBItemType.Image);
        }

        /// <summary>
        /// OnSetupDatas
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter turns the generic input into this table's type so its fields can be read.
            TblBgiEntityImage c = TConverter<T, TblBgiEntityImage>(input);

            //we cannot update Object key
            SqlTool.SetObject(sqlCommand, "@EntityID", c.EntityID);
            SqlTool.SetObject(sqlCommand, "@BgiID", c.BgiID);
            
            // The coordinates go through SetDistance, unlike the circle table, which passes its
            // parts to SetObject.
            SqlTool.SetDistance(sqlCommand, "@N1", c.PointStart.N);
            SqlTool.SetDistance(sqlCommand, "@E1", c.PointStart.E);
            SqlTool.SetDistance(sqlCommand, "@Z1", c.PointStart.Z);
            SqlTool.SetDistance(sqlCommand, "@N2", c.PointEnd.N);
            SqlTool.SetDistance(sqlCommand, "@E2", c.PointEnd.E);
            SqlTool.SetDistance(sqlCommand, "@Z2", c.PointEnd.Z);
            
            // A null ImageBytes is passed on as it is; OnReadFromDB treats a null read as no
            // image.
            SqlTool.SetObject(sqlCommand, "@ImageBytes", c.ImageBytes);
        }

        /// <summary>
        /// OnReadFromDB
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Cleared first so a freshly read row counts as unchanged.
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KEYNAME, "EntityID");
            BgiID = SqlTool.GetInt(reader, KEYNAME, "BgiID");

            // Each corner is rebuilt from its three Distance columns, reversing the split in
            // OnSetupDatas.
            Distance n1 = SqlTool.GetDistance(reader, KEYNAME, "N1");
            Distance e1 = SqlTool.GetDistance(reader, KEYNAME, "E1");
            Distance z1 = SqlTool.GetDistance(reader, KEYNAME, "Z1");
            PointStart = new Coordinate(n1, e1, z1);
            Distance n2 = SqlTool.GetDistance(reader, KEYNAME, "N2");
            Distance e2 = SqlTool.GetDistance(reader, KEYNAME, "E2");
            Distance z2 = SqlTool.GetDistance(reader, KEYNAME, "Z2");
            PointEnd = new Coordinate(n2, e2, z2);

            // The raw column value is cast to a byte array. When it is null the method ends here,
            // and Image is left as it was, which is null for a new object.
            ImageBytes = (byte[])SqlTool.GetObject(reader, KEYNAME, "ImageBytes");
            if (ImageBytes == null)
                return;
            
            // The stream only needs to live while the frame is created. BitmapCacheOption.OnLoad
            // reads all pixels at creation, and Dispatcher.Invoke runs the delegate synchronously,
            // so the frame is complete before the using block disposes the stream.
            using (MemoryStream ms = new MemoryStream(ImageBytes))
            {            
                // A BitmapFrame is a WPF dispatcher object tied to the thread that creates it, so
                // it is made on the application's dispatcher, where that thread can use it. This
                // needs Application.Current to be set.
                System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    // PreservePixelFormat keeps the stored pixel format instead of converting it
                    // on load.
                    BitmapFrame frame = BitmapFrame.Create(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    // Assigned inside the delegate, so Image is set on the dispatcher thread
                    // before Invoke returns.
                    Image = frame;
                }
                );
            }

        }

        /// <summary>
        /// OnSetupLastIndentity
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            //It doesn't exist id column
            return;
        }

        /// <summary>
        /// GetCreateTable
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            // The key follows the circle table's pattern: EntityID is the primary key, written by
            // the insert and tied to BgiEntity by the constraint below.
            SqlCreate.AddPrimaryKey(ref list, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "N1", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "E1", SqlTool.DBItemType.Double);
            // Only the two Z columns get the extra true argument to AddItem.
            SqlCreate.AddItem(ref list, "Z1", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "N2", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "E2", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Z2", SqlTool.DBItemType.Double, true);
            // ImageBytes uses the Image column type, the same type its parameter is declared with
            // in OnSetupParameters.
            SqlCreate.AddItem(ref list, "ImageBytes", SqlTool.DBItemType.Image);
            SqlCreate.AddConstraint(ref list, "EntityID", "BgiEntity");
            return SqlCreate.GetCreateTable(TblBgiEntityImage.KEYNAME, list);
        }


    }
}
