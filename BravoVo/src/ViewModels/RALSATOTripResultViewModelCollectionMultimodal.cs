/*
 * Keeps a flat observable list of trip results split into date sections, each opened by a
 * placeholder RALSATOTripViewModel that carries only a PTHeaderDate and the Base view type.
 * AddOrdered finds or creates the section for each trip and uses FindIndex to place it by
 * departure stamp. It then inserts the trip into the observable collection, TripItems and the
 * per-date list. Alternatives go into one trailing section headed by an Additional placeholder and
 * are tracked in _additionalTrips. Both add methods hold _lock and hand every collection change to
 * the main thread, waiting for it to finish before the next trip.
 */
using System;
using System.Collections.Generic;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;

namespace BravoVo.ViewModels
{
    public class RALSATOTripResultViewModelCollectionMultimodal : TripResultViewModelCollection
    {
        /// <summary>
        /// Trips of each date section with the header excluded, so an index here is the offset
        /// below that section's header.
        /// </summary>
        private SortedDictionary<DateTime, List<TripViewModel>> _tripsByDateSegments = new SortedDictionary<DateTime, List<TripViewModel>>();
        private List<TripViewModel> _additionalTrips = new List<TripViewModel>();

        /// <summary>
        /// This flag and _useRealtime are read once when the collection is built; later config
        /// changes do not reach an existing instance.
        /// </summary>
        private bool _sortITLast = AppConfig.Instance.TripOverview_SortITLast;

        private bool _useRealtime = AppConfig.Instance.Trips_RealtimeDisplayConfig.TimeDisplayType.Equals(Com.Mentz.Common.Util.Config.TimeDisplayType.Realtime);

        public RALSATOTripResultViewModelCollectionMultimodal(List<TripViewModel> items = null, ViewModel header = null) : base(items, header)
        {
        }

        public override void AddOrdered(List<TripViewModel> tripViewModelList)
        {
            if (tripViewModelList == null)
            {
                return;
            }

            lock (_lock)
            {
                foreach (TripViewModel tripViewModel in tripViewModelList)
                {
                    long lDate = -1;
                    if (_useRealtime)
                    {
                        lDate = tripViewModel.Trip.RealtimeDepartureStamp;
                    }
                    else
                    {
                        lDate = tripViewModel.Trip.PlannedDepartureStamp;
                    }
                    // Stamps are milliseconds, turned into ticks here; .Date then picks the section
                    // key.
                    DateTime date = new DateTime(lDate * TimeSpan.TicksPerMillisecond).Date;

                    // Fetched on the main thread because creating a section inserts its header
                    // into the observable collection; .Result blocks until that is done.
                    List<TripViewModel> relevantViewModelList = Device.InvokeOnMainThreadAsync(() => GetOrAddViewModelListForDate(date)).Result;
                    int indexInSegment = FindIndex(tripViewModel, relevantViewModelList);
                    using System.Threading.EventWaitHandle Wait = new System.Threading.AutoResetEvent(false);
                    // The insert is posted to the main thread and the AutoResetEvent holds this
                    // thread until Set, so trips are added one at a time in input order.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        AddToObservableCollection(tripViewModel, date, indexInSegment);
                        // An index of -1 (FindIndex met an equal trip) still shows the item
                        // directly below the header and appends it to TripItems and the section
                        // list.
                        if (indexInSegment == -1)
                        {
                            TripItems.Add(tripViewModel);
                            relevantViewModelList.Add(tripViewModel);
                        }
                        else
                        {
                            TripItems.Insert(indexInSegment, tripViewModel);
                            relevantViewModelList.Insert(indexInSegment, tripViewModel);
                        }
                        Wait.Set();
                    });
                    Wait.WaitOne();
                }

