/*
 * The main window is the message-channel endpoint: on load it creates the Messager with itself as
 * the IMessageEvent handler and publishes it through DictCache.
 */
using MessageChannel;
using Newtonsoft.Json.Linq;
using LanneRo.API;
using LanneRo.Commom.Cache;
using LanneRo.ReqAPI;
using LanneRo.Self;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LanneRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window,IMessageEvent
    {

        private Messager messager = null;
        public MainWindow()
        {
            InitializeComponent();
        }
        public void ConnectDiscount()
        {
            Console.WriteLine("连接断开");
        }

        public void Connected()
        {
            Console.WriteLine("连接成功");
        }

        public void NotifyMessage(string cmd, string data)
        {
            // Queued onto this window's dispatcher, so the JSON parse and the whole FactorInvoke
            // call, API work included, run on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var jsonData = JObject.Parse(data);
                FactorInvoke.Invoke(cmd, jsonData);
            }));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            messager = new Messager(AppInfo.AppKey, this);
            // InteractiveAPI shares this same Messager, so outgoing notifications such as
            // play-ended go over this connection.
            DictCache.GetInstance().interactiveAPI = new InteractiveAPI(messager);
            DictCache.GetInstance().messager = messager;
        }
    }
}
