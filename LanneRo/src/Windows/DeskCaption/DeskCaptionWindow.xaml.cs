/*
 * Floating caption window with one shared instance, whose text, colours, font size and visibility
 * are set by DeskCaptionAPI commands. Its position and size are loaded from
 * config\deskCaptionPosition.json beside the executable when the window first loads. They are
 * saved back after each drag and each resize reported through IWindowResize. Style changes apply
 * only while the window is visible, so styles sent while it is hidden are not stored.
 */
using LearnNote.Commom.Controls;
using LearnNote.Commom.Image;
using Newtonsoft.Json.Linq;
using LanneRo.Model.Config;
using LanneRo.Model.Entity;
using System.IO;
using System.Text;
using System.Windows;

namespace LanneRo.Windows.DeskCaption
{
    /// <summary>
    /// DeskCaptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DeskCaptionWindow : Window,IWindowResize
    {
        private static DeskCaptionWindow _this;
        /// <summary>
        /// Null until Window_Loaded runs LoadPosition; the drag and resize handlers write into it
        /// before saving.
        /// </summary>
        private WindowPositionConfig positionConfig = null;
        private DeskCaptionWindow()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Created lazily on first use. HideView hides the instance rather than closing it, so it
        /// can be shown again.
        /// </summary>
        public static DeskCaptionWindow GetInstance()
        {
            if (_this == null)
            {
                _this = new DeskCaptionWindow();
            }
            return _this;
        }

        public void UpdateConfig(ReaderConfig config)
        {
            // Visibility is settled first, so a config with showDeskCaption false hides the window
            // and skips the style lines below.
            UpdateShow(config);
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }

            borderBack.Background = ColorUtils.GetColor(config.listenDeskCaption.backColor);
            this.Foreground = ColorUtils.GetColor(config.listenDeskCaption.textColor);
            lbText.FontSize = config.listenDeskCaption.fontSize;
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            resizeHandle.Opacity = 1;
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            resizeHandle.Opacity = 0;
        }

        public void UpdateStyleConfig(JObject param)
        {
            // Changes sent while the window is hidden are dropped, not kept for later.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }
            string name = param["name"].ToString();
            string value = param["value"].ToString();
            // An unknown name matches no case and changes nothing; a fontSize value must parse as
            // a double.
            switch (name)
            {
                case "backColor":
                    borderBack.Background = ColorUtils.GetColor(value); 
                    break;
                case "textColor":
                    this.Foreground = ColorUtils.GetColor(value);
                    break;
                case "fontSize":
                    lbText.FontSize = double.Parse(value);
                    break;
            }
        }

        public void HideView()
        {
            this.Hide();
        }

        private void UpdateShow(ReaderConfig config)
        {
            // Show and Hide are called only when the visibility actually has to change.
            if (config.listenConfig.showDeskCaption)
            {
                //显示
                if (this.Visibility != Visibility.Visible)
                {
                    this.Show();
                }
            }
            else
            {
                //隐藏
                if (this.Visibility == Visibility.Visible)
                {
                    this.Hide();
                }
            }
        }

        public void UpdateCaption(JObject param)
        {
            string text = param["text"].ToString();
            lbText.Text = text;

        }
        private void borderBack_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
           // Only elements tagged "Move" start a drag; clicks on other parts of the window do
           // nothing here.
           var tag = (e.OriginalSource as FrameworkElement)?.Tag;
            if(tag == null)
            {
                return;
            }
            if(tag.ToString()!= "Move")
            {
                return;
            }
            // DragMove returns once the mouse button is released, so the saved Left and Top are
            // the final position.
            DragMove();
            positionConfig.left = this.Left;
            positionConfig.top = this.Top;
            SavePosition();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadPosition();
            WindowResizeUtils.InitializeResize(this, resizeHandle);
        }

        private void LoadPosition()
        {
            // The file sits in a config folder next to the running executable; it is read as UTF-8
            // JSON.
            string dir = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\" + "config" + "\\" + "deskCaptionPosition.json";
            if (File.Exists(dir))
            {
                string content = File.ReadAllText(dir, Encoding.UTF8);
                positionConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<WindowPositionConfig>(content);
            }
            else
            {
                positionConfig = new WindowPositionConfig();
                positionConfig.height = 70;
                positionConfig.width = 550;
                // The default is 550×70, centred horizontally and 50 units above the bottom. On a
                // 1920×1080 primary screen, left = 960 − 275 = 685 and top = 1080 − 70 − 50 = 960.
                positionConfig.left = SystemParameters.PrimaryScreenWidth / 2 - positionConfig.width/2;
                positionConfig.top = SystemParameters.PrimaryScreenHeight - positionConfig.height - 50;
            }
            this.Left = positionConfig.left;
            this.Top = positionConfig.top;
            this.Width = positionConfig.width;
            this.Height = positionConfig.height;

        }

        private void SavePosition()
        {
            string dir = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\" + "config";
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string content = Newtonsoft.Json.JsonConvert.SerializeObject(positionConfig);
            // Each save overwrites the whole file with all four bounds.
            File.WriteAllText(dir + "\\" + "deskCaptionPosition.json", content);
        }
        public void OnWindowResized()
        {
            // Called after a resize: width and height are stored, while left and top keep their
            // last saved values.
            positionConfig.width = this.Width;
            positionConfig.height = this.Height;
            SavePosition();
        }
    }

}
