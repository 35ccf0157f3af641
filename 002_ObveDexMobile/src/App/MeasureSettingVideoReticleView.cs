/*
 * Runs a settings screen with three selection rows for a video reticle: line width, line length
 * and circle size. It loads their values from a VideoReticlePrmIO store and writes back each
 * changed choice. The constructor builds the rows and hooks their SelectedChanged events, and
 * OnInitialzeView reads the stored settings and copies them into the rows. The three handlers do
 * nothing until SetupVideoParameter has set VideoStarted, so any selection made before then is not
 * saved. After each write, ReticleParameterChanged is raised with the settings object as sender so
 * listeners can apply the new reticle.
 */
namespace ObveDex.Mobile.App
{
	using System;
	using System.Collections.Generic;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// レチクル設定画面クラス
	/// </summary>
	public class MeasureSettingVideoReticleView : BaseView
	{
		/// <summary>
		/// EventHandlerを格納します
		/// </summary>
		public EventHandler ReticleParameterChanged;

		/// <summary>
		/// レチクル設定情報を取得・設定します
		/// </summary>
		private VideoReticlePrmIO VideoReticlePrmIO { get; set; } = new VideoReticlePrmIO();

		/// <summary>
		/// インスタンスを新規作成します
		/// </summary>
		public MeasureSettingVideoReticleView()
		{
			// The rows must exist and be subscribed before OnInitialzeView runs, because that
			// method assigns to their Item properties.
			this.Initalize();
		}

		private void Initalize()
		{
			// Rows are added to ViewList in display order: width, length, then circle size.
			this.ViewList = new List<BaseViewObject>();

			this.ViewTitle = Properties.Resources.VisionSettingsReticle_Title;
			this.LayoutType = LayoutType.Setting;

			this.ViewLineWidth = new View_LineWidth();
			// Each row gets its own handler, so a change to one row writes only that field to the
			// settings object.
			this.ViewLineWidth.SelectedChanged += new EventHandler(this.LineWidth_SelectedChange);
			this.ViewList.Add(this.ViewLineWidth);

			this.ViewLineLength = new View_LineLength();
			this.ViewLineLength.SelectedChanged += new EventHandler(this.LineLength_SelectedChange);
			this.ViewList.Add(this.ViewLineLength);

			this.ViewCircleSize = new View_CircleSize();
			this.ViewCircleSize.SelectedChanged += new EventHandler(this.CircleSize_SelectedChange);
			this.ViewList.Add(this.ViewCircleSize);
		}

		public View_LineWidth ViewLineWidth { get; private set; }

		public View_LineLength ViewLineLength { get; private set; }

		public View_CircleSize ViewCircleSize { get; private set; }

		/// <summary>
		/// Stays false until SetupVideoParameter runs, and gates all three selection handlers.
		/// </summary>
		private bool VideoStarted { get; set; }

		/// <summary>
		/// Static, so the tab caption can be read without creating the view.
		/// </summary>
		public static string TabName { get { return Properties.Resources.VisionSettingsTitle_Reticle; } }

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void OnInitialzeView()
		{
			// Read refreshes the settings from storage first, so the row defaults set in the
			// nested constructors (Normal, Normal, Big) are replaced by the stored values.
			this.VideoReticlePrmIO.Read();

			this.ViewLineWidth.Item = this.VideoReticlePrmIO.LineWidth;
			this.ViewLineLength.Item = this.VideoReticlePrmIO.LineLength;
			this.ViewCircleSize.Item = this.VideoReticlePrmIO.CircleSize;
		}

		/// <summary>
		/// レチクル情報を設定します
		/// </summary>
		public void SetupVideoParameter()
		{
			// The flag is set before the reload. If assigning Item raises SelectedChanged, each
			// handler finds the row equal to the value just read and skips writing.
			this.VideoStarted = true;
			this.OnInitialzeView();
		}

