/*
 * Converts between JSON text and objects with Newtonsoft.Json. JsonBean parses a string into the
 * requested type, logs any parse error through ViewLib instead of throwing, and JsonString
 * serializes any object back to text.
 */
using System;
using System.IO;

using Microsoft.Web.WebView2.Wpf;
using Windows.Data.Json;
using Newtonsoft.Json;

namespace Evritra.Voice.LeHomePresenter.Lib
{
    class LeJson
    {
        private static readonly string TAG = typeof(LeJson).Name;

        public static T JsonBean<T>(string jsonStr)
        {
            try
            {
                if (jsonStr != null)
                {
                    JsonTextReader reader = new JsonTextReader(new StringReader(jsonStr));
                    JsonSerializer serializer = JsonSerializer.Create();
                    return serializer.Deserialize<T>(reader);
                }
            }
            catch (Exception e)
            {
                ViewLib.PrintException(TAG, e);
            }
            // Reached on null input or after any exception, so callers get null for reference
            // types and zero values for value types.
            return default(T);
        }

        public static string JsonString(object root)
        {
            return JsonConvert.SerializeObject(root);
        }
    }
}
