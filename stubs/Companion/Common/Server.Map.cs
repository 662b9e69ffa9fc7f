// Stand-in for the journey planner's map request: the points around a position by point class, answered from efa-data.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Util;

namespace Com.Mentz.Common.Efa.Server
{
    public static partial class EfaServer
    {
        /// <summary>The points of the draw classes (":"-separated) within about 3 km of the centre.</summary>
        public static List<Odv> GetMapPoints(Position centre, string drawClasses)
        {
            string[] classes = drawClasses.Split(':');
            return Data.Points.Where(p => classes.Contains(p.PointClass ?? p.Kind) && Math.Abs(p.Latitude - centre.Latitude) < 0.03 && Math.Abs(p.Longitude - centre.Longitude) < 0.045).ToList();
        }
    }
}
