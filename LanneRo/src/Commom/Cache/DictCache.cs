/*
 * Lazily created single holder for the Messager and InteractiveAPI. Both stay null until
 * MainWindow's Window_Loaded assigns them, and the API classes read them from here.
 */
using MessageChannel;
using LanneRo.ReqAPI;

namespace LanneRo.Commom.Cache
{
    public class DictCache
    {
        private static DictCache _this;
        private DictCache()
        {
            
        }
        public static DictCache GetInstance()
        {
            if(_this == null)
            {
                _this = new DictCache();
            }
            return _this;
        }
        public InteractiveAPI interactiveAPI { get; set; }

        public Messager  messager{ get;set;}
    }
}
