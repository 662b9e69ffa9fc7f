/*
 * Picks which actions the detail view of a map point offers. Start and Destination are always
 * offered. SetViaPoint is left out for nextbike, tier and stadtmobil points. AddViaPoint appears
 * only when the configuration allows at least one via point.
 */
using System;
using Com.Mentz.Common.Efa.Basic;
using System.Collections.Generic;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.Maps;
using Xamarin.Forms;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Efa.Views.Point;
using Com.Mentz.Common.Maps.Basic;
using Mentz.Companion.Efa.Views.Point;
using BravoVo.Util;
using Com.Mentz.Common.I18n;

namespace BravoVo.Views
{
	public class RALSATOOdvMapDetailView : OdvMapDetailView
	{
		public RALSATOOdvMapDetailView(Odv odv, Command closeCommand, IMentzSkiaMapLayer layer = null) : base(odv, closeCommand, layer)
		{
		}

		protected override View GetOdvOptionView()
		{
			List<OdvOptionView.OdvOptionViewType> odvOptionViewTypeList = new List<OdvOptionView.OdvOptionViewType>();
			odvOptionViewTypeList.Add(OdvOptionView.OdvOptionViewType.Start);
			odvOptionViewTypeList.Add(OdvOptionView.OdvOptionViewType.Destination);
			// For example, a tier point with two allowed via points gets Start, Destination and
			// AddViaPoint, in that order.
			if (_odv.Type != "nextbike" && _odv.Type != "tier" && _odv.Type != "stadtmobil")
			{
				odvOptionViewTypeList.Add(OdvOptionView.OdvOptionViewType.SetViaPoint);
			}
			if (AppConfig.Instance.TripCalculation_NumberOfAllowedViaPoints > 0)
			{
				odvOptionViewTypeList.Add(OdvOptionView.OdvOptionViewType.AddViaPoint);
			}
			var odvOptionView = new OdvOptionView(odvOptionViewTypeList, _odv);
			// Clicks go to the base class's OnOdvOptionViewClicked.
			odvOptionView.OdvOptionViewClicked += OnOdvOptionViewClicked;
			return odvOptionView;
		}
	}
}
