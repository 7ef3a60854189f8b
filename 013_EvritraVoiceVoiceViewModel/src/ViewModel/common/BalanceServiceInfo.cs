/*
 * Holds one balance service entry deserialized from JSON, together with its list of balance items.
 * It sums their paid and free amounts into a total that AllBalanceStr treats as seconds and
 * renders as localized hours-and-minutes text, rounded up to whole minutes.
 */
using Evritra.Voice.Localization.PresenterDisplay;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evritra.Voice.VoiceViewModel.ViewModel.common
{
    public class BalanceServiceInfo
    {
        [JsonProperty(PropertyName = "serviceType")]
        public string ServiceType { get; set; }

        [JsonProperty(PropertyName = "serviceId")]
        public string ServiceID { get; set; }

        [JsonProperty(PropertyName = "serviceName")]
        public string ServiceName { get; set; }

        [JsonProperty(PropertyName = "note")]
        public string Note { get; set; }

        [JsonProperty(PropertyName = "desc")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "balList")]
        public List<BalInformation> BalInfos { get; set; }

        public SetMealType CurrentUsingType { get; set; }

        public double RemainderMonthlyTime { get; set; }

        public string Activities { get; set; }

        public int AllBalanceValue
        {
            get
            {
                int allBal = 0;
                // BalInfos must be set before this is read, because foreach over a null list
                // throws.
                foreach (BalInformation balInfo in BalInfos)
                {
                    allBal += balInfo.BalValue;
                    allBal += balInfo.FreeBalValue;
                }
                return allBal;
            }
        }

        private string _allBalanceStr = "--:--:--";
        public string AllBalanceStr
        {
            get
            {
                int roundedSeconds = AllBalanceValue;
                // Any leftover seconds push the total into the next minute. For example, 3661
                // becomes 3721, which gives 1 hour and 2 minutes.
                if (AllBalanceValue % 60 > 0)
                {
                    roundedSeconds = roundedSeconds + 60;
                }
                string timeValue = "";
                string mintueValue = "";
                int hours = roundedSeconds / 60 / 60;
                int minutes = roundedSeconds / 60 - hours * 60;
                timeValue = (hours > 0) ? string.Format("{0} " + StringResources.HourStr, hours) : "";
                mintueValue = (minutes > 0) ? string.Format(" {0} " + StringResources.MinutesStr, minutes) : "";
                // When both parts are present the text ends with a trailing space.
                _allBalanceStr = $"{timeValue + mintueValue} ";
                // Totals of zero or below leave both parts empty, so the text falls back to 0
                // minutes.
                if (string.IsNullOrEmpty(timeValue) && string.IsNullOrEmpty(mintueValue))
                {
                    _allBalanceStr = string.Format("0 " + StringResources.MinutesStr);
                }
                return _allBalanceStr;
            }

            // The getter rebuilds the text on every read, so a value stored here is replaced at
            // the next read.
            set
            {
                _allBalanceStr = value;
            }
        }
    }
}
