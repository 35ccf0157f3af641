using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Base core.
    /// </summary>
    public abstract class BaseView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObveDex.Mobile.Common.BaseView"/> class.
        /// </summary>
        public BaseView()
        {
            //  Initialize ViewListTopBackColor color 
            ViewListTopBackColor = Color.FromArgb(221, 221, 221);
            // Each view starts with a MapInfo whose map and direction are hidden until
            // SetVisibleCadControl is called.
            MapInfo = new MapInfo();
        }

        /// <summary>
        /// Sets the view title.
        /// </summary>
        /// <value>The view title.</value>
        public string ViewTitle { get; protected set; }

        /// <summary>
        /// Sets the view list top.
        /// </summary>
        /// <value>The view list top.</value>
        public List<BaseViewObject> ViewListTop { get; protected set; }

        /// <summary>
        /// Sets the view list.
        /// </summary>
        /// <value>The view list.</value>
        public List<BaseViewObject> ViewList { get; protected set; }

        /// <summary>
        /// Gets or sets the height of the view list.
        /// </summary>
        /// <value>The height of the view list.</value>
        public int ViewListHeight { get; set; }

        /// <summary>
        /// View list add range.
        /// </summary>
        /// <param name="collection">Collection.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void ViewListAddRange<T>(List<T> collection) where T : BaseViewObject
        {
            // Created on first use, so after this call ViewList is never null, even when
            // collection is null.
            if (ViewList == null)
            {
                ViewList = new List<BaseViewObject>();
            }

            if (collection != null)
            {
                ViewList.AddRange(collection);
            }
        }

        /// <summary>
        /// Sets the type of the layout.
        /// </summary>
        /// <value>The type of the layout.</value>
        public LayoutType LayoutType { get; protected set; }

        /// <summary>
        /// Sets the type of the layout top.
        /// </summary>
        /// <value>The type of the layout top.</value>
        public LayoutType LayoutTypeTop { get; protected set; }

        /// <summary>
        /// Gets or sets the color of the view list top back.
        /// </summary>
        /// <value>The color of the view list top back.</value>
        public Color ViewListTopBackColor { get; internal set; }

        /// <summary>
        /// マップ関連情報
        /// </summary>
        public MapInfo MapInfo { get; set; }

        /// <summary>
        /// 現在選択中のID
        /// </summary>
        /// <value></value>
        public ViewObject SelItem { get; set; }

        /// <summary>
        /// The popup menu.
        /// </summary>
        public virtual List<SelectItemData> PopupMenu { get; set; }

        /// <summary>
        /// メニュー
        /// </summary>
        /// <value></value>
        public virtual List<SelectItemData> OptionMenuDatas { get; set; }

        /// <summary>
        /// ViewCoreで処理したいときはOverrideして、処理が終わったら0を返す。
        /// Task.Delay(1)で呼ぶと負荷が高くなるので、何もする必要がない場合は、
        /// メンバ変数にメニューに対応したIDを設定するなどするのがいいかも。
        /// Overrideされている場合で、かつViewCore.OnSetStackItems以下に処理が通ると、
        /// そちらが呼ばれます。
        /// 
        /// </summary>
        /// <returns></returns>
        /// <param name="item">Item.</param>
        public virtual Task OnSetStackItems(SelectItemData item)
        {
            // The default returns a 1 ms delay task. Overrides replace this and are awaited the
            // same way.
            return Task.Delay(1);
        }

        /// <summary>
        /// スタック形式のPopupメニューアイテムを取得する
        /// </summary>
        /// <returns></returns>
        public List<SelectItemData> GetStackListPopupMenu(ViewObject input)
        {
            // Read-only or disabled objects get null, not an empty list, so callers must check for
            // null.
            if (input.ReadOnly || !input.Enabled)
            {
                return null;
            }
            // Returns a new list, so changes by the caller do not affect input.StackList.
            var items = new List<SelectItemData>();
            items.AddRange(input.StackList);
            return items;
        }

        /// <summary>
        /// Views the object initialze.
        /// </summary>
        public abstract void OnInitialzeView();
    }

    /// <summary>
    /// Map display state for a view: visibility, compass direction and scale icon and text.
    /// </summary>
    public class MapInfo
    {
        /// <summary>
        /// Defaults: map hidden, no direction, and a non-scale icon with empty text.
        /// </summary>
        public MapInfo()
        {
            VisibleMapProperty = false;
            VisibleDirection = Direction.None;
            ScaleDrawableId = App.DrawableType.MainMenu_JobManager;
            ScaleText = string.Empty;
        }

        /// <summary>
        /// CadControlの情報から、マップ情報を構築し、有効にします。
        /// </summary>
        /// <param name="cadControlPrmIO"></param>
        /// <param name="type"></param>
        public void SetVisibleCadControl(App.CadControlPrmIO cadControlPrmIO, Cad.CadControl.Type type)
        {
            //	マップを有効
            VisibleCadControl = true;

            //	回転に合わせて矢印を設定
            if (type == Cad.CadControl.Type.VIKING)
            {
                var direction = Direction.North;
                // Maps the view rotation to the direction shown at the top. A rotation not listed
                // keeps North.
                switch (cadControlPrmIO.Rotation)
                {
                    case Cad.CadControl.Rotation.R0:
                        direction = Direction.North;
                        break;
                    case Cad.CadControl.Rotation.R90:
                        direction = Direction.West;
                        break;
                    case Cad.CadControl.Rotation.R180:
                        direction = Direction.South;
                        break;
                    case Cad.CadControl.Rotation.R270:
                        direction = Direction.East;
                        break;
                }

                // VIKINGだったら、方位計算
                VisibleDirection = direction;
            }
            else
            {
                // それ以外のときは非表示
                VisibleDirection = Direction.None;
            }

            //	スケールをセット
            ScaleDrawableId = App.DrawableType.Icon_Scale;
            // The scale text is fixed and does not depend on cadControlPrmIO.Scale.
            ScaleText = "20m";

            // Scale is stored as given; it is used only as a visibility flag.
            VisibleMapScale = cadControlPrmIO.Scale;

            //	マッピングプロパティを表示
            VisibleMapProperty = true;
        }

        /// <summary>
        /// マップコントロールの表示非表示
        /// </summary>
        /// <value><c>true</c> if visible map control; otherwise, <c>false</c>.</value>
        public bool VisibleCadControl { get; set; }

        /// <summary>
        /// マップの表示非表示
        /// </summary>
        /// <value><c>true</c> if visible map property; otherwise, <c>false</c>.</value>
        public bool VisibleMapProperty { get; set; }

        public bool VisibleMapScale { get; set; }

        /// <summary>
        /// 表示方向
        /// </summary>
        /// <value></value>
        public Direction VisibleDirection { get; set; }

        /// <summary>
        /// スケールアイコン
        /// </summary>
        /// <value></value>
        public App.DrawableType ScaleDrawableId { get; set; }

        /// <summary>
        /// スケールの文言
        /// </summary>
        /// <value></value>
        public string ScaleText { get; set; }

        /// <summary>
        /// アイコンを使わない場合に、方向を表示
        /// </summary>
        public enum Direction
        {
            None,
            North,
            South,
            East,
            West,
            Bottom,
            Default,
            Left,
            NonDisp,
            Normarl,
            NotVisible,
            Reverse,
            Right,
            Top,
        }
    }
}
