using System;
using MessageChannel;
using Newtonsoft.Json.Linq;

namespace Example
{
 /// <summary>
 /// Connects as the app key "Example", prints what the main app sends and sends each typed line
 /// "<method> <json>" as an Invoke call, printing the reply.
 /// </summary>
 class Program : IMessageEvent
 {
  static void Main(string[] args)
  {
   Messager messager = new Messager("Example", new Program());
   string line;
   while ((line = Console.ReadLine()) != null)
   {
    string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 2)
    {
     Console.WriteLine("reply: " + messager.InvokeAsync(parts[0], JToken.Parse(parts[1])).Result);
    }
   }
  }

  public void Connected()
  {
   Console.WriteLine("Connected");
  }

  public void ConnectDiscount()
  {
   Console.WriteLine("ConnectDiscount");
  }

  public void NotifyMessage(string cmd, string data)
  {
   Console.WriteLine("NotifyMessage " + cmd + " " + data);
  }
 }
}
