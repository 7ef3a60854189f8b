using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// Extension methods shared by the parts above Common.
    /// </summary>
    public static class CommonExtensions
    {
        #region Json

        /// <summary>
        /// Reads the JSON text as T with Json.NET. A null or blank text, as the request agents
        /// return on failure, gives default(T).
        /// </summary>
        public static T DeserializeByJsonNet<T>(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        #endregion

        #region Collections

        /// <summary>
        /// Copies the sequence, in its order, into a new ObservableCollection.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        #endregion
    }
}
