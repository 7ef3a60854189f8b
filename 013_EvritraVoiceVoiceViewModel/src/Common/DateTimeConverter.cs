using Newtonsoft.Json;
using System;

namespace Evritra.Voice.VoiceViewModel.Common
{
    class DateTimeConverter : Newtonsoft.Json.Converters.IsoDateTimeConverter
    {
        public static readonly DateTimeConverter Default = new DateTimeConverter();
        /// <summary>
        /// The epoch is taken as local time, so timestamps are read as a local DateTime.
        /// </summary>
        private static readonly DateTime _BeginTime = new DateTime(1970, 1, 1).ToLocalTime();

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Integer JSON values are taken as milliseconds since 1970; any other value is parsed
            // as an ISO date string.
            if (reader.ValueType == typeof(long))
            {
                return _BeginTime.AddMilliseconds((long)reader.Value);
            }
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
}
