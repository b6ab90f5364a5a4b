// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): prints each tracked event token as "[adjust] token".
using System.Globalization;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        private readonly string _eventToken;
        private double _revenue;
        private string _currency;
        private bool _hasRevenue;

        public AdjustEvent(string eventToken)
        {
            _eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            _revenue = amount;
            _currency = currency;
            _hasRevenue = true;
        }

        internal string Describe()
        {
            if (!_hasRevenue)
            {
                return _eventToken;
            }

            return string.Format("{0} revenue={1} {2}", _eventToken, _revenue.ToString(CultureInfo.InvariantCulture), _currency);
        }
    }

    public static class Adjust
    {
        /// <summary>
        /// Only prints the event token and any revenue to the log, whereas the real SDK sends the
        /// tracked event to Adjust's servers.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null)
            {
                return;
            }

            Engine.Print("[adjust] " + adjustEvent.Describe());
        }
    }
}
