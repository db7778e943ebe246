using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement
{
    /// <summary>Detail pages, ordered by DisplayOrder.</summary>
    public interface IAssetDetailPageCollection : IEnumerable
    {
        /// <summary>Loads only the pages of this asset type when above 0.</summary>
        int AssetType { get; set; }

        /// <summary>Loads only the page of this key when above 0.</summary>
        int DetailPageKey { get; set; }

        int Count { get; }

        Result Load();
        Result Load(DBOperativeCollection wheres);
        Result Clear();

        /// <summary>Writes every loaded page back.</summary>
        Result UpdateAll();

        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    public class AssetDetailPageCollection : BusinessCollection, IAssetDetailPageCollection
    {
        public AssetDetailPageCollection()
            : base("AssetDetailPage", () => new AssetDetailPage(), "DisplayOrder")
        {
        }

        public int AssetType { get; set; }

        public int DetailPageKey { get; set; }

        protected override void AddFilters(DBOperativeCollection wheres)
        {
            if (AssetType > 0)
                wheres.Add(new IDOperativeByCommonID("AssetManagement", "AssetDetailPage.AssetType", ComparisonOperator.EQUAL, AssetType));
            if (DetailPageKey > 0)
                wheres.Add(new IDOperativeByCommonID("AssetManagement", "AssetDetailPage.DetailPageKey", ComparisonOperator.EQUAL, DetailPageKey));
        }
    }
}
