// Stand-in for Xamarin.Essentials' Launcher: hands the uri to the phone via Xamarin.Forms (phone stand-in).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task<bool> OpenAsync(Uri uri)
        {
            Device.OpenUri(uri);
            return Task.FromResult(true);
        }
    }
}
