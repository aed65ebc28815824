/*
 * Desk caption window bounds, saved to and loaded from deskCaptionPosition.json by
 * DeskCaptionWindow.
 */
namespace LanneRo.Model.Entity
{
    public class WindowPositionConfig
    {
        public WindowPositionConfig() { }
        public double left { get; set; }
        public double top { get; set; }
        public double width { get; set; }
        public double height { get; set; }
    }
}
