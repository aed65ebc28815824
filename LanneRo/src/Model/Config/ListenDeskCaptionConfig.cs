namespace LanneRo.Model.Config
{
    /// <summary>
    /// 听页面桌面字幕配置
    /// </summary>
    public class ListenDeskCaptionConfig
    {
        /// <summary>
        /// Style settings for the caption; colours are strings for ColorUtils, fontSize is in WPF
        /// units.
        /// </summary>
        public ListenDeskCaptionConfig() { }
       
        /// <summary>
        /// 字幕窗口背景色
        /// </summary>
        public string backColor { get; set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string textColor { get; set; }
        /// <summary>
        /// 字号
        /// </summary>
        public double fontSize { get; set; }
    }
}
