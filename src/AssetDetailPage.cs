using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// One detail page of an asset type: the page class, its description and title, its place in
    /// the type's order, its dates and the event handler it names.
    /// </summary>
    public interface IAssetDetailPage
    {
        int DetailPageKey { get; set; }
        string ClassName { get; set; }
        string ClassDescription { get; set; }
        string Title { get; set; }
        int DisplayOrder { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }

        /// <summary>The page's asset type; setting its key sets the page's type.</summary>
        IAssetType AssetType { get; }

        DetailPageEventHandler EventHandler { get; }

        Result Load();
        Result LoadByKey();
        Result Clear();
        Result AddDetailPage();
        Result UpdateDetailPage();
    }

    /// <summary>A detail page stored in the AssetDetailPage table.</summary>
    public class AssetDetailPage : BusinessComponent, IAssetDetailPage
    {
        private readonly IAssetType m_AssetType = new AssetType();
        private readonly DetailPageEventHandler m_EventHandler = new DetailPageEventHandler();

        public AssetDetailPage()
            : base("AssetDetailPage", "DetailPageKey")
        {
        }

        #region Properties

        public int DetailPageKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public string ClassName
        {
            get { return (string)this["ClassName"]; }
            set { this["ClassName"] = value; }
        }

        public string ClassDescription
        {
            get { return (string)this["ClassDescription"]; }
            set { this["ClassDescription"] = value; }
        }

        public string Title
        {
            get { return (string)this["Title"]; }
            set { this["Title"] = value; }
        }

        public int DisplayOrder
        {
            get { return (int)this["DisplayOrder"]; }
            set { this["DisplayOrder"] = value; }
        }

        public DateTime EffectiveDate
        {
            get { return (DateTime)this["EffectiveDate"]; }
            set { this["EffectiveDate"] = value; }
        }

        public DateTime ExpireDate
        {
            get { return (DateTime)this["ExpireDate"]; }
            set { this["ExpireDate"] = value; }
        }

        public IAssetType AssetType
        {
            get { return m_AssetType; }
        }

        public DetailPageEventHandler EventHandler
        {
            get { return m_EventHandler; }
        }

        #endregion

        #region Methods

        /// <summary>Empties the page and its event handler, ready for a new page.</summary>
        public override Result Clear()
        {
            m_AssetType.AssetType = 0;
            return m_EventHandler.Clear() + base.Clear();
        }

        public Result AddDetailPage()
        {
            StoreParts();
            return Insert();
        }

        public Result UpdateDetailPage()
        {
            StoreParts();
            return Update();
        }

        /// <summary>Takes a stored row, with its type's key and its event handler.</summary>
        protected override void LoadFrom(DataRow row)
        {
            base.LoadFrom(row);
            m_AssetType.AssetType = (int)this["AssetType"];
            m_EventHandler.HandlerKey = (int)this["EventHandlerKey"];
            if (m_EventHandler.HandlerKey > 0)
                m_EventHandler.Load();
            else
                m_EventHandler.Clear();
        }

        private void StoreParts()
        {
            this["AssetType"] = m_AssetType.AssetType;
            this["EventHandlerKey"] = m_EventHandler.HandlerKey > 0 ? (object)m_EventHandler.HandlerKey : null;
        }

        #endregion
    }

    /// <summary>
    /// The event handler a detail page names, from the EventHandler table; the page stores its key.
    /// </summary>
    public class DetailPageEventHandler : BusinessComponent
    {
        public DetailPageEventHandler()
            : base("EventHandler", "HandlerKey")
        {
        }

        public int HandlerKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public string HandlerDisplayName
        {
            get { return (string)this["DisplayName"]; }
            set { this["DisplayName"] = value; }
        }
    }
}
