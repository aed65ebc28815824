/*
 * Thin adapter over WebSocket4Net. Connect opens a new socket to the local server with the app key
 * in the query string and wires the socket's events to the IWebSocketEvent owner. SendMessage
 * writes text on the most recently created socket.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using WebSocket4Net;

namespace MessageChannel
{
 public class WebSocketClient
 {
  WebSocket websocket = null;
  IWebSocketEvent webSocketEvent = null;

  public WebSocketClient(IWebSocketEvent _webSocketEvent)
  {
   webSocketEvent = _webSocketEvent;
  }

  public void Connect(string appkey)
  {
   // Each call replaces the field, so after a reconnect SendMessage uses the new socket.
   websocket = new WebSocket("ws://localhost:27529/?appkey=" + appkey);

   websocket.Opened += new EventHandler(websocket_Opened);
   websocket.Error += new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
   websocket.Closed += new EventHandler(websocket_Closed);
   websocket.MessageReceived += Websocket_MessageReceived;

   // Exceptions from Open are swallowed. Messager's watcher retries as long as no Opened event has
   // marked it connected.
   try
   {
    websocket.Open();
   }
   catch
   {

   }
  }

  /// <summary>
  /// 收到服务器响应信息
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void Websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
  {
   Console.WriteLine(e.Message);
   // The message is handed off the socket's receive thread, so separate messages may be processed
   // concurrently and not in arrival order.
   Task.Factory.StartNew(() =>
   {
    webSocketEvent.OnReceiveMessage(e.Message);
   });
  }

  private void websocket_Opened(object sender, EventArgs e)
  {
   webSocketEvent.OnOpened();
  }

  private void websocket_Error(object sender, EventArgs e)
  {
   webSocketEvent.OnError();
  }

  private void websocket_Closed(object sender, EventArgs e)
  {
   webSocketEvent.OnClosed();
  }

  public void SendMessage(string content)
  {
   websocket.Send(content);
  }

 }





}
