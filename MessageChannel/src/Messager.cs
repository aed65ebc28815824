/*
 * Runs a request/reply protocol over one WebSocket. InvokeAsync registers a TaskCompletionSource
 * under a fresh GUID requestId, sends an "Invoke" envelope and waits until a reply carrying that
 * requestId completes it. Incoming text is routed by its type field: Invoke replies complete the
 * waiting task, and Notify messages go to IMessageEvent. The connected flag is set by the open,
 * close and error callbacks and read by a background watcher, which calls Connect again while the
 * link is down. A close or an error completes every pending call with an empty string.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.WebSockets;
using System.Threading;
using WebSocket4Net;

namespace MessageChannel
{
 public class Messager : IWebSocketEvent
 {
  IMessageEvent messageEvent = null;

  /// <summary>
  /// Pending calls keyed by requestId; an entry is removed once its task is completed.
  /// </summary>
  private ConcurrentDictionary<string, TaskCompletionSource<string>> callBackes = new ConcurrentDictionary<string, TaskCompletionSource<string>>();

  string appKey = "";

  WebSocketClient webSocketClient = null;

  int reconnectCount = 0;

  bool connected = false;


  public Messager(string _appkey, IMessageEvent _messageEvent)
  {
   this.messageEvent = _messageEvent;

   appKey = _appkey;
   webSocketClient = new WebSocketClient(this);
   webSocketClient.Connect(appKey);

   Thread wt = new Thread(new ThreadStart(WatchThread));
   wt.IsBackground = true;
   wt.Start();

  }

  /// <summary>
  /// 监控连接状态线程
  /// </summary>
  void WatchThread()
  {
   while (true)
   {
    Thread.Sleep(3000);
    // The loop checks every 3 seconds while disconnected and about every 8 seconds while
    // connected.
    if (connected)
    {
     Thread.Sleep(5000);
    }
    else
     webSocketClient.Connect(appKey);

   }
  }


  #region WebSocketClient接口
  public void OnClosed()
  {
   Console.WriteLine("连接关闭");

   connected = false;
   FailCallBackes();
   messageEvent.ConnectDiscount();
  }

  public void OnError()
  {
   Console.WriteLine("连接错误");
   connected = false;
   FailCallBackes();
  }

  /// <summary>
  /// No reply comes once the connection is down, so waiting calls complete with "" as after an
  /// error reply.
  /// </summary>
  private void FailCallBackes()
  {
   foreach (string requestId in callBackes.Keys)
   {
    TaskCompletionSource<string> source;
    if (callBackes.TryRemove(requestId, out source))
     source.TrySetResult("");
   }
  }



  public void OnOpened()
  {
   connected = true;
   messageEvent.Connected();
  }

  /// <summary>
  /// 服务器返回消息
  /// </summary>
  /// <param name="message"></param>
  public void OnReceiveMessage(string message)
  {

   // Runs on a pool task per message, so callBackes is touched from several threads and is a
   // ConcurrentDictionary.
   JObject obj = JObject.Parse(message);
   string msgType = obj["type"].ToString();
   // Messages whose type is neither value are ignored.
   switch (msgType)
   {
    case "Invoke":
     InvokeCallBack(obj);
     break;
    case "Notify":
     InvokeNotifyCallBack(obj);
     break;

   }

  }

  #endregion

  private void InvokeNotifyCallBack(JObject json)
  {
   string cmd = json["cmd"].ToString();
   string data = json["data"].ToString();

   messageEvent.NotifyMessage(cmd, data);

  }

  #region 消息发送

  private void SendMessage(string type, object data, string requestId = "")
  {
   if (string.IsNullOrEmpty(requestId))
   {
    requestId = Guid.NewGuid().ToString();
   }

   // Replies are matched back to callers only through requestId; appKey identifies the client on
   // every message.
   var model = new { requestId, appKey, type, data };

   string content = JsonConvert.SerializeObject(model);
   webSocketClient.SendMessage(content);

  }

  private void InvokeCallBack(JObject json)
  {
   string requestId = json["requestId"].ToString();

   // Replies whose id is not pending are dropped, for example one arriving after FailCallBackes
   // already completed that call.
   if (!callBackes.ContainsKey(requestId))
    return;

   string msg = json["data"].ToString();
   // When an error field is present, the data is discarded, so the caller sees the same empty
   // string as on a disconnect.
   if (json["error"] != null)
   {
    msg = "";
   }

   TaskCompletionSource<string> source = callBackes[requestId];

   source.SetResult(msg);

   callBackes.TryRemove(requestId, out source);

  }

  public async Task<string> InvokeAsync(string method, object data)
  {
   TaskCompletionSource<string> source = new TaskCompletionSource<string>();

   string requestId = Guid.NewGuid().ToString();
   // The entry is registered before sending, so a reply handled on a pool thread right away still
   // finds it.
   callBackes.TryAdd(requestId, source);

   var req = new { method, data };

   SendMessage("Invoke", req, requestId);

   // The source is completed from whichever thread handled the reply; ConfigureAwait(false) avoids
   // resuming on the caller's context.
   string strResult = await source.Task.ConfigureAwait(false);

   return strResult;
  }

  #endregion


 }



}
