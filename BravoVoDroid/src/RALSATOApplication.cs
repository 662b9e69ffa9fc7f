/*
 * Declares the Android application class with its icon, label, theme, large heap, right-to-left
 * layout support and plain-HTTP traffic allowed, and hands construction and startup to the shared
 * base application without adding behavior of its own.
 */
using System;
using Android.App;
using Android.Runtime;

namespace BravoVo.Droid
{
    /// <summary>
    /// UsesCleartextTraffic lets the app open unencrypted HTTP connections, which newer Android
    /// versions otherwise block by default.
    /// </summary>
    [Application(Icon = "@drawable/icon",
                 Label ="@string/app_name",
                 Theme = "@style/Theme.Companion",
                 LargeHeap = true,
                 SupportsRtl = true,
                 UsesCleartextTraffic = true)]
    public class RALSATOApplication : Com.Mentz.Common.Droid.CommonApplication
    {
        public RALSATOApplication()
        {
        }

        /// <summary>
        /// Xamarin.Android needs this constructor to wrap an existing Java-side instance of the
        /// application.
        /// </summary>
        protected RALSATOApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }
    }
}
