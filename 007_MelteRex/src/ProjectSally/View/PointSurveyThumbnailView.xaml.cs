/*
 * Shows the .JPG thumbnails in PointSurveyThumbnailViewModel.ThumbnailPath as rows of five, in
 * natural file-name order, and opens a large image in an overlay when one is clicked. The view
 * model drives the view through three delegates set in the constructor: UpdateThumbnail rebuilds
 * the grid, GetRecaptureIndex returns the zero-based index of the last clicked thumbnail, and
 * CloseOverlay hides the overlay. Hiding the control clears the thumbnails, the large image and
 * that index. LogicalStringComparer supplies the order, comparing digit runs as numbers so
 * "10.JPG" follows "9.JPG".
 */
using ProjectSally.Model;
using ProjectSally.ViewModel;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Media;
using System.Collections;

namespace ProjectSally.View
{
    /// <summary>
    /// PointSurveyThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class PointSurveyThumbnailView : BaseView
    {

        private int _fileCount = 0;
        /// <summary>
        /// -1 means no thumbnail has been clicked since the grid was last built or the view was
        /// hidden.
        /// </summary>
        private int _recaptureIndex = -1;

        public PointSurveyThumbnailView()
        {
            // DataContextの生成はXAMLのInitializeComponent()が行う。
            // DataContextの生成、代入前にシステムコードに記述したイベント用メソッドを登録しても、
            // DataContext==nullなために正常に登録されず、プログラムエラーとなるので
            //  流れ: ビュー生成 -> DataContext生成、代入 -> ビューモデル生成
            // のための処置
            // 1. DataContextの生成を先に行う
            this.InitializeComponent();

            // ビューモデルを介してイベントメソッドをビューモデルから呼び出せるようにする

            // 2. 必ずnullが出ることはないのだが
            //    万一のためにDataContextの存在チェックを行う
            stacks.Children.Clear();

            // The delegates are set only when the DataContext created by InitializeComponent is a
            // PointSurveyThumbnailViewModel; otherwise none of them are assigned here.
            if (this.DataContext is PointSurveyThumbnailViewModel vm)
            {
                vm.UpdateThumbnail = new Action(() => { UpdateThumbnail(); });
                vm.GetRecaptureIndex = new Func<int>(() => { return GetRecaptureIndex(); });
                vm.CloseOverlay = new Action(() => { CloseOverlay(); });
            }

            // The next display starts empty until UpdateThumbnail runs again; clearing
            // largeImage.Source drops the reference to the decoded bitmap.
            this.IsVisibleChanged += (s, e) =>
            {
                // コントロールが非表示になった時の処理
                if (!this.IsVisible)
                {
                    // キャッシュしていたソースを開放するためにnullに設定
                    largeImage.Source = null;
                    _fileCount = 0;
                    _recaptureIndex = -1;
                    stacks.Children.Clear();
                    overlayGrid.Visibility = Visibility.Collapsed;
                    backRectangle.Visibility = Visibility.Collapsed;
                }
            };
        }

        private void UpdateThumbnail()
        {
            // キャッシュを行うとタイミングに依存した例外が発生するため、
            // ビューモデルは毎回DataContextから取得する。
            var viewModel = this.DataContext as PointSurveyThumbnailViewModel;
            // Without the view model the click command cannot be reached, so the current grid is
            // left as it is.
            if (viewModel == null)
                return;

            // 表示ソースのクリア
            largeImage.Source = null;
            _fileCount = 0;
            _recaptureIndex = -1;

            // 既存のサムネイルをクリア
            stacks.Children.Clear();

            // サムネイルの数
            var index = 0;

            // サムネイルの配列
            var files = Directory.GetFiles(PointSurveyThumbnailViewModel.ThumbnailPath).Where(x => x.EndsWith(".JPG")).ToArray();

            // コラム数カウント用
            _fileCount = files.Length;

            // ファイル名で整列
            Array.Sort(files, new LogicalStringComparer());

            // Only names ending in upper-case ".JPG" pass the case-sensitive filter; after
            // sorting, a file's position is its index, which picks both its grid cell and its
            // large image.
            foreach (var file in files)
            {
                // Every fifth file (index 0, 5, 10, ...) starts a new five-column row; the rest
                // join the last row. With 7 files, indices 0-4 fill row one and indices 5 and 6
                // take columns 0 and 1 of row two.
                Grid grid;

                // サムネイルの番号が5で割り切れる数のとき
                if (index % 5 == 0)
                {
                    // 新規イメージ配置用グリッドコンテナを生成
                    grid = new Grid { Margin = new Thickness(8) };
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    // サムネイル配置用スタックパネルに追加
                    stacks.Children.Add(grid);
                }
                else
                {
                    // The last child is the current row, because stacks was cleared above and only
                    // this loop adds to it.
                    grid = (stacks.Children[stacks.Children.Count - 1] as Grid);
                }

                // イメージコントロール
                var image = new System.Windows.Controls.Image
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Tag = index.ToString()
                };

                // マウスダウン時のハンドラ
                image.MouseDown += (s, e) =>
                {
                    // The large image is found by position, not by the thumbnail's file name: Tag
                    // holds the index, so the third thumbnail opens ThumbnailPath followed by
                    // "l\2.JPG".
                    using (FileStream stream = new FileStream($"{PointSurveyThumbnailViewModel.ThumbnailPath}l\\{(s as System.Windows.Controls.Image).Tag}.JPG", FileMode.Open, FileAccess.Read))
                    {
                        // BitmapCacheOption.OnLoad decodes the whole image while the stream is
                        // open, so the using block can close the file without the shown image
                        // losing its data or the file staying locked.
                        BitmapDecoder bitmapDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                        // 選択された大イメージのソースを表示
                        largeImage.Source = bitmapDecoder.Frames[0];
                    }

                    // グリッドの表示を有効化する
                    overlayGrid.Visibility = Visibility.Visible;
                    backRectangle.Visibility = Visibility.Visible;

                    // サムネイルがクリックされたことをビューモデルに通知する
                    viewModel.ImageClickedCommand.Execute(this);

                    // The index is stored after the command has run, so code run by
                    // ImageClickedCommand still reads the previous value through GetRecaptureIndex
                    // (-1 on the first click after a rebuild).
                    _recaptureIndex = int.Parse((s as System.Windows.Controls.Image).Tag as string);
                };

                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    BitmapDecoder bitmapDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    image.Source = bitmapDecoder.Frames[0];
                }

                // Captions count from 1, so index 0 reads "1枚目"; the label shares the image's
                // column and, added after it, is drawn on top at the top-left.
                Label label = new Label
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Style = Application.Current.Resources[typeof(Label)] as Style,
                    Content = (index + 1).ToString() + "枚目",
                    Background = Brushes.White,
                    Padding = new Thickness(5, 0, 5, 0),
                };

