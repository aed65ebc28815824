/*
 * Base for typed API wrappers. It forwards a method name and payload through the shared Messager,
 * awaits the reply text and deserializes it from JSON into the requested class.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.WebSockets;
using WebSocket4Net;

namespace MessageChannel
{
 public class BaseAPI
 {

  protected Messager messager = null;

  public BaseAPI(Messager _messager)
  {
   messager = _messager;
  }

  protected async Task<T> InvokeAsync<T>(string method, object data) where T : class
  {
   string strData = await messager.InvokeAsync(method, data);

   // The text is the reply's data field. An error reply or a lost connection completes the call
   // with an empty string instead of throwing.
   T resultObj = JsonConvert.DeserializeObject<T>(strData);

   return resultObj;

  }


 }

}
