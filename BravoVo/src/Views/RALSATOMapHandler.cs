/*
 * Decides what the bottom panel under the map shows when a map point is picked: a header plus a
 * content view chosen by the point's kind, handed to the anchor page as one parameter object.
 * Points of interest, park objects, stops and the type strings joecar, stadtmobil, nextbike and
 * tier each get their own content, and any other point gets the header with no content. Stops and
 * the four typed kinds anchor the panel at the top, while POIs, park objects and unmatched points
 * anchor it at the bottom.
 */
using System;
using System.Collections.Generic;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Page;
using Xamarin.Forms;
using Com.Mentz.Companion.Maps.Basic;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Efa.Views.Point;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Mentz.Companion.Efa.Views.Point;
using Mentz.Companion.Views.ModeSharing;
using Odv = Com.Mentz.Common.Efa.Basic.Odv;

namespace BravoVo.Views
{
	public class RALSATOMapHandler : MentzMapHandler
	{

		/// <summary>
		/// Passes true, so the map centers on the current position on start.
		/// </summary>
		public RALSATOMapHandler(IMentzMapView mapView, MentzAnchorPage anchorPage) : base(mapView, anchorPage, true)
		{
		}

		public RALSATOMapHandler(IMentzMapView mapView, MentzAnchorPage anchorPage, bool centerToCurrentPositionOnStart) : base(mapView, anchorPage, centerToCurrentPositionOnStart)
		{
		}

		public override void SetBottomView(Odv odv, IMentzSkiaMapLayer layer = null)
		{
			// A null point leaves the current bottom view unchanged.
			if (odv == null)
			{
				return;
			}
			View header = GetOdvDetailView(odv, layer);
			View content = null;
			// The checks run in order, so a point matching several of them takes the first branch
			// it matches.
			if (odv.IsPoi())
			{
				var poiView = new BottomPoiContentView(odv);
				// A POI view without content is dropped, and the header is shown alone.
				if (poiView.HasContent)
				{
					content = poiView;
				}
			} else if (odv.IsParkObj())
			{
				content = BottomParkObjContentView.CreateInstance(odv);
			}
			else if (odv.IsStop())
			{
				content = new BottomDepartureContentView(odv);
				SetBottomView(header, content, AnchorMode.Middle, AnchorPointPosition.Top, layer);
				return;
			}
			else if (odv.Type.Equals("joecar"))
            {
                // When there is no vehicle data or the plate is empty, content stays null and only
                // the header is shown, still anchored at the top.
                if (odv.CoordInfoDetail != null && odv.CoordInfoDetail.Vehicle != null)
                {
                    Odv.Vehicle vehicle = odv.CoordInfoDetail.Vehicle;
                    var list = new List<string>();
                    if (!string.IsNullOrEmpty(vehicle.Plate))
                    {
                        // The line is the localized label, a space, then the plate.
                        list.Add(Com.Mentz.Common.I18n.I18n.Get("BottomView_VehiclePlate") + " " + vehicle.Plate);
                    }
                    if (list.Count > 0)
                    {
                        content = new BottomPoiContentView(list);
                    }
                }
                SetBottomView(header, content, AnchorMode.Middle, AnchorPointPosition.Top, layer);
                return;
            }
			else if (odv.Type.Equals("stadtmobil"))
			{
				content = BottomModeSharerContentView.CreateInstance(odv);
				SetBottomView(header, content, AnchorMode.Middle, AnchorPointPosition.Top, layer);
				return;
			}
			else if (odv.Type.Equals("nextbike"))
			{
				content = BottomModeSharerContentView.CreateInstance(odv);
				SetBottomView(header, content, AnchorMode.Middle, AnchorPointPosition.Top, layer);
				return;
			}
			else if (odv.Type.Equals("tier"))
			{
				// Tier points swap the generic detail header for a scooter header.
				header = GetScooterDetailView(odv, layer);
				content = BottomModeSharerContentView.CreateInstance(odv);
				SetBottomView(header, content, AnchorMode.Middle, AnchorPointPosition.Top, layer);
				return;
			}
			// Only POIs, park objects and unmatched types reach this line, and they anchor at the
			// bottom.
			SetBottomView(header, content, AnchorMode.Middle, AnchorPointPosition.Bottom, layer);
		}

		/// <summary>
		/// Does nothing when there is no anchor page. The layer argument is accepted but not put
		/// into the parameters.
		/// </summary>
		private void SetBottomView(View header, View content, AnchorMode mode, AnchorPointPosition position, IMentzSkiaMapLayer layer)
		{
			if (_anchorPage != null)
			{
				BottomViewParameters bottomViewParameters = new BottomViewParameters
				{
					Header = header,
					Content = content,
					AnchorMode = mode,
					Position = position
				};
				_anchorPage.SetBottomView(bottomViewParameters);
			}
		}

		/// <summary>
		/// Builds the scooter header with the command that clears the bottom view, and routes its
		/// OpAreaDisplayChanged events to OnOdvDetailView_OpAreaDisplayChanged.
		/// </summary>
		protected View GetScooterDetailView(Odv odv, IMentzSkiaMapLayer layer)
		{
			var command = GetClearBottomViewCommand();
			var scooterView = new SharingScooterVehicleHeaderView(odv, command, layer);
			scooterView.OpAreaDisplayChanged += OnOdvDetailView_OpAreaDisplayChanged;
			return scooterView;
		}
	}
}
