namespace LanneRo.Model.Config
{
    /// <summary>
    /// 听配置项
    /// </summary>
    public class ListenConfig
    {
        /// <summary>
        /// Holds the caption visibility switch.
        /// </summary>
        public ListenConfig() { }

        /// <summary>
        /// 是否展示桌面字幕
        /// </summary>
        public bool showDeskCaption { get; set; }
    }
}
