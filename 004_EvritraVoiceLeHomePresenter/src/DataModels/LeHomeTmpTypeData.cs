/*
 * Binds just the JSON "type" key to Type; other keys in the payload are ignored.
 */
using Newtonsoft.Json;
using System;

namespace Evritra.Voice.LeHomePresenter.DataModels
{
    public class LeHomeTmpTypeData
    {
        /// <summary>
        /// 与type有关
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
