using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Most-recent-first list of gauge paths, at most ten entries, mirrored into the user settings.
    /// </summary>
    public class RecentGaugesManager : ViewModelBase
    {
        private ObservableCollection<string> recentList;

        public RecentGaugesManager()
        {
            recentList = Properties.Settings.Default.RecentGauges == null
                         ? new ObservableCollection<string>()
                         : new ObservableCollection<string>(Properties.Settings.Default.RecentGauges);

            // Views bound to RecentListNotEmpty need notifying whenever the list changes, since
            // its value is derived.
            recentList.CollectionChanged += (sender, args) => RaisePropertyChanged("RecentListNotEmpty");
        }

        public ObservableCollection<string> RecentList
        {
            get
            {
                if (recentList == null)
                {
                    recentList = new ObservableCollection<string>();
                }
                return recentList;
            } 
        }

        public bool RecentListNotEmpty
        {
            get
            {
                return RecentList.Count > 0;
            }
        }

        public void AddGaugeToRecentList(string gaugePath)
        {
            // Removing an existing entry first keeps paths unique, so reopening a gauge moves it
            // to the top.
            var path = recentList.FirstOrDefault(z => z == gaugePath);
            if (path != null)
            {
                recentList.Remove(gaugePath);
            }
            
            recentList.Insert(0, gaugePath);

            // The list is capped at ten by dropping the oldest entries from the end.
            while (recentList.Count > 10)
            {
                recentList.RemoveAt(10);
            }

            // Only the in-memory setting is updated here; it reaches disk only when the settings
            // are saved.
            Properties.Settings.Default.RecentGauges = recentList.ToArray();
        }
    }
}
