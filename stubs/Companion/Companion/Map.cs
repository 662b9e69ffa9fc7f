// Stand-in for the framework's map page, map handler, point panels and option views.
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Realtime;
using Com.Mentz.Common.Http;
using Com.Mentz.Common.LayerUtil;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.ViewModels.Trips;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using Xamarin.Forms;

namespace Com.Mentz.Companion.Efa.Views.Point
{
    /// <summary>One option (start, destination, via) of a map point's header.</summary>
    public class OdvOptionViewItem : StackLayout
    {
        readonly ICommand[] _commands;

        public OdvOptionViewItem(string tag, ICommand[] commands)
        {
            Tag = tag;
            _commands = commands;
            InitContent();
        }

        public string Tag { get; }

        protected virtual void InitContent()
        {
        }

        protected void FireCommands()
        {
            foreach (ICommand command in _commands)
            {
                command.Execute(Tag);
            }
        }
    }

    public class OdvOptionView : StackLayout
    {
        public enum OdvOptionViewType
        {
            Start,
            Destination,
            SetViaPoint,
            AddViaPoint
        }

        public OdvOptionView(List<OdvOptionViewType> types, Odv odv)
        {
            Odv = odv;
            foreach (OdvOptionViewType type in types)
            {
                ICommand command = new Command(() => OdvOptionViewClicked?.Invoke(this, new OdvOptionViewClickedEventArgs(type)));
                Children.Add(Registry.Create<OdvOptionViewItem>(type.ToString(), new[] { command }));
            }
        }

        public event EventHandler<OdvOptionViewClickedEventArgs> OdvOptionViewClicked;

        public Odv Odv { get; }
    }

    public class OdvOptionViewClickedEventArgs : EventArgs
    {
        public OdvOptionViewClickedEventArgs(OdvOptionView.OdvOptionViewType type)
        {
            Type = type;
        }

        public OdvOptionView.OdvOptionViewType Type { get; }
    }
}

namespace Mentz.Companion.Efa.Views.Point
{
    using Com.Mentz.Companion.Efa.Views.Point;

    /// <summary>The header of a map point's panel: name, place and options.</summary>
    public class OdvMapDetailView : ContentView
    {
        protected Odv _odv;
        protected Command _closeCommand;
        protected IMentzSkiaMapLayer _layer;

        public OdvMapDetailView(Odv odv, Command closeCommand, IMentzSkiaMapLayer layer = null)
        {
            _odv = odv;
            _closeCommand = closeCommand;
            _layer = layer;
            Content = new StackLayout { Children = { new Label { Text = odv.Name }, new Label { Text = odv.PlaceName }, GetOdvOptionView() } };
        }

        protected virtual View GetOdvOptionView()
        {
            return new StackLayout();
        }

        protected void OnOdvOptionViewClicked(object sender, OdvOptionViewClickedEventArgs e)
        {
        }
    }
}

namespace Com.Mentz.Companion.Maps.Basic
{
    public class BottomPoiContentView : StackLayout
    {
        public BottomPoiContentView(Odv odv) : this(odv.Infos)
        {
        }

        public BottomPoiContentView(List<string> lines)
        {
            foreach (string line in lines ?? new List<string>())
            {
                Children.Add(new Label { Text = line });
            }
        }

        public bool HasContent => Children.Count > 0;
    }

    public class BottomParkObjContentView
    {
        public static View CreateInstance(Odv odv)
        {
            return new BottomPoiContentView(odv.Infos);
        }
    }

    public class BottomDepartureContentView : StackLayout
    {
        public BottomDepartureContentView(Odv odv)
        {
        }
    }
}

namespace Com.Mentz.Common.Maps
{
    using Com.Mentz.Common.Page;

    /// <summary>Shows a tapped map point's panel on the anchor page.</summary>
    public class MentzMapHandler
    {
        protected MentzAnchorPage _anchorPage;
        protected IMentzMapView _mapView;

        public MentzMapHandler(IMentzMapView mapView, MentzAnchorPage anchorPage, bool centerToCurrentPositionOnStart)
        {
            _mapView = mapView;
            _anchorPage = anchorPage;
        }

        public virtual void SetBottomView(Odv odv, IMentzSkiaMapLayer layer = null)
        {
            _anchorPage?.SetBottomView(new BottomViewParameters { Header = GetOdvDetailView(odv, layer) });
        }

        protected View GetOdvDetailView(Odv odv, IMentzSkiaMapLayer layer)
        {
            return Registry.Create<global::Mentz.Companion.Efa.Views.Point.OdvMapDetailView>(odv, GetClearBottomViewCommand(), layer);
        }

        protected Command GetClearBottomViewCommand()
        {
            return new Command(() => _anchorPage?.SetBottomView(new BottomViewParameters()));
        }

        protected void OnOdvDetailView_OpAreaDisplayChanged(object sender, EventArgs e)
        {
        }
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Efa.Views.PersonalArea;
    using Com.Mentz.Companion.Template.Sidebar;

    public class MapDetailPage : MentzAnchorPage
    {
        public MapDetailPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_" + AppConfig.SidebarMenuEntry.INTERACTIVEMAP);
            Content = new StackLayout { Children = { _bottomView } };
        }

        public MapDetailPage(Departure departure) : this()
        {
        }

        public MapDetailPage(Odv parkingObject) : this()
        {
        }

        public MapDetailPage(List<RelationKey> relKeys, RelationKey selectedRelKey) : this()
        {
        }

        public MapDetailPage(Line line, List<Odv> stops) : this()
        {
        }

        public MapDetailPage(Odv odv, Line line, List<Odv> stops) : this()
        {
        }

        public MapDetailPage(Trip trip, List<TripViewModel> tripViewModels, Line excludedLine = null, bool enableTripPageFeatures = true) : this()
        {
        }
    }
}
