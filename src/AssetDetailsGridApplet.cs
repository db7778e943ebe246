/*
 * Lists and maintains the detail pages of one asset type. SetDefaultValues registers an
 * AssetDetailPageCollection under "DetailPages", and every later method fetches it from CompList
 * by that ID. InitViewEx stores the asset type, which is kept in view state, and loads the
 * collection for it before the base view is set up. Add and update both open
 * AssetCreateDetailPageApplet with AddDetailOnGrid as the callback, which reloads the collection
 * and refreshes the grid. GridRearrangeClosed saves the collection's changes inside a transaction.
 */
using System;
using Welririx.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core.Configuration;

namespace Welririx.AssetManagement
{
    public class AssetDetailsGridApplet : ContainedVisualApplet
    {
        /// <summary>
        /// Shared ID linking the collection registered in SetDefaultValues to every later
        /// CompList.GetByID lookup.
        /// </summary>
        protected const string m_PAGE = "DetailPages";
        protected override string PageUrl
        {
            get { return PagePath + "/AssetDetailsGrid.ascx"; }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            CompList.Add("Welririx.AssetManagement.AssetDetailPageCollection",
                m_PAGE);

            return result;
        }

        private int m_AssetType = 1;

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            m_AssetType = (int)GetStateValue("_AssetType");

            return result;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            SaveStateValue("_AssetType", m_AssetType);
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("_AssetType");
        }

        public Result InitViewEx(object key, string id,string AssetType)
        {
            Result result = Result.Success;
            // The asset type arrives as a string and is stored as an int for the load and for the
            // child-applet calls.
            m_AssetType = Converter.CastToInt(AssetType);

            IAssetDetailPageCollection detailPages =
                (IAssetDetailPageCollection)CompList.GetByID(
                    m_PAGE);

            if (detailPages != null)
            {
                // The collection is cleared, then given the asset type, and only then loaded.
                detailPages.Clear();
                detailPages.AssetType = m_AssetType;
                // The load result is kept, so a failed load is returned with the view's.
                result = detailPages.Load();
            }

            result += base.InitViewEx(key, id);

            return result;
        }

        public override Result OnValidate()
        {
            // No validation is done here; this always returns success.
            Result result = Result.Success;

            return result;
        }

        public Result AddDetailPage()
        {
            Result result = Result.Success;
            // Passes 1 as the record argument for a new page, together with the current asset
            // type.
            result = CallChildApplet(
                "Welririx.AssetManagement.AssetCreateDetailPageApplet",
                new EventDelegate(AddDetailOnGrid),
                1, 
                m_AssetType);

            return result;
        }

        public Result UpdateDetailPage(object key)
        {
            Result result = Result.Success;
            // The key must be a boxed int, or the cast throws InvalidCastException.
            int selValue = (int)key;

            result = CallChildApplet(
                "Welririx.AssetManagement.AssetCreateDetailPageApplet",
                new EventDelegate(AddDetailOnGrid),
                selValue,
                m_AssetType);
            return result;
        }

        public Result AddDetailOnGrid(params object[] obj)
        {
            Result result = Result.Success;

            // The callback's arguments are only checked for presence; any non-empty call reloads
            // the collection.
            if (obj.Length > 0)
            {
                IAssetDetailPageCollection detailPages =
                    (IAssetDetailPageCollection)CompList.GetByID(
                        m_PAGE);

                if (detailPages != null)
                {
                    detailPages.AssetType = m_AssetType;
                    result = detailPages.Load();

                    // The grid states are refreshed only after a successful reload.
                    if (result.IsSuccess)
                    {
                        UpdateGridStates();
                    }
                }
            }

            return result;
        }

        public override Result GridRearrangeClosed(params object[] args)
        {
            Result result = Result.Success;

            IAssetDetailPageCollection detailPages =
                (IAssetDetailPageCollection)CompList.GetByID(
                    m_PAGE);

            if (detailPages != null)
            {
                result = detailPages.BeginTransaction("SavePages");
                // The pages are updated only inside a begun transaction; the UpdateAll outcome
                // decides commit or rollback.
                if (result.IsSuccess)
                {
                    result = detailPages.UpdateAll();

                    if (result.IsSuccess)
                        result += detailPages.CommitTransaction("SavePages");
                    else
                        result += detailPages.RollBackTransaction("SavePages");
                }
            }

            // The base handler runs whether or not the save succeeded, and its result is added to
            // the save result.
            result += base.GridRearrangeClosed(args);

            return result;
        }
    }

}
