// Stand-in for the Android SDK's Android.App types (phone stand-in).
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Stub;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute
    {
        public string Icon { get; set; }

        public string Label { get; set; }

        public string Theme { get; set; }

        public bool LargeHeap { get; set; }

        public bool SupportsRtl { get; set; }

        public bool UsesCleartextTraffic { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    public class Application : Context
    {
        public Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>The application the phone created.</summary>
        public static Context Context { get; internal set; }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        /// <summary>The Forms app this activity loaded, so the phone can show it again.</summary>
        internal Xamarin.Forms.Application _formsApplication;

        public Intent Intent { get; set; }

        public Result ResultCode { get; private set; } = Result.Canceled;

        public Intent ResultData { get; private set; }

        public bool IsFinishing { get; private set; }

        internal bool NoHistory => GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            // Removes the activity at once without calling lifecycle methods such as OnPause or
            // OnDestroy, unlike Android, which tears it down later.
            Phone.Current.Remove(this);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 67108864,
        UpdateCurrent = 134217728,
        CancelCurrent = 268435456,
        NoCreate = 536870912,
        OneShot = 1073741824
    }

    public class PendingIntent
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Ignores the request code and flags and wraps a new PendingIntent on every call,
            // unlike Android, which can reuse or update a matching one.
            return new PendingIntent(intent);
        }
    }
}
