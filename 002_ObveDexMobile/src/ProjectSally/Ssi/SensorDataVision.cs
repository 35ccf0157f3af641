/*
 * Runs a connected sensor's camera features (video change, start and stop, image capture, focus,
 * panorama) by wrapping each request in a CommandItem that SetCommand or GetCommand hands to a
 * handler registered through SetFunction2. The asynchronous operations take two hops: the handler
 * calls the feature's Begin method and passes the CommandItem itself as the async state. The
 * completion callback then queues a second CommandItem carrying the IAsyncResult, and that item's
 * handler calls the matching End method. The caller's callback is found by reading the first
 * CommandItem back out of IAsyncResult.AsyncState. Getters return a value through GetCommand,
 * falling back to a supplied default. Static fields keep the last applied focus mode, the last
 * manual focus distance and whether a panorama start was issued, so these are shared by every
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.Focus;

using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;

using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;

namespace ProjectSally.Ssi
{
    /// <summary>
    /// Every member is static, so the cached focus mode, the remembered focus distance and the
    /// panorama flag are shared by all callers.
    /// </summary>
    public class SensorDataVision : BaseSensorData
    {
        /***
         * 開始：動画変更
         */
        public static bool BeginChangeVideo(ICameraFeatureVideo featureVideo, IEnumerable<IVideoCaptureParameter> parameters, Action<bool> callback)
        {
            CommandItem cmd = new CommandItem();
            // The callback is stored on the command, not invoked here; the handler or the
            // completion step later reads it back through GetCallBack.
            cmd.SetFunction2(BaseConstApi.Sensor, featureVideo, parameters, BeginChangeVideoInThread, callback);
            // The connection and feature are checked before queueing. If the check fails, the
            // callback gets false at once on the calling thread and nothing is queued.
            if (CheckFeature(cmd.Feature))
            {
                // If SetCommand itself returns false, this method returns false without invoking
                // the callback; BeginStartVideo handles that case differently.
                return cmd.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Video);
            }
            callback?.Invoke(false);
            return false;
        }

        /***
         * 開始：動画変更[BeginChangeVideo]:メインスレッド
         */
        private static bool BeginChangeVideoInThread(CommandItem data)
        {
            if (data == null)
                return false;

            // The check is repeated because the sensor can disconnect between queueing the command
            // and running it.
            if (CheckFeature(data.Feature))
            {
                ICameraFeatureVideo feature = data.GetFeature<ICameraFeatureVideo>();
                var param = data.GetInput<IEnumerable<IVideoCaptureParameter>>();
                // Passing data as the async state is what lets BeginChangeVideoCompleted recover
                // the feature and GetCallBack(ar) recover the caller's callback.
                feature.BeginChangeVideo(param, new AsyncCallback(BeginChangeVideoCompleted), data);

                return true;
            }

            {
                (GetCallBack(data) as Action<bool>)?.Invoke(false);
                // When the check fails here, the caller learns of it only through the false sent
                // to the callback, since this return value goes back to the command machinery.
                return false;
            }
        }

        /***
         * 開始：動画変更[BeginChangeVideo]:\コールバック
         */
        private static void BeginChangeVideoCompleted(IAsyncResult ar)
        {
            // AsyncState is expected to be the CommandItem passed to BeginChangeVideo above; if it
            // were anything else, the `as` cast would give null and this line would throw.
            ICameraFeatureVideo feature = (ar.AsyncState as CommandItem).GetFeature<ICameraFeatureVideo>();

            CommandItem data = new CommandItem();
            // The completion command carries the IAsyncResult as its input and registers no
            // callback of its own. The caller's callback stays reachable only through
            // ar.AsyncState.
            data.SetFunction2(BaseConstApi.Sensor, feature, ar, BeginChangeVideoCompletedInThread);
            // The End attribute pairs this item with the Begin command queued for the same Video
            // ID.
            data.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Video);
        }

        /***
         * 開始：動画変更[BeginChangeVideo]::コールバック
         */
        private static bool BeginChangeVideoCompletedInThread(CommandItem data)
        {
            if (data == null)
                return false;
            if (CheckFeature(data.Feature))
            {
                ICameraFeatureVideo feature = data.GetFeature<ICameraFeatureVideo>();
                IAsyncResult ar = data.GetInput<IAsyncResult>();
                bool result = false;
                try
                {
                    {
                        // EndChangeVideo reports failure by throwing. The exception is shown
                        // through MesBox, and result stays false.
                        feature.EndChangeVideo(ar);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    MesBox.ShowUnexpected(ex);
                }
                (GetCallBack(ar) as Action<bool>)?.Invoke(result);
                // The callback has already received true or false. The true returned here only
                // says that the feature check passed, not that the change succeeded.
                return true;
            }
            // If the sensor disconnected before completion ran, the callback is never invoked on
            // this path.
            return false;
        }

        /***
         * 開始：動画開始
         */
        public static bool BeginStartVideo(ICameraFeatureVideo featureVideo, IEnumerable<IVideoCaptureParameter> parameters, Action<bool> callback)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction2(BaseConstApi.Sensor, featureVideo, parameters, BeginStartVideoInThread, callback);
            // BeginStartVideo does no CheckFeature before queueing, and it also passes 5000 as an
            // extra argument, as does its End command below. A false from SetCommand is reported
            // to the callback as false.
            if (cmd.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Video, 5000))
                return true;
            callback?.Invoke(false);
            return false;
        }

        /***
         * 開始：動画開始[BeginStartVideo]:メインスレッド
         */
        private static bool BeginStartVideoInThread(CommandItem data)
        {
            if (data == null)
                return false;

            if (CheckFeature(data.Feature))
            {
                ICameraFeatureVideo feature = data.GetFeature<ICameraFeatureVideo>();
                var param = data.GetInput<IEnumerable<IVideoCaptureParameter>>();
                feature.BeginStartVideo(param, new AsyncCallback(BeginStartVideoCompleted), data);

                return true;
            }

            {
                (GetCallBack(data) as Action<bool>)?.Invoke(false);
                return false;
            }
        }

        /***
         * 開始：動画開始[BeginStartVideo]:\コールバック
         */
        private static void BeginStartVideoCompleted(IAsyncResult ar)
        {
            ICameraFeatureVideo feature = (ar.AsyncState as CommandItem).GetFeature<ICameraFeatureVideo>();

            CommandItem data = new CommandItem();
            data.SetFunction2(BaseConstApi.Sensor, feature, ar, BeginStartVideoCompletedInThread);
            // This End command uses the same extra 5000 argument as the Begin command in
            // BeginStartVideo.
            data.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Video, 5000);
        }

        /***
         * 開始：動画開始[BeginStartVideo]::コールバック
         */
        private static bool BeginStartVideoCompletedInThread(CommandItem data)
        {
            if (data == null)
                return false;

            if (CheckFeature(data.Feature))
            {
                ICameraFeatureVideo feature = data.GetFeature<ICameraFeatureVideo>();
                IAsyncResult ar = data.GetInput<IAsyncResult>();

                bool result = false;
                try
                {
                    // If EndStartVideo throws, result stays false and the error is shown before
                    // the callback is considered.
                    feature.EndStartVideo(ar);
                    result = true;
                }
                catch(Exception ex)
                {
                    MesBox.ShowUnexpected(ex);
                }
                var callback = GetCallBack(ar) as Action<bool>;
                if (callback != null)
                {
                    // On failure the callback runs on a thread-pool task with false, and nothing
                    // waits for the stream state.
                    if (!result)
                    {
                        Task.Run(() =>
                        {
                            callback.Invoke(false);
                        });
                        return false;
                    }

                    // 開始するのを待つ
                    DateTime now = DateTime.Now;
                    // The loop polls VideoStreamingState every 100 ms until it reports Started or
                    // more than 1000 ms have passed. If the stream never starts, it exits after
                    // about eleven sleeps, about 1.1 s, and the callback still receives true,
                    // because result was already set by EndStartVideo.
                    while (true)
                    {
                        if (feature.VideoStreamingState == Brimeto.Ssi.Interfaces.StreamingState.Started)
                            break;
                        if ((DateTime.Now - now).TotalMilliseconds > 1000)
                            break;
                        // Thread.Sleep blocks whichever thread runs this handler for the whole
                        // wait.
                        Thread.Sleep(100);
                    }

                    // The callback is invoked on a thread-pool task instead of inline, so the
                    // handler returns without waiting for the caller's code.
                    Task.Run(() =>
                    {
                        callback.Invoke(result);
                    });
                }

                return true;
            }
            return false;
        }

        /***
         * 開始：動画停止
         */
        public static bool BeginStopVideo(ICameraFeatureVideo featureVideo, bool isDispose, Action<bool> callback)
        {
            CommandItem cmd = new CommandItem();
            // The isDispose flag travels as the command input. It is read back in the completion
            // handler through ar.AsyncState and is the value handed to the callback.
            cmd.SetFunction2(BaseConstApi.Sensor, featureVideo, isDispose, BeginStopVideoInThread, callback);
            // There is no connection pre-check, and no callback is invoked if queueing fails.
            return cmd.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Video);
        }

        /***
         * 開始：動画停止[BeginStopVideo]:メインスレッド
         */
        private static bool BeginStopVideoInThread(CommandItem data)
        {
            if (data == null)
                return false;

            if (CheckFeature(data.Feature))
            {
                ICameraFeatureVideo feature = data.GetFeature<ICameraFeatureVideo>();
                // If the feature check fails, this returns false and the callback is never
                // invoked.
                feature.BeginStopVideo(new AsyncCallback(BeginStopVideoCompleted), data);

                return true;
            }

            return false;
        }

        /***
         * 開始：動画停止[BeginStopVideo]:\コールバック
         */
        private static void BeginStopVideoCompleted(IAsyncResult ar)
        {
            ICameraFeatureVideo feature = (ar.AsyncState as CommandItem).GetFeature<ICameraFeatureVideo>();

            CommandItem data = new CommandItem();
            // The completion handler is registered under its existing name,
            // BeginSotpVideoCompletedInThread.
            data.SetFunction2(BaseConstApi.Sensor, feature, ar, BeginSotpVideoCompletedInThread);
            data.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Video);
        }

        /***
         * 開始：動画停止[BeginStopVideo]::コールバック
         */
        private static bool BeginSotpVideoCompletedInThread(CommandItem data)
        {
            if (data == null)
                return false;

            if (CheckFeature(data.Feature))
            {
                ICameraFeatureVideo feature = data.GetFeature<ICameraFeatureVideo>();
                IAsyncResult ar = data.GetInput<IAsyncResult>();

                // The flag is read from the original Begin CommandItem, not from the completion
                // item, with false used if it is missing.
                bool dispose = (ar.AsyncState as CommandItem).GetInput(false);
                try
                {
                    {
                        // Any exception from EndStopVideo is swallowed without being shown.
                        feature.EndStopVideo(ar);
                    }
                }
                catch
                {
                }
                finally
                {
                    (GetCallBack(ar) as Action<bool>)?.Invoke(dispose);
                }

                // The finally block has already passed the callback the isDispose value given to
                // BeginStopVideo, whether or not EndStopVideo succeeded.
                return true;
            }
            return false;
        }

        /***
         * 終了：動画停止
         */
        public static bool StopVideo(ICameraFeatureVideo featureVideo)
        {
            CommandItem cmd = new CommandItem();
            // StopVideo has no callback, and the false input is never read by StopVideoInThread.
            cmd.SetFunction2(BaseConstApi.Sensor, featureVideo, false, StopVideoInThread);
            // The Normal attribute, instead of Begin or End, queues this as a single command with
            // the same extra 5000 argument used for starting video.
            return cmd.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.Video, 5000);
        }

        /***
         * 終了：動画停止[StopVideo]:メインスレッド
         */
        private static bool StopVideoInThread(CommandItem data)
        {
            if (data == null)
                return false;

            if (CheckFeature(data.Feature))
            {
                ICameraFeatureVideo feature = data.GetFeature<ICameraFeatureVideo>();
                // Stopping is done with the feature's synchronous StopVideo, so there is no
                // completion step.
                feature.StopVideo();
                return true;
            }

            return false;
        }

        /***
         * 開始：画像取得
         */
        public static bool BeginCaptureImage(ICameraFeatureImage featureImage, IEnumerable<IImageCaptureParameter> captureParameters, Action<ImageContainer> callback)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction2(BaseConstApi.Sensor, featureImage, captureParameters, BeginCaptureImageInThread, callback);
            // Image capture is queued under the Video command ID, the same ID as the video
            // operations.
            return cmd.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Video);
        }

        /***
         * 開始：画像取得[BeginCaptureImage]:メインスレッド
         */
        private static bool BeginCaptureImageInThread(CommandItem data)
        {
            if (data == null)
                return false;

            if (CheckFeature(data.Feature))
            {
                ICameraFeatureImage feature = data.GetFeature<ICameraFeatureImage>();
                var param = data.GetInput<IEnumerable<IImageCaptureParameter>>();
                feature.BeginCaptureImage(param, new AsyncCallback(BeginCaptureImageCompleted), data);

                return true;
            }

            (GetCallBack(data) as Action<ImageContainer>)?.Invoke(null);
            // A failed feature check is reported as a null image to the callback.
            return false;
        }

        /***
         * 開始：画像取得[BeginCaptureImage]:\コールバック
         */
        private static void BeginCaptureImageCompleted(IAsyncResult ar)
        {
            ICameraFeatureImage feature = (ar.AsyncState as CommandItem).GetFeature<ICameraFeatureImage>();

            CommandItem data = new CommandItem();
            data.SetFunction2(BaseConstApi.Sensor, feature, ar, BeginCaptureImageCompletedInThread);
            data.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Video);
        }

        /***
         * 開始：画像取得[BeginCaptureImage]::コールバック
         */
        private static bool BeginCaptureImageCompletedInThread(CommandItem data)
        {
            if (data == null)
                return false;

            if (CheckFeature(data.Feature))
            {
                ICameraFeatureImage feature = data.GetFeature<ICameraFeatureImage>();
                IAsyncResult ar = data.GetInput<IAsyncResult>();

                ImageContainer result = null;
                try
                {
                    // If EndCaptureImage returns something that is not an IImagePropertyCapture,
                    // image is null and the HasProperty call throws. The catch below then leaves
                    // result null.
                    var image = feature.EndCaptureImage(ar) as Brimeto.Ssi.Interfaces.Vision.Image.IImagePropertyCapture;
                    // The slope distance stays NaN when the image carries no SlopeDistance
                    // property, so the container can be built either way.
                    double sd = double.NaN;
                    if (image.HasProperty<Brimeto.Ssi.Interfaces.Vision.Property.IImagePropertySlopeDistance>(Brimeto.Ssi.Interfaces.Vision.Property.ImagingPropertyType.SlopeDistance))
                        sd = image.GetProperty<Brimeto.Ssi.Interfaces.Vision.Property.IImagePropertySlopeDistance>(Brimeto.Ssi.Interfaces.Vision.Property.ImagingPropertyType.SlopeDistance).SlopeDistance;
                    // The image is cast back to IImageCapture for ImageContainer.Create, along
                    // with the sensor it came from.
                    result = ImageContainer.Create((Brimeto.Ssi.Interfaces.Vision.Image.IImageCapture)image, sd, BaseConstApi.Sensor);
                }
                catch (Exception ex)
                {
                    // Any failure while ending or wrapping the capture is shown, and the callback
                    // receives null instead of an image.
                    MesBox.ShowUnexpected(ex);
                }
                (GetCallBack(ar) as Action<ImageContainer>)?.Invoke(result);
                return true;
            }
            return false;
        }

        /// <summary>
        /// フォーカス有効かどうか
        /// </summary>
        public static bool IsEnableFocus(ICameraFeatureFocus featureFocus)
        {
            // This only tests that the sensor is connected and the feature is not null; it does
            // not ask the device about focus.
            return CheckFeature(featureFocus);
        }

        /// <summary>
        /// フォーカスモード設定
        /// </summary>
        /// <param name="focusMode"></param>
        public static bool SetFocusMode(ICameraFeatureFocus featureFocus, FocusMode focusMode, Action callback)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction2(BaseConstApi.Sensor, featureFocus, focusMode, SetFocusModeInThread, callback);
            // Queueing uses an overload that takes only the single number 1000 * 20. If it fails,
            // the parameterless callback still runs once.
            if (cmd.SetCommand(1000 * 20))
                return true;
            callback?.Invoke();
            return false;
        }

        /// <summary>
        /// Holds the focus distance read when the code last left manual mode. It starts as
        /// DataEmpty, and it is the distance focused to when a later switch from an automatic or
        /// locked mode goes back to manual.
        /// </summary>
        private static ObveDex.Mobile.Common.Distance _lastCurrentDistance = ObveDex.Mobile.Common.Distance.DataEmpty;

        /// <summary>
        /// フォーカスモード設定:メインスレッド
        /// </summary>
        /// <param name="data"></param>
        private static bool SetFocusModeInThread(CommandItem data)
        {
            // On a failed check, the callback is not invoked and the caller is not otherwise
            // notified.
            if (data == null || !CheckFeature(data.Feature))
                return false;

            ICameraFeatureFocus feature = data.GetFeature<ICameraFeatureFocus>();
            // FocusModeNone is the fallback when the command carries no mode.
            FocusMode focusMode = data.GetInput(FocusMode.FocusModeNone);
            // The comparison is against the cached _focusMode, not a fresh device read, so a
            // device changed by other code may be skipped here.
            if (_focusMode != focusMode)
            {
                try
                {
                    // The switch is on the previous mode: leaving manual records the distance, and
                    // entering manual from Auto, AutoToWake or Lock restores it.
                    switch (_focusMode)
                    {
                        case FocusMode.FocusModeAuto:
                        case FocusMode.FocusModeAutoToWake:
                        case FocusMode.FocusModeLock:
                            // Only the two manual targets, FocusModeManual and Manual, take the
                            // restore path. Any other target just breaks to the general assignment
                            // below.
                            if (focusMode != FocusMode.FocusModeManual && focusMode != FocusMode.Manual)
                                break;
                            // Manualに変更
                            feature.FocusMode = FocusMode.FocusModeManual;
                            // 基点の距離
                            ObveDex.Mobile.Common.Distance dist = _lastCurrentDistance.HasValue ? _lastCurrentDistance : (ObveDex.Mobile.Common.Distance)5d;
                            // When no distance was recorded, 5 is used. Anything under 1 is raised
                            // to 1: for example, a remembered 0.4 becomes 1, while a remembered
                            // 3.2 is used as is.
                            if ((double)dist < 1)
                                dist = (ObveDex.Mobile.Common.Distance)1d;
                            // Focus is moved to that distance right after switching to
                            // FocusModeManual. The general assignment below then sets the
                            // requested manual mode.
                            feature.FocusToDistance((double)dist);
                            break;

                        case FocusMode.FocusModeManual:
                            // Remember the manual distance before leaving manual so a later return
                            // to manual mode can focus back to it.
                            _lastCurrentDistance = (ObveDex.Mobile.Common.Distance)feature.GetCurrentFocusDistance();
                            break;
                    }

                    feature.FocusMode = focusMode;
                    // The cache takes whatever mode the device reports back, not the requested
                    // one. When the two differ, SensorManager is told the actual mode through a
                    // FocusMode event.
                    _focusMode = feature.FocusMode;

                    // 変更を通知する
                    if (feature.FocusMode != focusMode)
                    {
                        // 強制的に通知する
                        SensorManager.Notify(SensorEventType.FocusMode, feature.FocusMode);
                    }
                }
                catch
                { }
            }

            (GetCallBack(data) as Action)?.Invoke();
            // The callback runs even when the mode was unchanged or an exception was swallowed, so
            // its invocation carries no success information.
            return true;
        }

        /// <summary>
        /// The cache starts at FocusModeNone, so the first SetFocusMode call with any other mode
        /// always reaches the device.
        /// </summary>
        static FocusMode _focusMode = FocusMode.FocusModeNone;

        /// <summary>
        ///フォーカスモード取得
        /// </summary>
        public static FocusMode GetFocusMode()
        {
            // This returns the cached value without queueing a command, so it reflects only what
            // the last SetFocusMode applied.
            return _focusMode;
        }

        /// <summary>
        /// フォーカスモード取得:メインスレッド
        /// </summary>
        /// <param name="data"></param>
        private static object GetFocusModeInThread(CommandItem data)
        {
            if (data == null || !CheckFeature(data.Feature))
                return FocusMode.FocusModeNone;

            ICameraFeatureFocus feature = data.GetFeature<ICameraFeatureFocus>();
            // Unlike GetFocusMode, this reads the mode directly from the device, falling back to
            // FocusModeNone when the check fails.
            return feature.FocusMode;
        }

        /// <summary>
        /// フォーカス距離指定
        /// </summary>
        public static bool FocusToDistance(ICameraFeatureFocus featureFocus, double distance)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction2(BaseConstApi.Sensor, featureFocus, distance, FocusToDistanceInThread);
            // The parameterless SetCommand carries no attribute or command ID, unlike the video
            // commands.
            return cmd.SetCommand();
        }

        /// <summary>
        /// フォーカス距離指定:メインスレッド
        /// </summary>
        private static bool FocusToDistanceInThread(CommandItem data)
        {
            if (data == null || !CheckFeature(data.Feature))
                return false;

            ICameraFeatureFocus feature = data.GetFeature<ICameraFeatureFocus>();
            // If no distance is carried, the focus goes to 5.
            double distance = data.GetInput(5d);
            feature.FocusToDistance(distance);
            return true;
        }


        /// <summary>
        /// フォーカスステッパー値設定
        /// </summary>
        public static bool SetFocusStepper(ICameraFeatureFocus featureFocus, int stepper)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction2(BaseConstApi.Sensor, featureFocus, stepper, SetFocusStepperInThread);
            return cmd.SetCommand();
        }

        /// <summary>
        /// フォーカスステッパー値設定:メインスレッド
        /// </summary>
        /// <param name="data"></param>
        private static bool SetFocusStepperInThread(CommandItem data)
        {
            if (data == null || !CheckFeature(data.Feature))
                return false;

            ICameraFeatureFocus feature = data.GetFeature<ICameraFeatureFocus>();
            // The stepper value falls back to 0 and is applied through SetFocus.
            int stepper = data.GetInput(0);
            feature.SetFocus(stepper);
            return true;
        }

        /// <summary>
        /// フォーカス距離取得
        /// </summary>
        /// <param name="featureFocus"></param>
        /// <returns></returns>
        public static double GetCurrentFocusDistance(ICameraFeatureFocus featureFocus)
        {
            CommandItem cmd = new CommandItem();
            // A null feature returns 0 without queueing anything; the handler also returns 0 when
            // the sensor is disconnected.
            if (featureFocus != null)
            {
                cmd.GetFunction2(BaseConstApi.Sensor, featureFocus, GetCurrentFocusDistanceInThread);
                // The 0 passed to GetCommand is the default result used when no value comes back.
                return cmd.GetCommand(0d);
            }
            return 0;
        }

        /// <summary>
        /// フォーカス距離取得
        /// </summary>
        /// <param name="data"></param>
        private static object GetCurrentFocusDistanceInThread(CommandItem data)
        {
            if (data != null)
            {
                ICameraFeatureFocus feature = data.GetFeature<ICameraFeatureFocus>();
                if (CheckFeature(feature))
                    return feature.GetCurrentFocusDistance();
            }
            return 0;
        }

        /// <summary>
        /// フォーカスステッパー値取得
        /// </summary>
        /// <param name="featureFocus"></param>
        /// <returns></returns>
        public static int GetFocusStepper(ICameraFeatureFocus featureFocus)
        {
            CommandItem cmd = new CommandItem();
            cmd.GetFunction2(BaseConstApi.Sensor, featureFocus, GetFocusStepperInThread);
            // Unlike GetCurrentFocusDistance, nothing is checked before queueing; -1 is the
            // fallback, matching the disconnected case in GetFocusStepperInThreadMain.
            return cmd.GetCommand(-1);
        }

        /// <summary>
        /// フォーカスステッパー値取得
        /// </summary>
        /// <param name="data"></param>
        private static object GetFocusStepperInThread(CommandItem data)
        {
            if (data != null)
                return GetFocusStepperInThreadMain(data.GetFeature<ICameraFeatureFocus>());
            // A null command yields null instead of -1.
            return null;
        }

        /// <summary>
        /// フォーカスステッパー値取得:メインスレッド
        /// </summary>
        private static int GetFocusStepperInThreadMain(ICameraFeatureFocus featureFocus)
        {
            if (CheckFeature(featureFocus))
                return featureFocus.GetFocus();
            // A disconnected sensor or null feature gives -1, a value distinct from a real stepper
            // reading.
            return -1;
        }

        /***
         * 開始：パノラマ開始
         */
        public static bool BeginStartPanorama(ICameraFeaturePanorama featurePanorama, List<IPanoramicCaptureParameter> parameters, Action<bool> callback = null)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction2(BaseConstApi.Sensor, featurePanorama, parameters, BeginStartPanoramaInThread, callback);
            // No connection pre-check is made, and the callback is optional.
            return cmd.SetCommand();
        }

        /***
         * 開始：パノラマ開始[BeginStartPanorama]:メインスレッド
         */
        static bool _startPanorama = false;
        /// <summary>
        /// The _startPanorama flag above is set once BeginStartPanorama has been issued and cleared
        /// by StopPanoramaInThread. The completion handler checks it to decide whether to call
        /// EndStartPanorama.
        /// </summary>
        private static bool BeginStartPanoramaInThread(CommandItem data)
        {
            if (data != null && CheckFeature(data.Feature))
            {
                ICameraFeaturePanorama feature = data.GetFeature<ICameraFeaturePanorama>();
                var param = data.GetInput<List<IPanoramicCaptureParameter>>();
                feature.BeginStartPanorama(param, new AsyncCallback(BeginStartPanoramaCompleted), data);
                _startPanorama = true;
                return true;
            }
            (GetCallBack(data) as Action<bool>)?.Invoke(false);
            // Failure is reported to the callback as false; with a null callback nothing is
            // notified.
            return false;
        }

        /***
         * 開始：パノラマ開始[BeginStartPanorama]:\コールバック
         */
        private static void BeginStartPanoramaCompleted(IAsyncResult ar)
        {
            ICameraFeaturePanorama feature = (ar.AsyncState as CommandItem).GetFeature<ICameraFeaturePanorama>();

            CommandItem data = new CommandItem();
            data.SetFunction2(BaseConstApi.Sensor, feature, ar, BeginStartPanoramaCompletedInThread);
            // The panorama completion is queued with the parameterless SetCommand, not with an End
            // attribute.
            data.SetCommand();
        }

        /***
         * 開始：パノラマ開始[BeginStartPanorama]::コールバック
         */
        private static bool BeginStartPanoramaCompletedInThread(CommandItem data)
        {
            if (data != null && CheckFeature(data.Feature))
            {
                var feature = data.GetFeature<ICameraFeaturePanorama>();
                var ar = data.GetInput<IAsyncResult>();

                bool result = false;
                try
                {
                    // If StopPanorama ran before this completion, EndStartPanorama is skipped and
                    // the callback still gets true. For example, start, then stop, then completion
                    // gives true with no End call.
                    if (_startPanorama)
                        feature.EndStartPanorama(ar);
                    result = true;
                }
                catch (Exception ex)
                {
                    MesBox.ShowUnexpected(ex);
                }
                (GetCallBack(ar) as Action<bool>)?.Invoke(result);
                return true;
            }
            return false;
        }

        /***
         * 終了：パノラマ停止
         */
        public static bool StopPanorama(ICameraFeaturePanorama featurePanorama)
        {
            CommandItem cmd = new CommandItem();
            // The 0 input is never read by StopPanoramaInThread.
            cmd.SetFunction2(BaseConstApi.Sensor, featurePanorama, 0, StopPanoramaInThread);
            return cmd.SetCommand();
        }

        /***
         * 終了：パノラマ停止[StopPanorama]:メインスレッド
         */
        private static bool StopPanoramaInThread(CommandItem data)
        {
            if (data != null && CheckFeature(data.Feature))
            {
                ICameraFeaturePanorama feature = data.GetFeature<ICameraFeaturePanorama>();
                feature.StopPanorama();
                // The flag is cleared only after StopPanorama returns without throwing.
                _startPanorama = false;
                return true;
            }
            return false;
        }

        /***
         * パノラマ見積
         */
        public static bool Estimate(ICameraFeaturePanorama featurePanorama, List<IPanoramicCaptureParameter> parameters, out int count, out TimeSpan time)
        {
            // Both out values are set first, so callers see 0 images and zero time whenever false
            // is returned.
            count = 0;
            time = TimeSpan.Zero;
            CommandItem cmd = new CommandItem();
            cmd.GetFunction2(BaseConstApi.Sensor, featurePanorama, parameters, EstimatePanoramaInThread);
            // Null is the default when no estimate comes back, which covers a null command, a
            // disconnected sensor or an exception in EstimatePanorama.
            var or = cmd.GetCommand<Brimeto.Ssi.Interfaces.Vision.Panorama.IPanoramaEstimate>(null);
            if (or != null)
            {
                // Only the total image count and the predicted duration are taken from the
                // estimate.
                count = or.ImagesTotal;
                time = or.TimeEstimate.PredictedDuration;
                return true;
            }
            return false;
        }

        /***
         * パノラマ見積:メインスレッド
         */
        private static object EstimatePanoramaInThread(CommandItem data)
        {
            if (data != null)
            {
                ICameraFeaturePanorama featurePanorama = data.GetFeature<ICameraFeaturePanorama>();
                List<IPanoramicCaptureParameter> parameters = data.GetInput<List<IPanoramicCaptureParameter>>();
                return EstimatePanoramaInThreadMain(featurePanorama, parameters);
            }
            return null;
        }

        /***
         * パノラマ見積:メインスレッド
         */
        private static Brimeto.Ssi.Interfaces.Vision.Panorama.IPanoramaEstimate EstimatePanoramaInThreadMain(ICameraFeaturePanorama featurePanorama, List<IPanoramicCaptureParameter> parameters)
        {
            if (CheckFeature(featurePanorama))
            {
                try
                {
                    // Any exception from EstimatePanorama is swallowed and turned into a null
                    // estimate, which makes Estimate return false.
                    var re = featurePanorama.EstimatePanorama(parameters);
                    return re;
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Every handler depends on this gate, so a dropped connection makes commands fail the same
        /// way as a null feature.
        /// </summary>
        private static bool CheckFeature(object feature)
        {
            return IsConnected() && feature != null;
        }

        public static bool IsConnected()
        {
            // Connection is judged only from BaseConstApi.Sensor's ConnectionState being
            // Connected.
            return BaseConstApi.Sensor != null && BaseConstApi.Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Connected;
        }

        /// <summary>
        /// コールバック取得
        /// </summary>
        /// <param name="ar"></param>
        private static object GetCallBack(IAsyncResult ar)
        {
            // The callback comes from the CommandItem given as async state to the Begin call. The
            // completion CommandItem built in each Completed method carries none.
            if (ar != null)
            {
                CommandItem item = ar.AsyncState as CommandItem;
                if (item != null)
                    return item.Callback;
            }
            return null;
        }

        /// <summary>
        /// コールバック取得
        /// </summary>
        /// <param name="data"></param>
        private static object GetCallBack(CommandItem data)
        {
            // This overload reads the callback straight from the command; it is used on the
            // handler's own failure paths before any async call exists.
            if (data != null)
                return data.Callback;
            return null;
        }
    }
}
