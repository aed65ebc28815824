/*
 * Holds the app key that MainWindow passes when it creates its Messager.
 */
namespace LanneRo.Self
{
    public class AppInfo
    {
        public AppInfo()
        {

        }
        public static string AppKey = "LanneRo";
    }
}
