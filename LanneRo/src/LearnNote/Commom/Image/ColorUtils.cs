using System.Windows.Media;

namespace LearnNote.Commom.Image
{
    public class ColorUtils
    {
        /// <summary>
        /// Turns a colour string such as "#80000000", "#FFFFFF" or "Red" into a brush.
        /// </summary>
        public static Brush GetColor(string color)
        {
            return (Brush)new BrushConverter().ConvertFromString(color);
        }
    }
}
