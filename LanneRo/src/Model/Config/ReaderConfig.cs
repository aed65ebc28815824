/*
 * Groups the listen options and desk caption style that DeskCaptionAPI.StartPlay reads from the
 * readerConfig field.
 */
namespace LanneRo.Model.Config
{
    public class ReaderConfig
    {
        public ReaderConfig() { }
      
        /// <summary>
        /// 听配置项
        /// </summary>
        public ListenConfig listenConfig { get; set; }

        /// <summary>
        /// 桌面字幕配置
        /// </summary>
        public ListenDeskCaptionConfig listenDeskCaption { get; set; }
     
    }
}
