/*
 * Holds the state of bindable UI items. Each item has a current selection stored as a
 * SelectItemData (a Data value paired with display Text) and an optional history list of earlier
 * choices, and every property change is reported through INotifyPropertyChanged. SetData is the
 * central step. It replaces the selection with a fresh SelectItemData, writes its Data while
 * _isSettingData is raised, raises SelectedChanged and looks up SelectIndex in StackList by
 * comparing data and text. ViewObject adds the history: ReadStack rebuilds StackList from strings
 * loaded by a StackTool, and SetStackItem applies a chosen entry, then writes and rereads the
 * history. Also included are menu-item helpers and entity classes for a hamburger menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Media;
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Adds a history list to BaseViewObject. Subclasses supply OnGetStackItem to turn stored
    /// strings into entries and WriteStack to save. With the base versions, ReadStack adds nothing
    /// from StackTool.
    /// </summary>
    public class ViewObject : BaseViewObject
    {
        private bool _isAddUnit;

        /// <summary>
        /// Both constructors create StackList before any other member runs. ReadStack and
        /// SelectLastStackList use it without a null check.
        /// </summary>
        public ViewObject()
        {
            this.StackList = new List<SelectItemData>();
            this.AcceptEmpty = false;
            this.StackTool = new StackTool(StackDataType.Nomal);
        }

        public ViewObject(StackDataType dataType)
        {
            this.StackList = new List<SelectItemData>();
            this.AcceptEmpty = false;
            this.StackTool = new StackTool(dataType);
        }

        public bool AcceptEmpty { get; set; }

        public bool IsAddUnit
        {
            get { return this._isAddUnit; }
            // Set raises PropertyChanged only when the new value differs from the stored one.
            set { Set(ref _isAddUnit, value); }
        }

        public void Clear()
        {
            // Empties only the history. The current SelectItemData, SelectIndex and StackTool stay
            // as they are.
            if (StackList != null)
            {
                StackList.Clear();
            }
        }

        /// <summary>
        /// Replaces the history with one entry per element. The list is cleared even when the
        /// argument is null, so a null argument leaves StackList empty and returns false.
        /// </summary>
        public bool AddRange<T>(List<T> list)
        {
            if (StackList != null)
            {
                StackList.Clear();
            }
            
            if (list != null)
            {
                // For example, a List<int> {3, 5} with the default hook gives the entries (3, "3")
                // and (5, "5").
                foreach (T i in list)
                {
                    this.OnStackListAdd(i);
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Default wrapping uses the item as Data and its ToString as Text. Subclasses override
        /// this to choose other display text.
        /// </summary>
        protected virtual void OnStackListAdd<T>(T item)
        {
            SelectItemData data = new SelectItemData(item, item.ToString());
            StackList.Add(data);
        }

        public bool SelectFirstStackList()
        {
            // The two-argument call binds to SetData(object, string) rather than the overload with
            // the optional bool, because C# prefers the candidate that needs no default argument.
            // That overload computes IsSame from the old and new text.
            SelectItemData data = Util.Find(StackList, 0);
            if (data != null)
            {
                SetData(data.Data, data.Text);
                return true;
            }

            return false;
        }

        public bool SelectSecondStackList()
        {
            SelectItemData data = Util.Find(StackList, 1);
            if (data != null)
            {
                SetData(data.Data, data.Text);
                return true;
            }

            return false;
        }

        public bool SelectLastStackList()
        {
            // On an empty list the index passed is -1. Util.Find then decides whether that gives
            // null, and a null result makes this method return false.
            SelectItemData data = Util.Find(StackList, StackList.Count - 1);
            if (data != null)
            {
                SetData(data.Data, data.Text);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the chosen entry by Text, not by Data, and takes the first entry whose text
        /// matches. A null item or a text with no match does nothing, including no history write.
        /// </summary>
        public async System.Threading.Tasks.Task SetStackItem(SelectItemData item)
        {
            if (item != null)
            {
                int index = StackList.FindIndex(input => input.Text == item.Text);
                if (0 <= index)
                {
                    SelectItemData data = Util.Find(StackList, index);
                    if (data != null)
                    {
                        // Typed subclasses receive the value through their Item property, and the
                        // cast must match the stored Data or it throws InvalidCastException. Other
                        // types go straight to SetData. The selection is applied before the write
                        // below starts.
                        if (this is ViewDistance)
                        {
                            (this as ViewDistance).Item = (Distance)data.Data;
                        }
                        else if (this is ViewInt)
                        {
                            (this as ViewInt).Item = (int)data.Data;
                        }
                        else if (this is ViewAngle)
                        {
                            (this as ViewAngle).Item = (Angle)data.Data;

                        }
                        else if (this is ViewTemperature)
                        {
                            (this as ViewTemperature).Item = (Temperature)data.Data;
                        }
                        else if (this is ViewPressure)
                        {
                            (this as ViewPressure).Item = (Pressure)data.Data;
                        }
                        else
                        {
                            SetData(data.Data, data.Text);
                        }
                        
                        // Writing the history runs off the calling thread; ReadStack then clears
                        // and refills StackList back on the calling thread.
                        await System.Threading.Tasks.Task.Run(() => {
                            WriteStack();
                        });
                        ReadStack();
                    }
                }
            }
        }

        #region StackTool

        /// <summary>
        /// Owns the stored history for this object. StackDataType is fixed at construction, so
        /// DataType cannot change afterwards.
        /// </summary>
        protected StackTool StackTool { get; set; }

        public virtual string StackPath
        {
            get
            {
                return this.StackTool.StackPath;
            }
            // Setting the path reloads StackList immediately, so any entries added by hand before
            // this point are replaced.
            set
            {
                this.StackTool.StackPath = value;
                this.ReadStack();
            }
        }

        public StackDataType DataType
        {
            get
            {
                return this.StackTool.DataType;
            }
        }

        public bool IsShowStackList { get; set; }

        /// <summary>
        /// Rebuilds StackList from the StackTool's strings. If the first entry has empty Text, it
        /// survives the rebuild and stays first. The copy is a new SelectItemData built from the
        /// same Data and Text with no change callback.
        /// </summary>
        public void ReadStack()
        {
            SelectItemData temp = null;
            SelectItemData data = Util.Find(StackList, 0);
            if (data != null)
            {
                // Only an empty-text first entry is kept. Every other entry after the reload comes
                // from StackTool.
                if (data.Text == string.Empty)
                {
                    temp = new SelectItemData(data.Data, data.Text);
                }
            }

            // The copy above must be taken before this Clear, because Clear drops the original
            // entry.
            StackList.Clear();
            this.StackTool.ReadStack();
            if (this.StackTool.StackList != null)
            {
                foreach (string item in this.StackTool.StackList)
                {
                    // Strings for which the hook returns null are skipped rather than added as
                    // empty entries.
                    SelectItemData select = OnGetStackItem(item);
                    if (select != null)
                    {
                        StackList.Add(select);
                    }
                }
            }

            if (temp != null)
            {
                // Reinserted after the loaded entries so that it keeps index 0.
                StackList.Insert(0, temp);
            }
        }

        /// <summary>
        /// No-op by default. SetStackItem calls it on a thread-pool thread, so overrides run off
        /// the calling thread.
        /// </summary>
        public virtual void WriteStack() { }

        /// <summary>
        /// Returning null drops the string from StackList. This base version therefore loads no
        /// history.
        /// </summary>
        public virtual SelectItemData OnGetStackItem(string item) { return null; }

        #endregion
    }

    /// <summary>
    /// Base state for bindable UI items: images, texts, colours, flags and the current selection.
    /// Every property with a backing field notifies through Set. The selection logic in SetData,
    /// DataPropertyChanged and Compare keeps SelectIndex in step with StackList.
    /// </summary>
    public class BaseViewObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Starting value shared by the three image-list animation span properties.
        /// </summary>
        private const int ANIMATION_SPAN = 500;

        #region Property
        private System.Windows.Media.Imaging.BitmapFrame _image;
        private bool _isGoneIcon;
        private List<System.Drawing.Icon> _imageLeftList;
        private int _imageLeftAnmationSpan;
        private bool _isGoneImageLeftList;
        private List<System.Drawing.Icon> _imageCenterList;
        private int _imageCenterAnmationSpan;
        private bool _isGoneImageCenterList;
        private List<System.Drawing.Icon> _imageRightList;
        private int _imageRightAnmationSpan;
        private bool _isGoneImageRightList;
        private string _textMain;
        private string _textSub;
        private string _textData;
        private System.Drawing.Color _textMainColor;
        private System.Drawing.Color _textDataColor;
        private SelectItemData _selectItemData;
        private object _min;
        private object _max;
        private double _Round;
        /// <summary>
        /// Public backing field. Writing it directly skips the PropertyChanged that the
        /// InputScopeName setter raises.
        /// </summary>
        public System.Windows.Input.InputScope _inputScopeName;
        private bool _visible;
        private bool _enable;
        private bool _readOnly;
        private bool _editable;
        private bool _IsPassword;
        private bool _checked;
        /// <summary>
        /// True only while SetData assigns SelectItemData.Data. DataPropertyChanged uses it to tell
        /// SetData's own write from writes made elsewhere.
        /// </summary>
        private bool _isSettingData;

        /// <summary>
        /// These are delegate fields, not events, so callers invoke them after a null check. The
        /// sender varies: SetData passes this object, DataPropertyChanged passes the new Data
        /// value, and OnInputTextChangedCommand passes the input item.
        /// </summary>
        public System.EventHandler SelectedChanged;
        public System.EventHandler SelectItemDataChanged;
        #endregion

        public BaseViewObject()
        {
            this.Image = null;
            this.IsGoneIcon = true;

            this.ImageLeftList = new List<Icon>();
            this.ImageLeftAnmationSpan = ANIMATION_SPAN;
            this.IsGoneImageLeftList = false;

            this.ImageCenterList = new List<Icon>();
            this.ImageCenterAnmationSpan = ANIMATION_SPAN;
            this.IsGoneImageCenterList = false;

            this.ImageRightList = new List<Icon>();
            this.ImageRightAnmationSpan = ANIMATION_SPAN;
            this.IsGoneImageRightList = false;

            this.TextMain = string.Empty;
            this.TextSub = string.Empty;
            // The selection is built with DataPropertyChanged as its callback, so later writes to
            // its Data report back here. StackList is still null during this base constructor, so
            // the setter's list lookup is skipped.
            this.SelectItemData = new SelectItemData(new EventHandler(this.DataPropertyChanged));

            // Replaces the Transparent value from the field initializer with Color.Empty.
            this.BackColor = System.Drawing.Color.Empty;
            this.Visible = true;
            this.Enabled = true;
            this.ReadOnly = false;
            this.Editable = true;

            this.ImageItemMenu = null;

            this.ProgressEnabled = true;
            this.UnitString = string.Empty;

            this.TextMainWeight = 1.0f;
            this.TextSubWeight = 1.0f;
            this.TextDataWeight = 1.0f;
            this.TextMainColor = System.Drawing.Color.Black;
            this.TextDataColor = System.Drawing.Color.Black;
        }

        #region "Property"

        public System.Windows.Media.Imaging.BitmapFrame Image
        {
            get { return this._image; }
            set { Set(ref _image, value); }
        }

        public bool IsGoneIcon
        {
            get { return this._isGoneIcon; }
            set { Set(ref _isGoneIcon, value); }
        }

        public List<System.Drawing.Icon> ImageLeftList
        {
            get { return this._imageLeftList; }
            set { Set(ref _imageLeftList, value); }
        }

        public int ImageLeftAnmationSpan
        {
            get { return this._imageLeftAnmationSpan; }
            set { Set(ref _imageLeftAnmationSpan, value); }
        }

        public bool IsGoneImageLeftList
        {
            get { return this._isGoneImageLeftList; }
            set { Set(ref _isGoneImageLeftList, value); }
        }

        public List<System.Drawing.Icon> ImageCenterList
        {
            get { return this._imageCenterList; }
            set { Set(ref _imageCenterList, value); }
        }

        public int ImageCenterAnmationSpan
        {
            get { return this._imageCenterAnmationSpan; }
            set { Set(ref _imageCenterAnmationSpan, value); }
        }

        public bool IsGoneImageCenterList
        {
            get { return this._isGoneImageCenterList; }
            set { Set(ref _isGoneImageCenterList, value); }
        }

        public List<System.Drawing.Icon> ImageRightList
        {
            get { return this._imageRightList; }
            set { Set(ref _imageRightList, value); }
        }

        public int ImageRightAnmationSpan
        {
            get { return this._imageRightAnmationSpan; }
            set { Set(ref _imageRightAnmationSpan, value); }
        }

        public bool IsGoneImageRightList
        {
            get { return this._isGoneImageRightList; }
            set { Set(ref _isGoneImageRightList, value); }
        }

        public string TextMain
        {
            get { return this._textMain; }
            set { Set(ref _textMain, value); }
        }

        public string TextSub
        {
            get { return this._textSub; }
            set { Set(ref _textSub, value); }
        }

        public string TextData
        {
            get { return this._textData; }
            set { Set(ref _textData, value); }
        }

        public System.Drawing.Color TextMainColor
        {
            get { return this._textMainColor; }
            set { Set(ref _textMainColor, value); }
        }

        public System.Drawing.Color TextDataColor
        {
            get { return this._textDataColor; }
            set { Set(ref _textDataColor, value); }
        }

        /// <summary>
        /// Null unless a derived class assigns it. Every base-class use checks for null first.
        /// </summary>
        public List<SelectItemData> StackList { get; set; }

        /// <summary>
        /// -1 means the selection has not been found in StackList. SetData updates it only when
        /// StackList has entries, so with an empty list the previous value stays.
        /// </summary>
        public int SelectIndex { get; set; } = -1;

        public SelectItemData SelectItemData
        {
            get { return this._selectItemData; }
            set
            {
                // Compared before the assignment so that the old selection is still available. The
                // result becomes IsSame when the value is found in the history.
                var isCompareSelectItemData = Compare(this._selectItemData, value);

                Set(ref _selectItemData, value);

                if (StackList != null)
                {
                    // SelectItemData does not override Equals, so this finds the exact instance
                    // held in the list. In that case SetData replaces the selection with a fresh
                    // copy. That copy is not in the list, so the nested setter call finds nothing
                    // and the recursion stops.
                    int index = StackList.FindIndex(x => x.Equals(value));
                    if (0 <= index && index < StackList.Count)
                    {
                        SelectItemData data = StackList[index];
                        // The three-argument call binds to the overload that takes isSame from the
                        // caller.
                        SetData(data.Data, data.Text, isCompareSelectItemData);
                    }
                }
            }
        }

        private System.Drawing.Color _backColor = System.Drawing.Color.Transparent;
        public System.Drawing.Color BackColor
        {
            get { return this._backColor; }
            set { Set(ref _backColor, value); }
        }

        public object Min
        {
            get { return this._min; }
            set { Set(ref _min, value); }
        }

        public object Max
        {
            get { return this._max; }
            set { Set(ref _max, value); }
        }

        public double Round
        {
            get { return this._Round; }
            set { Set(ref _Round, value); }
        }

        public System.Windows.Input.InputScope InputScopeName
        {
            get { return this._inputScopeName; }
            set { Set(ref _inputScopeName, value); }
        }

        public bool Visible
        {
            get { return this._visible; }
            set { Set(ref _visible, value); }
        }

        public bool Enabled
        {
            get { return this._enable; }
            set { Set(ref _enable, value); }
        }

        public bool ReadOnly
        {
            get { return this._readOnly; }
            set { Set(ref _readOnly, value); }
        }

        public bool Editable
        {
            get { return this._editable; }
            set { Set(ref _editable, value); }
        }

        public bool IsPassword
        {
            get { return _IsPassword; }
            set
            {
                _IsPassword = value;
                // Any assignment, true or false, switches ViewControlType to EditPassword. This
                // setter raises no PropertyChanged.
                this.ViewControlType = Common.ViewControlType.EditPassword;
            }
        }

        public string UnitString { get; set; }

        /// <summary>
        /// ImageItemMenu, ImageItemStack, LoadUri and the text weights have internal setters, so
        /// code outside the assembly can only read them.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapFrame ImageItemMenu { get; internal set; }

        public System.Windows.Media.Imaging.BitmapFrame ImageItemStack { get; internal set; }

        public int ID { get; private set; }

        public bool ProgressEnabled { get; set; }

        public string LoadUri { get; internal set; }

        public float TextMainWeight { get; internal set; }

        public float TextSubWeight { get; internal set; }

        public float TextDataWeight { get; internal set; }

        #endregion

        #region Check

        public bool Checked
        {
            get { return this._checked; }
            set { Set(ref _checked, value); }
        }

        #endregion

        #region Appearance

        private System.Windows.Media.SolidColorBrush _backgroundColor = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
        public System.Windows.Media.SolidColorBrush BackgroundColor
        {
            get { return this._backgroundColor; }
            set { Set(ref this._backgroundColor, value); }
        }

        private System.Windows.Media.SolidColorBrush _isSelectColor = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
        public System.Windows.Media.SolidColorBrush IsSelectColor
        {
            get { return this._isSelectColor; }
            set { Set(ref _isSelectColor, value); }
        }

        /// <summary>
        /// These computed flags have no notification of their own. Set raises only the name of the
        /// property that changed, so bindings to these are not refreshed by it.
        /// </summary>
        public bool VisibleTextSub
        {
            get
            {
                return !string.IsNullOrEmpty(this.TextSub);
            }
        }

        public bool VisibleImageItemMenu
        {
            get
            {
                return this.ImageItemMenu != null;
            }
        }

        public bool VisibleImageItemStack
        {
            get
            {
                return this.ImageItemStack != null;
            }
        }

        #endregion

        #region Baned-Father's-Property

        public ViewControlType ViewControlType { get; set; }

        public ViewControlSize ViewControlSize { get; set; }

        public LayoutType LayoutType { get; set; }
        #endregion

        /// <summary>
        /// IsSame is false only when both the new and old texts are non-empty and differ. For
        /// example, old "10 m" and new "12 m" give false, while an empty old text gives true.
        /// </summary>
        public void SetData(object data, string text)
        {
            bool isSame = true;

            var oldText = string.Empty;
            if (this.SelectItemData != null)
            {
                oldText = this.SelectItemData.Text;
                if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(oldText))
                {
                    isSame = text.Equals(oldText);
                }
            }

            // The selection is always replaced rather than edited. Any SelectItemData reference
            // held from before keeps its old values.
            this.SelectItemData = new SelectItemData(new EventHandler(this.DataPropertyChanged));
            this._isSettingData = true;
            // This write calls DataPropertyChanged while the flag is up, so that handler does not
            // raise SelectedChanged and SetData raises it once below.
            this.SelectItemData.Data = data;
            this._isSettingData = false;
            this.SelectItemData.Text = text;
            this.SelectItemData.IsSame = isSame;
            this.TextData = text;
            
            if (this.SelectedChanged != null)
            { 
                this.SelectedChanged(this, EventArgs.Empty); 
            }

            if (StackList != null)
            {
                if (0 < StackList.Count)
                {
                    // Looked up by data first and then by text through Compare. This overrides any
                    // index DataPropertyChanged set during the Data write.
                    this.SelectIndex = BaseViewObject.FindStackIndex(StackList, data, text);
                }
            }
        }

        /// <summary>
        /// Reached only when a third argument is passed explicitly, as the SelectItemData setter
        /// does. Two-argument calls go to the overload above.
        /// </summary>
        public void SetData(object data, string text, bool isSame = true)
        {
            this.SelectItemData = new SelectItemData(new EventHandler(this.DataPropertyChanged));
            this._isSettingData = true;
            this.SelectItemData.Data = data;
            this._isSettingData = false;
            this.SelectItemData.Text = text;
            this.SelectItemData.IsSame = isSame;
            this.TextData = text;

            if (this.SelectedChanged != null)
            {
                this.SelectedChanged(this, EventArgs.Empty);
            }

            if (StackList != null)
            {
                if (0 < StackList.Count)
                {
                    this.SelectIndex = BaseViewObject.FindStackIndex(StackList, data, text);
                }
            }
        }

        /// <summary>
        /// The only way to assign ID, since its setter is private.
        /// </summary>
        public void SetID(int id)
        {
            this.ID = id;
        }

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// プロパティが変化した場合に発火するイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 値が変更されたらPropertyChangedを発火する
        /// </summary>
        /// <typeparam name="T">値の型</typeparam>
        /// <param name="property">現在の値</param>
        /// <param name="value">新しい値</param>
        /// <param name="name">プロパティ名(省略した場合、AOPの知識が必要だが、クラスのメンバプロパティからコンパイラによって自動的に付加される)</param>
        /// <returns></returns>
        protected bool Set<T>(ref T property, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // object.Equals compares references for types that do not override Equals. Assigning a
            // new list with the same contents therefore still raises PropertyChanged.
            if (!object.Equals(property, value))
            {
                property = value;
                RaisePropertyChanged(name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// プロパティ変更を発火する
        /// </summary>
        /// <param name="name">プロパティ名(省略した場合、AOPの知識が必要だが、クラスのメンバプロパティからコンパイラによって自動的に付加される)</param>
        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        private void DataPropertyChanged(object sender, EventArgs e)
        {
            // Runs on every write to the selection's Data, with the new value as sender. While
            // SelectIndex is -1 it searches by data alone: the empty text turns off Compare's text
            // fallback. For example, Data set to 7 with history entries 5 and 7 gives index 1.
            // Once SelectIndex is no longer -1, this handler does nothing.
            if (this.SelectIndex == -1 && StackList != null)
            {
                if (0 < StackList.Count)
                {
                    this.SelectIndex = BaseViewObject.FindStackIndex(StackList, sender, string.Empty);
                }
            }

            // SelectedChanged is raised here only when there is no history at all and Data was not
            // set by SetData; otherwise SetData raises it, so it is not raised twice.
            if (this.SelectIndex == -1 && !this._isSettingData)
            {
                if (StackList == null || StackList.Count == 0)
                {
                    if (this.SelectedChanged != null)
                    { 
                        this.SelectedChanged(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Two views are equal when all three texts match exactly and SelectItemData.Equals holds.
        /// That is reference equality, since SelectItemData does not override Equals, so the two
        /// views must share one selection instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            var target = obj as BaseViewObject;
            if (target != null)
            {
                if (!CompareString(this.TextMain, target.TextMain))
                {
                    return false;
                }

                if(!CompareString(this.TextSub, target.TextSub))
                {
                    return false;
                }

                if (!CompareString(this.TextData, target.TextData))
                {
                    return false;
                }

                if (!this.SelectItemData.Equals(target.SelectItemData))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Two nulls match, one null never matches, and otherwise the comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        private static bool CompareString(string inputA, string inputB)
        {
            if (inputA == null && inputB == null)
            {
                return true;
            }
            else if (inputA != null && inputB != null)
            {
                if (inputA.Equals(inputB))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps data and text in a probe without a callback and returns the first index whose
        /// entry Compare accepts. It returns -1 for a null list or when nothing matches.
        /// </summary>
        private static int FindStackIndex(List<SelectItemData> stackList, object data, string text)
        {
            if (stackList != null)
            {
                SelectItemData item = new SelectItemData(data, text);

                for (int i = 0; i < stackList.Count; i++)
                {
                    if (BaseViewObject.Compare(stackList[i], item))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Rules are applied in order: null entries, then null Data on the list side, then a
        /// type-aware Data comparison, then equal Text. The text rule applies only when the probe's
        /// Text is non-empty. For example, list entry (Distance 12, "10 m") against probe (Distance
        /// 10, "10 m") matches on text.
        /// </summary>
        private static bool Compare(SelectItemData inputA, SelectItemData inputB)
        {
            if (inputA == null)
            {
                return inputB == null;
            }

            if (inputB == null)
            {
                return false;
            }

            if (inputA.Data == null)
            {
                return inputB.Data == null;
            }

            if (BaseViewObject.CompareSelectItemData(inputA, inputB))
            {
                return true;
            }

            if (inputB.Text != string.Empty)
            {
                if (inputA.Text.ToString() == inputB.Text.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        private static bool CompareSelectItemData(SelectItemData inputA, SelectItemData inputB)
        {
            // Dispatch is on A's runtime type. B's type is checked inside each branch.
            var typeA = inputA.Data.GetType();
            var typeB = inputB.Data.GetType();

            if (typeA.IsClass)
            {
                if((typeA == typeof(string))&& (typeB == typeof(string)))
                {
                    // Strings compare by value. Other class types below fall back to reference
                    // equality.
                    return (inputA.Data.ToString() == inputB.Data.ToString());
                }
                else if ((typeA == typeof(SurveyCoordinate)) && (typeB == typeof(SurveyCoordinate)))
                {
                    var coordA = inputA.Data as SurveyCoordinate;
                    var coordB = inputB.Data as SurveyCoordinate;
                    return (coordA.Coordinate.Equals(coordB));
                }
                return (inputA.Data == inputB.Data);
            }
            else if (typeA.IsEnum)
            {
                // Enums compare by member name, so B only needs a ToString that produces the same
                // name.
                return (inputA.Data.ToString() == inputB.Data.ToString());
            }
            else
            {
                if (typeA == typeof(int))
                {
                    if (typeB == typeof(int))
                    {
                        return (inputA.Data.ToString() == inputB.Data.ToString());
                    }
                    
                    if (typeB == typeof(double))
                    {
                        // An int against a double truncates the double. For example, 5 against 5.9
                        // gives (int)5.9 = 5, which is a match.
                        int intA = (int)inputA.Data;
                        int intB = (int)(double)inputB.Data;
                        return (intA == intB);
                    }
                }
                else if ((typeA == typeof(Distance)) && (typeB == typeof(Distance)))
                {
                    // Value-type data such as Distance, Angle, Pressure and Temperature use that
                    // type's own == operator, and only when both sides have the same type.
                    return ((Distance)inputA.Data == (Distance)inputB.Data);
                }
                else if ((typeA == typeof(double)) && (typeB == typeof(double)))
                {
                    return ((double)inputA.Data == (double)inputB.Data);
                }
                else if ((typeA == typeof(Angle)) && (typeB == typeof(Angle)))
                {
                    return ((Angle)inputA.Data == (Angle)inputB.Data);
                }
                else if ((typeA == typeof(Pressure)) && (typeB == typeof(Pressure)))
                {
                    return ((Pressure)inputA.Data == (Pressure)inputB.Data);
                }
                else if ((typeA == typeof(Temperature)) && (typeB == typeof(Temperature)))
                {
                    return ((Temperature)inputA.Data == (Temperature)inputB.Data);
                }
                else if (typeA == typeof(bool))
                {
                    return (inputA.Data.ToString() == inputB.Data.ToString());
                }
            }

            // Any other pair compares boxed references, so two separately boxed equal values do
            // not match here.
            return (inputA.Data == inputB.Data);
        }

        /// <summary>
        /// Copies references, not objects, from input into viewList. Null elements become null
        /// entries. An existing list is cleared first, and a null input returns false and leaves
        /// viewList as it was.
        /// </summary>
        public static bool ListConvert<T>(List<T> input, ref List<BaseViewObject> viewList) where T : BaseViewObject
        {
            if (input != null)
            {
                if (viewList == null)
                {
                    viewList = new List<BaseViewObject>();
                }
                viewList.Clear();

                foreach (T item in input)
                {
                    BaseViewObject view = null;
                    if (item != null)
                    {
                        view = new BaseViewObject();
                        view = item;
                    }

                    viewList.Add(view);
                }

                return true;
            }

            return false;
        }

        public override string ToString()
        {
            // Defers to object.ToString, which returns the type's full name.
            return base.ToString();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Command "InputTextChanged"

        /// <summary>
        /// Assigned from outside. OnInputTextChangedCommand is the virtual hook that subclasses can
        /// wire it to.
        /// </summary>
        public System.Windows.Input.ICommand InputTextChanged { get; set; }

        protected virtual void OnInputTextChangedCommand(SelectItemData input)
        {
            // Raises SelectedChanged with the input item as sender. Any exception from a handler
            // is caught and shown through MesBox.ShowUnexpected.
            try
            {
                if (this.SelectedChanged != null)
                {
                    this.SelectedChanged(input, EventArgs.Empty);
                }
            }
            catch (Exception excep) { MesBox.ShowUnexpected(excep); }
        }

        #endregion

        #region Progress

        private string _textTemp1;

        public string TextTemp1
        {
            get { return this._textTemp1; }
            // VisibleTempA follows TextTemp1 and is true when the text is non-empty. It is
            // recomputed on every assignment, even when Set made no change.
            set { Set(ref _textTemp1, value); this.VisibleTempA = !string.IsNullOrEmpty(value); }
        }

        private string _textTemp2;

        public string TextTemp2
        {
            get { return this._textTemp2; }
            set { Set(ref _textTemp2, value); }
        }

        private string _textTemp3;

        public string TextTemp3
        {
            get { return this._textTemp3; }
            // TextTemp3 drives VisibleTempB in the same way. TextTemp2 and TextTemp4 drive no
            // visibility flag.
            set { Set(ref _textTemp3, value); this.VisibleTempB = !string.IsNullOrEmpty(value); }
        }

        private string _textTemp4;
        public string TextTemp4
        {
            get { return this._textTemp4; }
            set { Set(ref _textTemp4, value); }
        }

        private bool _visibleTempA = false;
        public bool VisibleTempA
        {
            get { return this._visibleTempA; }
            set { Set(ref _visibleTempA, value); }
        }

        private bool _visibleTempB = false;

        public bool VisibleTempB
        {
            get { return this._visibleTempB; }
            set { Set(ref _visibleTempB, value); }
        }

        /// <summary>
        /// Plain auto-property and raises no PropertyChanged.
        /// </summary>
        public bool IsClickOK { get; set; }

        /// <summary>
        /// Command that wraps an action and an optional predicate. The parameter is cast to T, so a
        /// null parameter with a value-type T or a parameter of another type throws from the cast.
        /// </summary>
        public class SyncCommand<T> : ICommand
        {
            private readonly Action<T> _execute;
            private readonly Func<T, bool> _canExecute;

            //而始化処理
            public SyncCommand(Action<T> execute)
                : this(execute, null)
            {
            }

            //而始化処理
            public SyncCommand(Action<T> execute, Func<T, bool> canExecute)
            {
                // A null action fails at construction. A null predicate is allowed and means the
                // command can always execute.
                _execute = execute ?? throw new ArgumentNullException("param: execute");
                _canExecute = canExecute;
            }

            //実行可能
            public bool CanExecute(object parameter)
            {
                // With no predicate the result is true.
                return _canExecute?.Invoke((T)parameter) ?? true;
            }

            //実行
            public void Execute(object parameter)
            {
                _execute((T)parameter);
            }

            //再評價
            public void RaiseCanExecuteChanged()
            {
                // CanExecuteChanged is raised only through this method. Callers invoke it when the
                // predicate's answer may have changed.
                this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }

            public event EventHandler CanExecuteChanged;
        }

        #endregion

    }

    /// <summary>
    /// Pairs a Data value with its display Text, plus an optional image, Click handler and IsSame
    /// flag. When an owner callback is given, every write to Data reports to it.
    /// </summary>
    public class SelectItemData
    {
        /// <summary>
        /// Initialize runs before the callback is stored, so its placeholder Data write does not
        /// notify the owner.
        /// </summary>
        public SelectItemData(EventHandler dataPropertyChanged = null)
        {
            this.Initialize();

            _DataPropertyChanged = dataPropertyChanged;
        }

        private void Initialize()
        {
            this.Text = string.Empty;
            // A new instance starts with a fresh object as Data, not null. Compare treats null
            // Data as a special case.
            this.Data = new System.Object();
        }

        public SelectItemData(string text, int itemID)
        {
            this.Initialize();

            // The item ID becomes a boxed int Data.
            this.Text = text; this.Data = itemID;
        }
        
        public SelectItemData(System.Object input, string text)
        {
            this.Initialize();

            this.Data = input;
            this.Text = text;
        }

        public SelectItemData(System.Windows.Media.Imaging.BitmapFrame image, System.Object input, string text)
        {
            this.Initialize();

            this.Image = image;
            this.Data = input;
            this.Text = text;
        }

        public SelectItemData(Distance input)
        {
            this.Initialize();

            this.Data = input;
            // For the typed constructors, the display text comes from AppResources.ToString for
            // that value.
            this.Text = AppResources.ToString(input);
        }

        public SelectItemData(Angle input)
        {
            this.Initialize();

            this.Data = input;
            this.Text = AppResources.ToString(input);
        }

        public SelectItemData(Pressure input)
        {
            this.Initialize();

            this.Data = input;
            this.Text = AppResources.ToString(input);
        }

        public SelectItemData(Temperature input)
        {
            this.Initialize();

            this.Data = input;
            this.Text = AppResources.ToString(input);
        }

        public SelectItemData(int input)
        {
            this.Initialize();

            this.Data = input;
            this.Text = input.ToString();
        }

        public System.Windows.Media.Imaging.BitmapFrame Image { get; set; }

        public string Text { get; set; }

        private object _Data;

        private readonly EventHandler _DataPropertyChanged;

        public object Data
        {
            get
            {
                return this._Data;
            }
            set
            {
                this._Data = value;
                if (this._DataPropertyChanged != null)
                {
                    // Fires on every assignment, even with an equal value. The sender is the new
                    // value, not this item.
                    this._DataPropertyChanged(value, EventArgs.Empty);
                }
            }
        }

        public bool ImageVisible
        {
            get
            {
                return this.Image != null;
            }
        }

        /// <summary>
        /// Set by SetData. It records whether the new selection's text matched the previous one.
        /// </summary>
        public bool IsSame { get; set; }

        public EventHandler Click { get; set; }

        public override string ToString()
        {
            // List controls that display items through ToString show Text.
            return this.Text;
        }

        /// <summary>
        /// Creates the list through the ref parameter when it is null. The struct constraint means
        /// Data holds a boxed value, and the item has no owner callback.
        /// </summary>
        public static void AddMenuItem<T>(string textMenu, T input, ref List<SelectItemData> list) where T : struct
        {
            if (list == null)
            {
                list = new List<SelectItemData>();
            }

            SelectItemData selects = new SelectItemData(null);
            selects.Text = textMenu;
            selects.Data = input;
            list.Add(selects);
        }

        public static void AddMenuItem<T>(string textMenu, T input, EventHandler func, ref List<SelectItemData> list) where T : struct
        {
            if (list == null)
            {
                list = new List<SelectItemData>();
            }

            SelectItemData selects = new SelectItemData(null);
            selects.Text = textMenu;
            selects.Data = input;
            // Click is a property, so += reads the delegate, combines it with func and writes it
            // back.
            selects.Click += func;
            list.Add(selects);
        }

        /// <summary>
        /// First checks whether the sender is a SelectItemData, then whether it is a view, in which
        /// case its current selection is used. Data must be a boxed T. For example, an entry with a
        /// boxed MyEnum value matches when T is MyEnum. On false, menuItem keeps the value it had.
        /// </summary>
        public static bool GetMenuItem<T>(object sender, ref T menuItem) where T : struct
        {
            if (sender != null)
            {
                SelectItemData item = sender as SelectItemData;
                if (item != null)
                {
                    if (item.Data != null)
                    {
                        if (item.Data is T)
                        {
                            menuItem = (T)item.Data;
                            return true;
                        }
                    }
                }

                BaseViewObject view = sender as BaseViewObject;
                if (view != null)
                {
                    if (view.SelectItemData != null)
                    {
                        if (view.SelectItemData.Data != null)
                        {
                            if (view.SelectItemData.Data is T)
                            {
                                menuItem = (T)view.SelectItemData.Data;
                                return true;
                            }
                        }
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// The same as GetMenuItem(sender, ref menuItem), with the found flag and the item returned
        /// together; menu is default(T) when ok is false.
        /// </summary>
        public static (bool ok, T menu) GetMenuItem<T>(object sender) where T : struct
        {
            var menu = default(T);
            var ok = GetMenuItem(sender, ref menu);
            return (ok, menu);
        }
    }

    #region Entity

    /// <summary>
    /// State of a hamburger menu: its items, the selected item and whether it is open. All three
    /// notify through Set.
    /// </summary>
    public class HamburgerView : BaseViewObject
    {
        private List<HamburgerItem> _menuItems = new List<HamburgerItem>();
        public List<HamburgerItem> MenuItems
        {
            get { return this._menuItems; }
            set { Set(ref this._menuItems, value); }
        }

        private HamburgerItem _selectedItem;
        public HamburgerItem SelectedItem
        {
            get { return this._selectedItem; }
            set { Set(ref this._selectedItem, value); }
        }

        private Boolean _isOpen;
        public Boolean IsOpen
        {
            get { return this._isOpen; }
            set { Set(ref this._isOpen, value); }
        }
    }

    /// <summary>
    /// Menu entry with a title, an action and nested sub-items. Title and Action are plain
    /// auto-properties without notification. The sub-item list, selected sub-item, visibility flag
    /// and icon notify through Set.
    /// </summary>
    public class HamburgerItem : BaseViewObject
    {
        public String Title { get; set; }

        public Action Action { get; set; }

        /// <summary>
        /// Starts as an empty list, so code reading a default-constructed item gets no null.
        /// </summary>
        private List<HamburgerItem> _subMenuItems = new List<HamburgerItem>();
        public List<HamburgerItem> SubMenuItems 
        {
            get { return this._subMenuItems; }
            set { Set(ref this._subMenuItems, value); }
        }

        private HamburgerItem _selectedSubItem;
        public HamburgerItem SelectedSubItem
        {
            get { return this._selectedSubItem; }
            set { Set(ref this._selectedSubItem, value); }
        }

        private Boolean _isVisibleSubMenu;
        public Boolean IsVisibleSubMenu
        {
            get { return this._isVisibleSubMenu; }
            set { Set(ref this._isVisibleSubMenu, value); }
        }

        private System.Windows.Media.Imaging.BitmapFrame _iconImage;
        public System.Windows.Media.Imaging.BitmapFrame IconImage
        {
            get { return this._iconImage; }
            set { Set(ref this._iconImage, value); }
        }

        public HamburgerItem()
        {

        }

        public HamburgerItem(String title, Action action)
        {
            Title = title;
            Action = action;
        }

        public HamburgerItem(String title, Action action, System.Windows.Media.Imaging.BitmapFrame iconImage)
        {
            Title = title;
            Action = action;
            IconImage = iconImage;
        }
    }

    #endregion
}
