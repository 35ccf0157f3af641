/*
 * Lets code draw into an Image's DrawingContext by subscribing to OnPaint. OnRender performs the
 * base rendering and then, if any handler is attached, sends a dispatcher call that waits 10 ms
 * and invokes the handlers with the same DrawingContext. All of this runs inside an action handed
 * to TimeLogger under the label OnRender.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SiteMeasure
{
    /// <summary>
    /// WPFのImageコントロールと同じですが、DrawingContextに直接描画内容を行ないたい時に使用します。
    /// </summary>
    public class WinImage : Image
    {
        public delegate void PaintDelegate(DrawingContext dc);

        public event PaintDelegate OnPaint;

        /// <summary>
        /// 描画を行う
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            ObveDex.Mobile.Common.TimeLogger.GetInstance().EnqueWithAction("OnRender", () =>
            {
                // 基底クラスの描画を最初に行う
                base.OnRender(dc);

                if (OnPaint != null)
                {
                    // 同じQuadでも、タイミングによって描画が間に合わない可能性があるため、１０ミリ秒遅れるようにしておく
                    this.Dispatcher.Invoke(async () =>
                    {
                        await Task.Delay(10);
                        OnPaint(dc);
                    });
                }
            });
        }
    }
}
