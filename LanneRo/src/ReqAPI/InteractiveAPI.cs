/*
 * Sends outgoing requests over the shared Messager through BaseAPI. NotifyPlayEnded tells the
 * other side that the sound with the given uuid ended, with error true on failure.
 */
using MessageChannel;
using Newtonsoft.Json.Linq;
using LanneRo.Commom.Cache;
using LanneRo.Model.Entity;
using System;
using System.Threading.Tasks;

namespace LanneRo.ReqAPI
{
    public class InteractiveAPI:BaseAPI
    {
        public InteractiveAPI(Messager _messager) : base(_messager)
        {
        }
        public async Task<ApiResult> NotifyPlayEnded(string uuid,bool error)
        {
            var result = await base.InvokeAsync<ApiResult>("soundAPI.notifyPlayEnded",new
            {
                uuid = uuid,
                error = error
            });
            return result;
        }
     
    }
}
