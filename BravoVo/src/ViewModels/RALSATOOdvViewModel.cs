/*
 * Changes how a point entry is shown when its Odv.Type equals one fixed type string. In that case
 * the name becomes the type, a localized station word and the station address, the place name is
 * blanked and hidden, and the name text gets a 3-unit top margin. Any other type falls through to
 * OdvViewModel.
 */
using System;
using Com.Mentz.Common.I18n;
using Com.Mentz.Companion.ViewModels.Point;
using Xamarin.Forms;

namespace BravoVo.ViewModels
{
    public class RALSATOOdvViewModel : OdvViewModel
    {
        public Thickness NameTextMargin
        {
            get
            {
                // Type is compared with Equals on the instance, so Odv and its Type must be
                // non-null here and in the getters below.
                if(this.Odv.Type.Equals("stadtmobil"))
                {
                    return new Thickness(0, 3, 4, 0);
                }

                return new Thickness(0, 0, 4, 0);
            }
        }

        public override string NameText
        {
            get
            {
                if(this.Odv.Type.Equals("stadtmobil"))
                {
                    return this.Odv.Type + " " + I18n.Get("ModeSharing_Station") + " - " + this.Odv.CoordInfoDetail.Station.Address;
                }

                return base.NameText;
            }
        }

        public override string PlaceNameText
        {
            get
            {
                if(this.Odv.Type.Equals("stadtmobil"))
                {
                    return string.Empty;
                }

                return base.PlaceNameText;
            }
        }

        public override bool OdvPlaceNameVisible
        {
            get
            {
                if(this.Odv.Type.Equals("stadtmobil"))
                {
                    return false;
                }

                return base.OdvPlaceNameVisible;
            }
        }
    }
}