		/// <summary>
		/// レチクル線(太さ)の選択処理を実行します
		/// </summary>
		/// <param name="sender">送信元オブジェクトを指定します</param>
		/// <param name="e">イベント引数を指定します<see cref="EventArgs" /></param>
		private void LineWidth_SelectedChange(object sender, EventArgs e)
		{
			try
			{
				if (this.VideoStarted)
				{
					// The comparison keeps the handler from writing and raising the event when the
					// selection matches the stored value, for example when Normal is chosen again.
					if (this.VideoReticlePrmIO.LineWidth != this.ViewLineWidth.Item)
					{
						this.VideoReticlePrmIO.LineWidth = this.ViewLineWidth.Item;
						this.VideoReticlePrmIO.Write();
						// The sender is the settings object rather than this view, so subscribers
						// can read the new values from it. The original event arguments are passed
						// through.
						this.ReticleParameterChanged?.Invoke(this.VideoReticlePrmIO, e);
					}
				}
			}
			catch (Exception err)
			{
				// Failures from Write or from a subscriber are shown to the user instead of
				// propagating out of the UI event.
				MesBox.ShowUnexpected(err);
			}
		}

		/// <summary>
		/// レチクル線(長さ)の選択処理を実行します
		/// </summary>
		/// <param name="sender">送信元オブジェクトを指定します</param>
		/// <param name="e">イベント引数を指定します<see cref="EventArgs" /></param>
		private void LineLength_SelectedChange(object sender, EventArgs e)
		{
			try
			{
				if (this.VideoStarted)
				{
					if (this.VideoReticlePrmIO.LineLength != this.ViewLineLength.Item)
					{
						this.VideoReticlePrmIO.LineLength = this.ViewLineLength.Item;
						this.VideoReticlePrmIO.Write();
						this.ReticleParameterChanged?.Invoke(this.VideoReticlePrmIO, e);
					}
				}
			}
			catch (Exception err)
			{
				MesBox.ShowUnexpected(err);
			}
		}

		/// <summary>
		/// 指定した円サイズ選択を実行します
		/// </summary>
		/// <param name="sender">送信元オブジェクトを指定します</param>
		/// <param name="e">イベント引数を指定します<see cref="EventArgs" /></param>
		private void CircleSize_SelectedChange(object sender, EventArgs e)
		{
			try
			{
				if (this.VideoStarted)
				{
					if (this.VideoReticlePrmIO.CircleSize != this.ViewCircleSize.Item)
					{
						this.VideoReticlePrmIO.CircleSize = this.ViewCircleSize.Item;
						this.VideoReticlePrmIO.Write();
						this.ReticleParameterChanged?.Invoke(this.VideoReticlePrmIO, e);
					}
				}
			}
			catch (Exception err)
			{
				MesBox.ShowUnexpected(err);
			}
		}

