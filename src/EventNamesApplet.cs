/*
 * Looks up the handlers in the EventHandler table for one component moniker and one event name.
 * InitView stores both values and opens the view with an immediate search, and PerformSearch adds
 * them as equality conditions to the criteria. Through the state methods, the host's event cycle
 * carries the two values from one event to the next, and they are cleared when the modal closes.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// Picks an event handler: searches the handlers registered for a component moniker and an
    /// event name; selecting closes with the grid's state (column HandlerKey).
    /// </summary>
    public class EventNamesApplet : SearchApplet
    {
        private string m_ComponentMoniker = "";
        private string m_EventName = "";

        protected override string PageUrl
        {
            get { return PagePath + "/EventNames.ascx"; }
        }

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            // GetStateValue returns null for a key that was never saved, which would leave these
            // fields null for the next search.
            m_ComponentMoniker = (string)GetStateValue("_ComponentMoniker");
            m_EventName = (string)GetStateValue("_EventName");
            return result;
        }

        /// <summary>
        /// The host calls this with false after each event and with true on close, followed by
        /// CleanUpStateSettings.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            SaveStateValue("_ComponentMoniker", m_ComponentMoniker);
            SaveStateValue("_EventName", m_EventName);
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("_ComponentMoniker");
            ClearStateValue("_EventName");
        }

        public Result InitView(string componentMoniker, string eventName)
        {
            m_ComponentMoniker = componentMoniker;
            m_EventName = eventName;
            // Both flags are true, so the search runs at once using the two fields set just above;
            // they must be assigned before this call.
            return InitView(true, true, PageUrl);
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            // The two conditions are added to the caller's criteria, so every search through this
            // overload is narrowed to the stored moniker and event.
            wheres.Add(new IDOperativeByCommonID("AssetManagement", "EventHandler.ComponentMoniker", ComparisonOperator.EQUAL, m_ComponentMoniker));
            wheres.Add(new IDOperativeByCommonID("AssetManagement", "EventHandler.EventName", ComparisonOperator.EQUAL, m_EventName));
            return base.PerformSearch(wheres, substitute);
        }
    }

    /// <summary>Event handlers, by display name.</summary>
    public class EventHandlerCollection : BusinessCollection
    {
        /// <summary>
        /// Each row is loaded as a DetailPageEventHandler, ordered by DisplayName.
        /// </summary>
        public EventHandlerCollection()
            : base("EventHandler", () => new DetailPageEventHandler(), "DisplayName")
        {
        }
    }
}
