/*
 * Receives desk-caption commands and forwards each one to the single DeskCaptionWindow instance.
 * Every method queues its window work on the WPF application dispatcher with BeginInvoke and
 * returns { data = true } at once. That reply only means the work was queued, not that it ran.
 * Values are read from the JObject on the calling thread before queuing, so a missing key fails
 * there rather than inside the dispatcher callback.
 */
using Newtonsoft.Json.Linq;
using LanneRo.Model.Config;
using LanneRo.Windows.DeskCaption;
using System;

namespace LanneRo.API
{
    public class DeskCaptionAPI
    {
        public object StartPlay(JObject param)
        {
            // Deserialized before queuing so the lambda captures a finished ReaderConfig;
            // UpdateConfig then both shows or hides the window and applies its styles.
            ReaderConfig readerConfig = param["readerConfig"].ToObject<ReaderConfig>();
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DeskCaptionWindow.GetInstance().UpdateConfig(readerConfig);
            }));
            return new { data = true };
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public object StopPlay(JObject param)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DeskCaptionWindow.GetInstance().HideView();
            }));

            return new { data = true };
        }
        /// <summary>
        /// 更新样式配置
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public object UpdateConfig(JObject param)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DeskCaptionWindow.GetInstance().UpdateStyleConfig(param);
            }));
            return new { data = true };
        }
        /// <summary>
        /// 更新显示状态
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public object UpdateShow(JObject param)
        {
            // Boolean.Parse ignores case, so a JSON true, whose ToString is "True", and the string
            // "true" are both accepted.
            bool show = Boolean.Parse(param["show"].ToString());
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (show == true)
                {
                    DeskCaptionWindow.GetInstance().Show();
                }
                else
                {
                    DeskCaptionWindow.GetInstance().HideView();
                }
            }));
            return new { data = true };
        }
        /// <summary>
        /// 更新字幕
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public object UpdateCaption(JObject param)
        {

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DeskCaptionWindow.GetInstance().UpdateCaption(param);
            }));
            return new { data = true };
        }
    }
}
