/*
 * Captures a camera frame and saves it as a JPEG under the user's Pictures folder. StartCapture
 * picks a capture size from the stored connection type and keeps the converted stream when
 * VisionManager calls back. The caller then runs ConvertToBitmapImage to decode that stream into
 * BitmapImage and SavePicture to write it, so the three calls must come in that order. Files go
 * into a folder per job and, once station setup is done, a subfolder per instrument, named by
 * local time to the second.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Wrap;
using ProjectSally.Ssi;
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace ObveDex.Mobile.App
{
	public class MeasureVisionPhotoView : BaseView
	{
		#region Constructor

		public MeasureVisionPhotoView(DataCenter dataCenter)
		{
			DataCenter = dataCenter;
		}

		#endregion Constructor

		#region Command

		public void StartCapture(Action callback)
        {
            int diagonalPixel = -1;
            UtilityCommPrmTSMoterView.ConnectionTypePrmIO prm = new UtilityCommPrmTSMoterView.ConnectionTypePrmIO();
            prm.Read();
            UtilityCommPrmTSMoterView.View_RadioType.RadioType type = prm.RadioType;
            // Bluetooth serial and USB keep -1; ESeries and any type not listed fall to 512, so a
            // newly added radio type also gets 512.
            switch (type)
            {
                case UtilityCommPrmTSMoterView.View_RadioType.RadioType.BluetoothSerial:
                case UtilityCommPrmTSMoterView.View_RadioType.RadioType.USB:
                    diagonalPixel = -1;
                    break;
                case UtilityCommPrmTSMoterView.View_RadioType.RadioType.ESeries:
                default:
                    //ラジオと繋いだ環境の場合は圧縮率上げてデータを送る
                    diagonalPixel = 512;
                    break;
            }

            VisionManager.StartCapture(diagonalPixel, imageContainer =>
            {
                // Stream is replaced on every capture, and a null container, image or image stream
                // stores null.
                Stream = ConvertToStream(imageContainer);
                callback?.Invoke();
            });
        }

        private static Stream ConvertToStream(ImageContainer imageContainer)
        {
            if (imageContainer != null && imageContainer.CaptureImage != null && imageContainer.CaptureImage.Stream != null)
            {
                Stream resultStream;
                // A flipped copy is used when the container reports the image needs flipping;
                // otherwise the captured stream itself is passed on.
                if (imageContainer.IsNeedImageFlip)
                {
                    resultStream = imageContainer.FlipImage(imageContainer.CaptureImage.Stream);
                }
                else
                {
                    resultStream = imageContainer.CaptureImage.Stream;
                }

                return resultStream;
            }

            return null;
        }

        public bool ConvertToBitmapImage()
        {
            BitmapImage = GraphicTools.ConvertStreamToBitmapImage(Stream);
            // Success is judged only by whether a bitmap came back.
            return BitmapImage != null;
        }

        /// <summary>
        /// 写真の保存
        /// </summary>
        public bool SavePicture()
        {
            return SavePicture(BitmapImage, DataCenter);
        }

        private static bool SavePicture(BitmapImage bitmapImage, DataCenter dataCenter)
        {
            // Any error in folder creation, encoding or writing is shown as an unexpected-error
            // message and reported as false instead of being thrown.
            try
            {
                string path = GetPath(dataCenter);
                string fileName = GetFileName();
                string filePathName = Path.Combine(path, fileName);
                // The WPF BitmapImage is re-encoded to JPEG bytes and loaded as a
                // System.Drawing.Image so that Save with an image format can be used.
                using (System.Drawing.Image currentImage = BitmapImageToImage(bitmapImage))
                {
                    currentImage.Save(filePathName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }

                //保存先
                MesBox.ShowToast(GetDisplayFullPathString(dataCenter, fileName), 2000);
                return true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
                return false;
            }
        }

        private static System.Drawing.Image BitmapImageToImage(BitmapImage bitmapImage)
        {
            byte[] data;
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));

            using (var ms = new System.IO.MemoryStream())
            {
                encoder.Save(ms);
                data = ms.ToArray();
            }

            // System.Drawing.Image needs its source stream open for the image's lifetime, so this
            // MemoryStream is not disposed here.
            return System.Drawing.Image.FromStream(new System.IO.MemoryStream(data));
        }

		private static string GetPath(DataCenter dataCenter)
		{
			// The root is Pictures plus ConstantData.AppPath; each folder level is created if
			// missing.
			string pathResult = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), ConstantData.AppPath);

			//ルートクリエーション＿新規追加しました
			if (!Directory.Exists(pathResult))
			{
				Directory.CreateDirectory(pathResult);
			}

			//作る
			pathResult = Path.Combine(pathResult, dataCenter.JobInfo.JobName);
			if (!Directory.Exists(pathResult))
			{
				Directory.CreateDirectory(pathResult);
			}
			//器
			if (dataCenter.CurrentStation.SetupDone && !string.IsNullOrEmpty(dataCenter.CurrentStation.InstrumentName))
			{
				// The instrument subfolder is used only when setup is done and the name is
				// non-empty; otherwise photos go straight into the job folder.
				pathResult = Path.Combine(pathResult, dataCenter.CurrentStation.InstrumentName);
				if (!Directory.Exists(pathResult))
				{
					Directory.CreateDirectory(pathResult);
				}
			}
			return pathResult;
		}

		private static string GetDisplayPathString(string inputPath)
		{
			return inputPath;
		}

		private static string GetDisplayFullPathString(DataCenter dataCenter, string filename)
		{
			// Rebuilds the folder through GetPath, so the toast shows the same folder the save
			// used as long as job and station state have not changed.
			string path = GetDisplayPathString(GetPath(dataCenter));
			return Path.Combine(path, filename);
		}

		private static string GetFileName()
		{
			return string.Format("{0}.jpg", DateTimeToString(DateTime.Now));
		}

		private static string DateTimeToString(DateTime time)
		{
			// Produces yyyyMMdd_HHmmss from local time, so two captures within the same second get
			// the same file name.
			return string.Format("{0}{1}{2}_{3}{4}{5}", time.Year.ToString("0000"), time.Month.ToString("00"), time.Day.ToString("00"), time.Hour.ToString("00"), time.Minute.ToString("00"), time.Second.ToString("00"));
		}

		public void FailedCaptureMessage()
		{
			MesBox.ShowError(Resources.CommonMessage_FailedCapture);
        }

        #endregion Command

        /// <summary>
        /// Nothing to load; the view's state comes only from captures.
        /// </summary>
        public override void OnInitialzeView()
        {
        }

		#region Property

		public BitmapImage BitmapImage { get; private set; }

		private DataCenter DataCenter { get; set; }

		private Stream Stream { get; set; }

		#endregion Property
	}
}
