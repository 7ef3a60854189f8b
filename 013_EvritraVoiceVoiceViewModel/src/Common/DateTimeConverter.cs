/*
 * Extends Newtonsoft's ISO date converter so JSON integer values are read as Unix timestamps in
 * milliseconds, while every other token falls back to the base class's ISO string parsing.
 */
using Newtonsoft.Json;
using System;

namespace Evritra.Voice.VoiceViewModel.Common
{
    class DateTimeConverter : Newtonsoft.Json.Converters.IsoDateTimeConverter
    {
        public static readonly DateTimeConverter Default = new DateTimeConverter();
        /// <summary>
        /// The epoch is taken as UTC, and timestamps are converted to a local DateTime.
        /// </summary>
        private static readonly DateTime _BeginTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.ValueType == typeof(long))
            {
                // For example, 1000 becomes 1970-01-01 00:00:01 UTC, which is then shifted to the
                // machine's local time zone.
                return _BeginTime.AddMilliseconds((long)reader.Value).ToLocalTime();
            }
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
}