                return;
            }
        }

        /// <summary>
        /// Inserts at header position + indexInSegment + 1; for example, a header at 5 with index 2
        /// gives 8, after the section's first two trips. If no entry has a matching PTHeaderDate,
        /// nothing is inserted.
        /// </summary>
        private void AddToObservableCollection(TripViewModel tvm, DateTime dateHeader, int indexInSegment)
        {
            for (int i = 0; i < base._observableCollection.Count; ++i)
            {             
                // Every entry is cast to RALSATOTripViewModel, so only that type may be put into
                // the collection.
                if (((RALSATOTripViewModel)(base._observableCollection[i])).PTHeaderDate.CompareTo(dateHeader) == 0)
                {
                    /* insert right below the header */
                    base._observableCollection.Insert(i + Math.Max(0, indexInSegment) + 1, tvm);
                    return;
                }
            }
        }

        /// <summary>
        /// Must run on the main thread since it may change the observable collection. A new header
        /// goes before the first later-dated or Additional entry, so dates stay ascending and
        /// alternatives stay last; otherwise it is appended.
        /// </summary>
        private List<TripViewModel> GetOrAddViewModelListForDate(DateTime date)
        {
            if (!_tripsByDateSegments.ContainsKey(date))
            {
                _tripsByDateSegments.Add(date, new List<TripViewModel>());

                var trip = new RALSATOTripViewModel(new Trip(), null);
                trip.ViewType = TripViewModel.TripViewType.Base;
                trip.PTHeaderDate = date;

                bool inserted = false;
                for (int i = 0; i < _observableCollection.Count; ++i)
                {
                    RALSATOTripViewModel tvm = (RALSATOTripViewModel)(_observableCollection[i]);
                    if (tvm.PTHeaderDate.CompareTo(date) > 0 || tvm.ViewType == (TripViewModel.TripViewType.Additional))
                    {
                        _observableCollection.Insert(i, trip);
                        inserted = true;
                        break;
                    }
                }

                if (!inserted)
                {
                    _observableCollection.Add(trip); // begin a new date segment by adding a trip view model with Base view type
                }
            }
            return _tripsByDateSegments[date];
        }

        /// <summary>
        /// Returns the first position departing strictly later, or, with _sortITLast, the first
        /// individual-transport entry; otherwise Count. With [10:00, 10:20, 10:40], a new 10:20
        /// gets 2. An individual-transport trip under _sortITLast goes straight to Count, and -1
        /// means an equal entry.
        /// </summary>
        private int FindIndex(TripViewModel tripViewModel, List<TripViewModel> relevantViewModelList)
        {
            long departureStampForNewItem = -1;
            if (_useRealtime)
            {
                departureStampForNewItem = tripViewModel.Trip.RealtimeDepartureStamp;
            }
            else
            {
                departureStampForNewItem = tripViewModel.Trip.PlannedDepartureStamp;
            }

            if (!_sortITLast || !tripViewModel.Trip.IsIndividualTransportTrip())
            {
                for (int i = 0; i < relevantViewModelList.Count; ++i)
                {
                    TripViewModel listItem = relevantViewModelList[i];
                    if (tripViewModel.Trip.Equals(listItem))
                    {
                        return -1;
                    }

                    long departureStampForListItem = -1;
                    if (_useRealtime)
                    {
                        departureStampForListItem = listItem.Trip.RealtimeDepartureStamp;
                    }
                    else
                    {
                        departureStampForListItem = listItem.Trip.PlannedDepartureStamp;
                    }

                    if ((departureStampForListItem > departureStampForNewItem) || (_sortITLast && listItem.Trip.IsIndividualTransportTrip()))
                    {
                        return i;
                    }
                }
            }

            return relevantViewModelList.Count;
        }

        /// <summary>
        /// Null or empty input does nothing; otherwise it uses the same lock and main-thread
        /// handoff as AddOrdered.
        /// </summary>
        public void AddAlternativeItems(List<TripViewModel> tripViewModelList)
        {
            if (tripViewModelList == null || tripViewModelList.Count == 0)
            {
                return;
            }

            lock (_lock)
            {
                foreach (TripViewModel tripViewModel in tripViewModelList)
                {
                    int indexInSegment = FindIndex(tripViewModel, _additionalTrips);
                    using System.Threading.EventWaitHandle Wait = new System.Threading.AutoResetEvent(false);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        bool inserted = false;

                        for (int i = 0; i < _observableCollection.Count; ++i)
                        {
                            RALSATOTripViewModel tvm = (RALSATOTripViewModel)(this._observableCollection[i]);
                            // The Additional placeholder acts as the section header, so the trip
                            // goes at its position + index + 1.
                            if (tvm.ViewType == TripViewModel.TripViewType.Additional)
                            {
                                _observableCollection.Insert(i + Math.Max(0, indexInSegment) + 1, tripViewModel);
                                inserted = true;
                                break;
                            }
                        }

                        // For the first alternative, an Additional header is created and appended
                        // together with the trip at the end of the collection.
                        if (!inserted)
                        {
                            var trip = new RALSATOTripViewModel(new Trip(), null);
                            trip.ViewType = TripViewModel.TripViewType.Additional;

                            this._observableCollection.Add(trip); // begin a new date segment by adding a trip view model with Additional view type
                            this._observableCollection.Add(tripViewModel);
                        }

                        // With index -1 the trip is shown but left out of TripItems and
                        // _additionalTrips.
                        if (indexInSegment != -1)
                        {
                            TripItems.Insert(indexInSegment, tripViewModel);
                            _additionalTrips.Insert(indexInSegment, tripViewModel);
                        }
                        Wait.Set();
                    });
                    Wait.WaitOne();
                }
                return;
            }
        }

        /// <summary>
        /// With the section lists gone, the next AddOrdered creates fresh headers even for dates
        /// seen before.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            _additionalTrips.Clear();
            _tripsByDateSegments.Clear();
        }
    }
}
