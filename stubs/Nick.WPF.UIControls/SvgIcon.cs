// Stand-in for the outside assembly Nick.WPF.UIControls, which no package registry serves: only
// the SvgIcon control that DeskCaptionWindow.xaml names, as a plain WPF control with no members.
using System.Windows.Controls;

namespace Nick.WPF.UIControls.Component.Controls
{
    public class SvgIcon : Control
    {
    }
}
