/*
 * Socket lifecycle and inbound-text callbacks that WebSocketClient forwards to its owner.
 */
using System.Net.WebSockets;

namespace MessageChannel
{
 public interface IWebSocketEvent
 {
  void OnOpened();
  void OnError();
  void OnClosed();
  void OnReceiveMessage(string message);
 }
}
