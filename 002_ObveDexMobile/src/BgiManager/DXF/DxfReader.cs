  /*
   * Reads a DXF text file as group-code/value pairs, two trimmed lines per pair, skipping 999
   * comment pairs. Parsers can push pairs back to look ahead; pushed-back pairs sit on a stack, so
   * several UnreadPair calls come back in reverse order. LineNumber moves back and forth by two
   * lines to stay matched to the pair returned next. Length and Position expose the underlying
   * stream for progress reporting.
   */
  using System;
  using System.Collections.Generic;
  using System.Text;
  using System.IO;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// DXF用ReadClass
    /// </summary> 
    internal class DxfReader : IDisposable
    {
      #region メンバ変数
      private StreamReader _reader;
      /// <summary>
      /// Last-in, first-out store of pairs handed back by UnreadPair; ReadPair empties it before
      /// reading the file.
      /// </summary>
      private Stack<DxfPair> _unreadStack = new Stack<DxfPair>();
      #endregion

      #region コンストラクタ/デストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="path">ファイルパス</param>
      public DxfReader(string path)
      {
        _reader = new StreamReader(path);
        LineNumber = 0;
        // Length is taken once, when the file is opened.
        this.Length = _reader.BaseStream.Length;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="path">ファイルパス</param>
      /// <param name="encoding">エンコーディング</param>
      public DxfReader(string path, Encoding encoding)
      {
        _reader = new StreamReader(path, encoding);
        LineNumber = 0;
        this.Length = _reader.BaseStream.Length;
      }
      /// <summary>
      /// 破壊時の処理
      /// </summary>
      public void Dispose()
      {
        if (_unreadStack != null)
        {
          _unreadStack.Clear();
          _unreadStack = null;
        }
        if (_reader != null)
        {
          _reader.Dispose();
          _reader = null;
        }
      }
      #endregion

      #region プロパティ
      public int LineNumber
      {
        get;
        private set;
      }
      public long Length
      {
        get;
        private set;
      }
      public long Position
      {
        get
        {
          return _reader.BaseStream.Position;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// 読み込みコード取得
      /// </summary>
      public DxfPair ReadPair()
      {
        DxfPair pair;
        // Taking a pushed-back pair restores the two lines that UnreadPair subtracted.
        if (_unreadStack.Count > 0)
        {
          pair = _unreadStack.Pop();
          LineNumber += 2;
        }
        else
        {
          // Loops only to skip comment pairs (code 999). At the end of the stream, pair stays null
          // and null is returned.
          do
          {
            pair = null;
            if (_reader.Peek() >= 0)
            {
              int code = ReadGroupCode();
              // A code line with no value line after it throws MissingPairValue.
              if (_reader.Peek() < 0)
              {
                throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingPairValue, LineNumber);
              }
              string data = ReadAssociatedValue();
              pair = new DxfPair(code, data);
            }
          } while (pair != null && pair.Code == 999);
        }
        return pair;
      }
      /// <summary>
      /// 指定したグループコードを入力格納
      /// </summary>
      public void UnreadPair(DxfPair pair)
      {
        // Nothing is pushed when fewer than two lines have been read, and null is ignored, so
        // callers can pass back the result of a read that hit the end.
        if (LineNumber >= 2 && pair != null)
        {
          _unreadStack.Push(pair);
          LineNumber -= 2;
        }
      }
      #endregion

      #region 内部メソッド
      /// <summary>
      /// グループコードを読み込む
      /// </summary>
      private int ReadGroupCode()
      {
        LineNumber++;
        // Trimming lets indented codes such as "  0" parse.
        var line = _reader.ReadLine().Trim();
        return ParseGroupCode(line);
      }
      /// <summary>
      /// 値を読み込む
      /// </summary>
      private string ReadAssociatedValue()
      {
        LineNumber++;
        return _reader.ReadLine().Trim();
      }
      /// <summary>
      /// グループコードを解析する
      /// </summary>
      private int ParseGroupCode(string strCode)
      {
        try
        {
          // Any code line that is not an integer throws InvalidGroupCode at the line just read.
          return int.Parse(strCode);
        }
        catch
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidGroupCode, LineNumber);
        }
      }
      #endregion
    }
  }
