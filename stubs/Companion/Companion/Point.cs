// Stand-in for the framework's stop finder, point rows and point view models (Com.Mentz.Companion.*.Point).
using System.Linq;
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Xamarin.Forms;

namespace Com.Mentz.Companion.ViewModels.Point
{
    public class OdvViewModel : ViewModel
    {
        public Odv Odv { get; set; }
        public ImageSource IconSource => ImageHelper.GetImageSource("odv_" + Odv.Type);
        public virtual string NameText => AppConfig.Instance.OdvNamingCustomizer.GetNameText(Odv);
        public virtual string PlaceNameText => Odv.CoordInfoDetail?.Vehicle != null ? AppConfig.Instance.OdvNamingCustomizer.GetFullName(Odv) : Odv.PlaceName;
        public virtual bool OdvPlaceNameVisible => !string.IsNullOrEmpty(PlaceNameText);
        public bool ShowHorizontalSeparator { get; set; } = true;
    }
}

namespace Com.Mentz.Companion.Efa.Views.Point
{
    /// <summary>A row of the stop finder, bound to an OdvViewModel.</summary>
    public class OdvView : Grid
    {
        public OdvView()
        {
            InitLayout();
        }

        protected virtual void InitLayout()
        {
        }
    }

    public class VelocView : ContentView
    {
        public VelocView()
        {
            InitLayout();
        }

        protected virtual void InitLayout()
        {
        }
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Efa.Views.PersonalArea;
    using Com.Mentz.Companion.Template.Sidebar;

    /// <summary>Finds points by name; a tapped row is handed to whoever opened the page.</summary>
    public class StopFinderPage : MentzPage
    {
        readonly System.Collections.ObjectModel.ObservableCollection<Com.Mentz.Companion.ViewModels.Point.OdvViewModel> _results = new System.Collections.ObjectModel.ObservableCollection<Com.Mentz.Companion.ViewModels.Point.OdvViewModel>();

        public StopFinderPage(int usageType)
        {
            UsageType = usageType;
            Title = Com.Mentz.Common.I18n.I18n.Get("StopFinder_Title");
            var entry = new Entry { AutomationId = "StopFinder.Entry", Placeholder = Com.Mentz.Common.I18n.I18n.Get("StopFinder_Placeholder") };
            entry.TextChanged += (s, e) => Search(e.NewTextValue);
            var list = new StackLayout();
            BindableLayout.SetItemsSource(list, _results);
            BindableLayout.SetItemTemplate(list, new DataTemplate(CreateRow));
            Content = new StackLayout { Children = { entry, list } };
        }

        /// <summary>Raised with the chosen point; the sender is the page.</summary>
        public static event EventHandler<Odv> PointSelected;

        public int UsageType { get; }

        public Action<Odv> OnSelected { get; set; }

        void Search(string text)
        {
            _results.Clear();
            foreach (Odv odv in Com.Mentz.Common.Efa.Server.EfaServer.FindStops(text))
            {
                var viewModel = Registry.Create<Com.Mentz.Companion.ViewModels.Point.OdvViewModel>();
                viewModel.Odv = odv;
                _results.Add(viewModel);
            }
        }

        View CreateRow()
        {
            var row = Registry.Create<Com.Mentz.Companion.Efa.Views.Point.OdvView>();
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Select(((Com.Mentz.Companion.ViewModels.Point.OdvViewModel)row.BindingContext).Odv);
            row.GestureRecognizers.Add(tap);
            return row;
        }

        void Select(Odv odv)
        {
            OnSelected?.Invoke(odv);
            PointSelected?.Invoke(this, odv);
            if (Navigation.NavigationStack.Count > 1 && Navigation.NavigationStack.Last() == this)
            {
                Navigation.PopAsync();
            }
        }
    }
}
