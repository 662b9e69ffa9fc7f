/*
 * Sidebar entry that opens the map detail page subclass and passes the isInteractiveMap bundle
 * flag, which that page checks when it is navigated to.
 */
using Com.Mentz.Common.Util;
using static Com.Mentz.Common.Util.AppConfig;
using Com.Mentz.Common.Util.Basic;

namespace BravoVo.Page
{
    public class RALSATOInteractiveMapSidebarEntry : SidebarMenuEntry
    {
        public RALSATOInteractiveMapSidebarEntry() : base
        (
            SidebarMenuEntry.INTERACTIVEMAP,
            typeof(RALSATOMapDetailPage),
            null,
            new MentzBundle("isInteractiveMap", "true")
        )
        {
        }
    }
}
