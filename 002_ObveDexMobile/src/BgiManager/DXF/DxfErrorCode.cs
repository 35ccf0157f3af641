namespace ObveDex.Mobile.BgiManager.DXF
{
    /// <summary>
    /// DxfErrorCode
    /// </summary>
    public enum DxfErrorCode
    {
        /// <summary>
        /// Codes are grouped by thousands: 1xxx pair values, 2xxx sections, 3xxx tables, 4xxx
        /// blocks, 5xxx entities. Success is the only zero, so a nonzero result means failure.
        /// </summary>
        Success                     = 0000,

        #region Group code & Pair Value error

        /// <summary>
        /// グループコードが不正
        /// </summary>
        InvalidGroupCode            = 1001,                    
        /// <summary>
        /// グループコードはあるが値がない
        /// </summary>
        MissingPairValue            = 1002,                  
        /// <summary>
        /// 値がグループコードの型と合っていない
        /// </summary>
        InvalidPairValue            = 1003,                  
        /// <summary>
        /// 終了文字（EOF）がない
        /// </summary>
        MissingEOF                  = 1004, 
        /// <summary>
        /// 識別語（Keyword）のグループコードを期待していたが違った
        /// </summary>
        UnexpectedKeyword           = 1005,
        /// <summary>
        /// 座標値の順序が不正
        /// </summary>
        InvalidCoordinateOrder      = 1006,

        #endregion

        #region Section error

        /// <summary>
        /// セクション開始を予期していたが違った
        /// </summary>
        ExpectedSECTION             = 2001, 
        /// <summary>
        /// セクション名がない
        /// </summary>
        MissingSectionName          = 2002,               
        /// <summary>
        /// セクション終了（ENDSEC）がない
        /// </summary>
        MissingENDSEC               = 2003,                  

        #endregion

        #region Table error

        /// <summary>
        /// テーブル開始識別（TABLE）を予期していたが違った
        /// </summary>
        ExpectedTABLE               = 3001,                   
        /// <summary>
        /// テーブルの種類を指定していない
        /// </summary>
        MissingTableType            = 3002,               
        /// <summary>
        /// テーブル終了（ENDTAB)がない
        /// </summary>
        MissingENDTAB               = 3003,                   

        /// <summary>
        /// レイヤー識別（LAYER）を予期していたが違った
        /// </summary>
        ExpectedLAYER               = 3004,               
        /// <summary>
        /// レイヤーの必要なパラメータが不足している
        /// </summary>        
        MissingParamsInLayer        = 3005,


        #endregion

        #region Block error

        /// <summary>
        /// ブロック開始識別（BLOCK）を予期していたが違った
        /// </summary>
        ExpectedBLOCK               = 4001,                 
        /// <summary>
        /// ブロック終了（ENDBLK）がない
        /// </summary>
        MissingENDBLK               = 4002,
        /// <summary>
        /// ブロックの必要なパラメータが不足している
        /// </summary>
        MissingParamsInBlock        = 4003,

        #endregion

        #region Entity error

        /// <summary>
        /// エンティティ識別語を期待したが違った
        /// </summary>
        ExpectedEntityType          = 5001,                  
        /// <summary>
        /// SEQEND識別語がない
        /// </summary>
        MissingSEQEND               = 5002,
        /// <summary>
        /// エンティティの必要なパラメータが不足している
        /// </summary>
        MissingParamsInEntity       = 5003,

        /// <summary>
        /// This is the last member, so any new entity code goes after it with a comma added.
        /// </summary>
        InvalidSplineParams         = 5004

        #endregion
    }
}
