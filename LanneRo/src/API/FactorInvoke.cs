/*
 * Routes an incoming command to a method by reflection and sends back its return value. A cmd such
 * as "SpeechAPI.SpeakText" names the class LanneRo.API.SpeechAPI and its public method SpeakText.
 * One instance per class and one MethodInfo per class.method pair are cached in static
 * dictionaries, so API objects keep their state between commands. A null return sends nothing,
 * which lets a method reply later on its own.
 */
using MessageChannel;
using Newtonsoft.Json.Linq;
using LanneRo.Commom.Cache;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LanneRo.API
{
    public  class FactorInvoke
    {
        private static Dictionary<string, object> cacheAPI = new Dictionary<string, object>();
        private static Dictionary<string, MethodInfo> cacheMethod = new Dictionary<string, MethodInfo>();
        public static void  Invoke(string cmd, JObject json)
        {
            // Empty pieces are dropped, so "SoundAPI..PlaySound" splits the same way as
            // "SoundAPI.PlaySound"; any segments past the second are ignored.
            string[] cmds = cmd.Split(new string[] { "." },StringSplitOptions.RemoveEmptyEntries) ;
            string className = cmds[0];
            string methodName = cmds[1];
            string methodKey = string.Format("{0}.{1}", className, methodName);
            
            if (!cacheAPI.ContainsKey(className))
            {
                cacheAPI[className] = LoadApiClass(className);
            }
            var api = cacheAPI[className];
           
            if (!cacheMethod.ContainsKey(methodKey))
            {
                cacheMethod[methodKey] = LoadMethod(api, methodName);
            }
            MethodInfo methodInfo =  cacheMethod[methodKey];

            var result = methodInfo.Invoke(api, new object[] { json });
            if (result != null)
            {
                var messager = DictCache.GetInstance().messager;
                // The reply reuses the incoming cmd name and wraps the value as { result = ... }.
                messager.InvokeAsync(cmd, new { result = result });
            }
        }

        private static object LoadApiClass(string className)
        {
            // Only types in the LanneRo.API namespace with a public parameterless constructor can
            // be loaded.
            Type type = Type.GetType("LanneRo.API." + className);
            var constructor = type.GetConstructor(new Type[] {});
            var obj = constructor.Invoke(null);
            return obj;
        }

        private static MethodInfo LoadMethod(object obj,string methodName)
        {
            Type type = obj.GetType();
            MethodInfo method = type.GetMethod(methodName);
            return method;
        }
    }
}