		/// <summary>
		/// 線の太さを選択するビュー
		/// </summary>
		public class View_LineWidth : ViewObject
		{
			/// <summary>
			/// インスタンスを新規作成します
			/// </summary>
			public View_LineWidth()
			{
				// Each option pairs an enum value with its localized text. The getter below casts
				// Data back to LineWidthType.
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.LineWidthType.Thin, ToString(VideoReticlePrmIO.LineWidthType.Thin)));
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.LineWidthType.Normal, ToString(VideoReticlePrmIO.LineWidthType.Normal)));
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.LineWidthType.Bold, ToString(VideoReticlePrmIO.LineWidthType.Bold)));
				this.TextMain = Properties.Resources.VisionSettingsReticle_LineWidth;
				// Normal is the initial selection until OnInitialzeView loads the stored value.
				this.Item = VideoReticlePrmIO.LineWidthType.Normal;
				this.ViewControlType = ViewControlType.Select;
			}

			/// <summary>
			/// 線の太さ情報を取得・設定します
			/// </summary>
			public VideoReticlePrmIO.LineWidthType Item
			{
				get { return (VideoReticlePrmIO.LineWidthType)this.SelectItemData.Data; }
				// The setter passes both the value and its text, so the displayed label stays in
				// step with the selection.
				set { this.SetData(value, ToString(value)); }
			}

			/// <summary>
			/// Returns the text of the current selection. It is distinct from the static
			/// ToString(LineWidthType) overload, which maps any enum value to text.
			/// </summary>
			public override string ToString()
			{
				return this.SelectItemData.Text;
			}

			private static string ToString(VideoReticlePrmIO.LineWidthType type)
			{
				switch (type)
				{
					case VideoReticlePrmIO.LineWidthType.Thin:
						return Properties.Resources.VisionSettingsReticle_LineWidthThin;
					case VideoReticlePrmIO.LineWidthType.Normal:
						return Properties.Resources.VisionSettingsReticle_LineWidthNormal;
					case VideoReticlePrmIO.LineWidthType.Bold:
						return Properties.Resources.VisionSettingsReticle_LineWidthBold;
					default:
						// A value without a resource string falls back to the enum's own name.
						return type.ToString();
				}
			}
		}

		/// <summary>
		/// 線の長さを選択するビュー
		/// </summary>
		public class View_LineLength : ViewObject
		{
			/// <summary>
			/// インスタンスを新規作成します
			/// </summary>
			public View_LineLength()
			{
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.LineLengthType.Short, ToString(VideoReticlePrmIO.LineLengthType.Short)));
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.LineLengthType.Normal, ToString(VideoReticlePrmIO.LineLengthType.Normal)));
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.LineLengthType.Long, ToString(VideoReticlePrmIO.LineLengthType.Long)));
				this.TextMain = Properties.Resources.VisionSettingsReticle_LineLength;
				// Normal is the initial selection until the stored value is loaded.
				this.Item = VideoReticlePrmIO.LineLengthType.Normal;
				this.ViewControlType = ViewControlType.Select;
			}

			/// <summary>
			/// 線の長さ情報を取得・設定します
			/// </summary>
			public VideoReticlePrmIO.LineLengthType Item
			{
				get { return (VideoReticlePrmIO.LineLengthType)this.SelectItemData.Data; }
				set { this.SetData(value, ToString(value)); }
			}

			public override string ToString()
			{
				return this.SelectItemData.Text;
			}

			private static string ToString(VideoReticlePrmIO.LineLengthType type)
			{
				switch (type)
				{
					case VideoReticlePrmIO.LineLengthType.Short:
						return Properties.Resources.VisionSettingsReticle_LineLengthShort;
					case VideoReticlePrmIO.LineLengthType.Normal:
						return Properties.Resources.VisionSettingsReticle_LineLengthNormal;
					case VideoReticlePrmIO.LineLengthType.Long:
						return Properties.Resources.VisionSettingsReticle_LineLengthLong;
					default:
						// A value without a resource string falls back to the enum's own name.
						return type.ToString();
				}
			}
		}

		/// <summary>
		/// 円のサイズを選択するビュー
		/// </summary>
		public class View_CircleSize : ViewObject
		{
			/// <summary>
			/// インスタンスを新規作成します
			/// </summary>
			public View_CircleSize()
			{
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.CircleSizeType.Small, ToString(VideoReticlePrmIO.CircleSizeType.Small)));
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.CircleSizeType.Normal, ToString(VideoReticlePrmIO.CircleSizeType.Normal)));
				this.StackList.Add(new SelectItemData(VideoReticlePrmIO.CircleSizeType.Big, ToString(VideoReticlePrmIO.CircleSizeType.Big)));
				this.TextMain = Properties.Resources.VisionSettingsReticle_CircleSize;
				// Big is the circle default, whereas the two line rows start at Normal.
				this.Item = VideoReticlePrmIO.CircleSizeType.Big;
				this.ViewControlType = ViewControlType.Select;
			}

			public VideoReticlePrmIO.CircleSizeType Item
			{
				get { return (VideoReticlePrmIO.CircleSizeType)this.SelectItemData.Data; }
				set { this.SetData(value, ToString(value)); }
			}

			public override string ToString()
			{
				return this.SelectItemData.Text;
			}

			private static string ToString(VideoReticlePrmIO.CircleSizeType type)
			{
				switch (type)
				{
					case VideoReticlePrmIO.CircleSizeType.Small:
						return Properties.Resources.VisionSettingsReticle_CircleSizeSmall;
					case VideoReticlePrmIO.CircleSizeType.Normal:
						return Properties.Resources.VisionSettingsReticle_CircleSizeNormal;
					case VideoReticlePrmIO.CircleSizeType.Big:
						return Properties.Resources.VisionSettingsReticle_CircleSizeBig;
					default:
						// Unlike the two line rows, an unknown circle size maps to an empty string
						// rather than the enum name.
						return string.Empty;
				}
			}
		}
	}
}
