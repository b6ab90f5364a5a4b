// Stand-in for the Firebase Analytics SDK (namespace Firebase.Analytics): prints each event as "[analytics] name param=value".
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            // The value becomes text here, while the real Parameter keeps a double as a number.
            Value = parameterValue.ToString(CultureInfo.InvariantCulture);
        }

        internal string Name { get; private set; }

        internal string Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAddPaymentInfo = "add_payment_info";
        public const string EventLogin = "login";
        public const string EventSignUp = "sign_up";
        public const string ParameterCurrency = "currency";
        public const string ParameterTransactionId = "transaction_id";
        public const string ParameterValue = "value";
        public const string UserPropertySignUpMethod = "sign_up_method";

        private static bool _collectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            _collectionEnabled = enabled;
        }

        public static void SetUserProperty(string name, string property)
        {
            if (_collectionEnabled)
            {
                Engine.Print(string.Format("[analytics] user property {0}={1}", name, property));
            }
        }

        public static void SetUserId(string userId)
        {
            if (_collectionEnabled)
            {
                Engine.Print(string.Format("[analytics] user id {0}", userId));
            }
        }

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter[] { new Parameter(parameterName, parameterValue) });
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!_collectionEnabled)
            {
                return;
            }

            // The event is only printed here; the real SDK queues each logged event and uploads it
            // to Firebase later.
            StringBuilder line = new StringBuilder();
            line.Append("[analytics] ").Append(name);
            if (parameters != null)
            {
                foreach (Parameter parameter in parameters)
                {
                    line.Append(' ').Append(parameter.Name).Append('=').Append(parameter.Value);
                }
            }

            Engine.Print(line.ToString());
        }
    }
}
