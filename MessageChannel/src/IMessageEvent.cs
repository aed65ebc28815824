/*
 * Callbacks that Messager raises to the application on connect, server notifications and close.
 */
using System.Net.WebSockets;

namespace MessageChannel
{
 public interface IMessageEvent
 {

  void Connected();

  void NotifyMessage(string cmd, string data);

  void ConnectDiscount();

 }

}