                // コンテナに配置
                Grid.SetColumn(image, index % 5);
                Grid.SetColumn(label, index % 5);
                grid.Children.Add(image);
                grid.Children.Add(label);

                // インクリメント
                index++;
            }
        }

        /// <summary>
        /// Serves as a XAML handler and is also called by CloseOverlay with null args; it only
        /// hides the overlay and leaves largeImage.Source and the stored index unchanged.
        /// </summary>
        private void OnCloseOverlay(object sender, RoutedEventArgs e)
        {
            overlayGrid.Visibility = Visibility.Collapsed;
            backRectangle.Visibility = Visibility.Collapsed;
        }

        private void CloseOverlay() {

            // オーバーレイを閉じる
            this.OnCloseOverlay(this, null);
        }

        private int GetRecaptureIndex()
        {
            return _recaptureIndex;
        }
    }

    // 整列比較クラス
    public class LogicalStringComparer : IComparer, IComparer<string>
    {
        bool _ignorecase;

        public LogicalStringComparer(bool ignoreCase) : base() { this._ignorecase = ignoreCase; }

        public LogicalStringComparer() : this(false) { }

        #region IComparer メンバー

        // IComparer<string>の実装メソッド
        public int Compare(string a, string b) { return LogStrCmp0(a, b, _ignorecase); }

        // IComparerの実装メソッド
        public int Compare(object a, object b) { return Compare(a.ToString(), b.ToString()); }

        /// <summary>
        /// Out-of-range positions read as '\0', which is neither a digit nor whitespace, so the
        /// loops treat it as the end of the string.
        /// </summary>
        private static char GetChar(string s, int index)
        {
            if (index < 0 || s.Length <= index) { return '\0'; }
            return s[index];
        }

        private static bool IsDigit(char c) { return ('0' <= c && c <= '9'); }

        private static bool IsSpace(char c) { return Char.IsWhiteSpace(c); }

        private static char ToUpper(char c)
        { return Char.ToUpper(c, System.Globalization.CultureInfo.InvariantCulture); }

        // 右揃えで数値を比較（桁数の多い方が大きい）
        private static int CompareRight(string a, string b, int ai, int bi)
        {
            // Used for digit runs not starting with '0': r keeps the first differing digit, but a
            // longer run wins anyway. "9" against "10": '9' > '1' sets r = 1, then a's run ends
            // while b still has '0', so -1 is returned and 9 sorts before 10.
            int r = 0;
            while (true)
            {
                char ca = GetChar(a, ai), cb = GetChar(b, bi);
                if (!IsDigit(ca) && !IsDigit(cb)) { return r; }
                if (!IsDigit(ca)) { return -1; }
                if (!IsDigit(cb)) { return 1; }
                if (ca < cb) { if (r == 0) { r = -1; } }
                else if (ca > cb) { if (r == 0) { r = 1; } }
                else if (ca == '\0' && cb == '\0') { return r; }
                ai++; bi++;
            }
        }

        // 左揃えで数値を比較（先頭が'0'の場合）
        private static int CompareLeft(string a, string b, int ai, int bi)
        {
            // Used when either run starts with '0': digits compare like a fraction, the first
            // difference decides and a run that ends first is smaller, so "01" against "1" returns
            // -1 at the first digit.
            while (true)
            {
                char ca = GetChar(a, ai), cb = GetChar(b, bi);
                if (!IsDigit(ca) && !IsDigit(cb)) { return 0; }
                if (!IsDigit(ca)) { return -1; }
                if (!IsDigit(cb)) { return 1; }
                if (ca < cb) { return -1; }
                if (ca > cb) { return 1; }
                ai++; bi++;
            }
        }

        // 比較処理
        private static int LogStrCmp0(string a, string b, bool foldCase)
        {
            // null sorts before any string, and two nulls are equal.
            if (a == null)
            {
                if (b == null) { return 0; }
                else { return -1; }
            }
            else if (b == null) { return 1; }

            // Separate positions are needed because whitespace is skipped on each side
            // independently.
            int ai = 0, bi = 0;
            while (true)
            {
                char ca = GetChar(a, ai), cb = GetChar(b, bi);

                //left whitespace test
                while (Char.IsWhiteSpace(ca))
                {
                    // Whitespace is skipped rather than compared, so "a b" and "ab" compare as
                    // equal.
                    ai++;
                    ca = GetChar(a, ai);
                }
                while (Char.IsWhiteSpace(cb))
                {
                    bi++;
                    cb = GetChar(b, bi);
                }

                // if both digit
                if (IsDigit(ca) && IsDigit(cb))
                {
                    // A zero on either side, as in "007" against "7", switches to digit-by-digit
                    // comparison. If the runs are equal, the loop steps one character and
                    // re-enters this test on the remaining digits.
                    if (ca == '0' || cb == '0')
                    {
                        // if left,   数値 - 数値 : '0'の場合上下関係あり
                        var r = CompareLeft(a, b, ai, bi);
                        if (r != 0) return r;
                    }
                    else
                    {
                        // if right,  数値 - 数値
                        var r = CompareRight(a, b, ai, bi);
                        if (r != 0) return r;
                    }
                }

                // if both '\0'
                if (ca == '\0' && cb == '\0') { return 0; }

                // if case around IgnoreCase
                if (foldCase) { ca = Char.ToUpper(ca); cb = Char.ToUpper(cb); }

                // if diff, compare both value.
                if (ca < cb) { return -1; }
                // Characters compare by UTF-16 code, so without case folding 'B' sorts before 'a';
                // the folding above uses the current culture's Char.ToUpper.
                if (ca > cb) { return 1; }
                ai++; bi++;
            }
        }
        #endregion

        /// <summary>
        /// LogStrCmp is case-sensitive; LogStrCmpCaseCmp upper-cases letters before comparing.
        /// </summary>
        public int LogStrCmp(string a, string b) { return LogStrCmp0(a, b, false); }
        public int LogStrCmpCaseCmp(string a, string b) { return LogStrCmp0(a, b, true); }
    }
}
