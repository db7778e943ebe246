using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
    /// <summary>The class of an asset type, stored as its number.</summary>
    public enum AssetTypeClass
    {
        Component = 1,
        Point = 2,
        Linear = 3
    }

    /// <summary>An asset type: a system type or one the agency defined.</summary>
    public interface IAssetType
    {
        /// <summary>The type's key.</summary>
        int AssetType { get; set; }

        AssetTypeClass Class { get; }
        string Description { get; }
        string FullDisplayName { get; }

        /// <summary>The structural detail page class of an agency type.</summary>
        string DetailPageClass { get; }

        /// <summary>The event whose handlers a detail page of this type may name.</summary>
        string DetailPageEventName { get; }

        bool IsSystemType();
        Result Load();
        Result LoadByKey();
    }

    public class AssetType : BusinessComponent, IAssetType
    {
        public AssetType()
            : base("AssetType", "AssetTypeKey")
        {
        }

        int IAssetType.AssetType
        {
            get { return Key; }
            set { Key = value; }
        }

        public AssetTypeClass Class
        {
            get { return (AssetTypeClass)(int)this["Class"]; }
        }

        public string Description
        {
            get { return (string)this["Description"]; }
        }

        public string FullDisplayName
        {
            get { return (string)this["FullDisplayName"]; }
        }

        /// <summary>The moniker of the asset component of this type.</summary>
        public string AssetMoniker
        {
            get { return (string)this["AssetMoniker"]; }
        }

        public string DetailPageClass
        {
            get { return (string)this["DetailPageClass"]; }
        }

        public string DetailPageEventName
        {
            get { return (string)this["DetailPageEventName"]; }
        }

        public bool IsSystemType()
        {
            return (bool)this["IsSystem"];
        }
    }

    public interface IAssetTypeCollection : IEnumerable
    {
        /// <summary>The loaded types whose class the agency has purchased, by the licence.</summary>
        IEnumerable PurchasedAssetTypes { get; }

        Result Load(Welririx.Core.Data.DBOperativeCollection wheres);
    }

    public class AssetTypeCollection : BusinessCollection, IAssetTypeCollection
    {
        public AssetTypeCollection()
            : base("AssetType", () => new AssetType(), "AssetTypeKey")
        {
        }

        public IEnumerable PurchasedAssetTypes
        {
            get { return this.Cast<IAssetType>().Where(type => ServerApplication.IsPurchased(type.Class.ToString())).ToList(); }
        }
    }

    /// <summary>A named list of asset types.</summary>
    public interface IAssetList
    {
        string ListId { get; set; }

        IAssetTypeCollection CreateAssetTypeList();
    }

    public class AssetList : IAssetList
    {
        public string ListId { get; set; }

        /// <summary>"AllAssets" lists every asset type.</summary>
        public IAssetTypeCollection CreateAssetTypeList()
        {
            AssetTypeCollection types = new AssetTypeCollection();
            if (ListId == "AllAssets")
                types.Load();
            return types;
        }
    }

    public static class BaseClassUtil
    {
        /// <summary>The stored asset moniker of an asset type.</summary>
        public static string GetAssetMonikerFromTypeCode(int typeCode)
        {
            AssetType type = new AssetType();
            ((IAssetType)type).AssetType = typeCode;
            type.LoadByKey();
            return type.AssetMoniker;
        }
    }

    /// <summary>The asset component; it owns the module's string resources.</summary>
    public class Asset
    {
    }
}
