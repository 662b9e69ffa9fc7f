// Stand-in for the Android SDK's Android.Runtime, Android.OS and Android.Content types (phone stand-in).
using System;
using System.Collections.Generic;
using Android.Stub;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef
    }
}

namespace Android.OS
{
    public class Bundle
    {
        internal readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out object value) ? value as string : null;

        public void PutInt(string key, int value) => _values[key] = value;

        public int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public bool ContainsKey(string key) => _values.ContainsKey(key);
    }
}

namespace Android.Content
{
    using Android.OS;

    public abstract class Context
    {
        public virtual void StartActivity(Intent intent)
        {
            Phone.Current.StartActivity(intent);
        }
    }

    public class Intent
    {
        Bundle _extras;

        public Intent()
        {
        }

        /// <summary>
        /// This ignores the context and keeps the Type as Component. Android builds a ComponentName
        /// from the context's package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Type Component { get; }

        public string Action { get; set; }

        public Bundle Extras => _extras;

        public Intent PutExtra(string name, int value)
        {
            return Put(name, value);
        }

        public Intent PutExtra(string name, int[] value)
        {
            return Put(name, value);
        }

        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);

        public int[] GetIntArrayExtra(string name) => _extras != null && _extras._values.TryGetValue(name, out object value) ? value as int[] : null;

        Intent Put(string name, object value)
        {
            _extras = _extras ?? new Bundle();
            _extras._values[name] = value;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }
}
