/*
 * Collects trip results per trip category under a lock, using a collection subclass for every
 * category. AddViewModelsToCollection files incoming view models in the collection of the
 * currently active category and creates that collection on first use. If the key of the incoming
 * results matches the active category, the items are added in order, the collection becomes
 * ActiveTripResults and listeners are told about new results. Otherwise they are added as
 * alternative items without any notification.
 */
using System;
using System.Collections.Generic;
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.Controller.Page;
using Com.Mentz.Companion.ViewModels.Trips;
using BravoVo.ViewModels;
using Keys = Com.Mentz.Common.Util.Keys;

namespace BravoVo.Page.Controller
{
    public class RALSATOTripPageController : TripPageController
    {
        protected override void AddViewModelsToCollection(string key, List<TripViewModel> tripViewModelList)
        {
            // Holding the lock keeps the create-or-get step and the add together when results from
            // several requests arrive at once.
            lock (_lock)
            {
                RALSATOTripResultViewModelCollectionMultimodal tripResultViewModelCollection = null;
                if (!TripResults.ContainsKey(GetActiveTripCategoryKey()))
                {
                    tripResultViewModelCollection = new RALSATOTripResultViewModelCollectionMultimodal();
                    TripResults.Add(GetActiveTripCategoryKey(), tripResultViewModelCollection);
                }
                else
                {
                    // The cast relies on every collection stored in TripResults being this
                    // subclass. A collection of another type stored under this key would throw
                    // InvalidCastException.
                    tripResultViewModelCollection = (RALSATOTripResultViewModelCollectionMultimodal)TripResults[GetActiveTripCategoryKey()];
                }

                // Results for a category other than the active one still go into the active
                // category's collection, but only as alternatives.
                if (GetActiveTripCategoryKey().Equals(key))
                {
                    tripResultViewModelCollection.AddOrdered(tripViewModelList);
                    ActiveTripResults = tripResultViewModelCollection;
                    // Without a listener the results are still stored and activated. Only the
                    // notification is skipped.
                    if (ControllerListener != null)
                    {
                        MentzCommand command = new MentzCommand(MentzCommandAction.NEW_TRIP_RESULTS);
                        ControllerListener.OnCommandTriggered(this, command);
                    }
                }
                else
                {
                    tripResultViewModelCollection.AddAlternativeItems(tripViewModelList);
                }
            }
        }
    }
}
