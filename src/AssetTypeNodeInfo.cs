/*
 * Plain holder for one asset type tree node: access ID, tree icon, asset type, ID and license, all
 * as strings. The properties just store and return their fields, with no checks or defaults, so
 * any value left unset stays null.
 */
using Welririx.Core;
using Welririx.Core.Configuration;

namespace Welririx.AssetManagement
{
    public class AssetTypeNodeInfo
    {
        private string accessId;
        public string AccessId
        {
            get { return accessId; }
            set { accessId = value; }
        }
        private string icon;
        /// <summary>
        /// Backed by the field named icon, not treeIcon.
        /// </summary>
        public string TreeIcon
        {
            get { return icon; }
            set { icon = value; }
        }
        private string assetType;
        public string AssetType
        {
            get { return assetType; }
            set { assetType = value; }
        }
        private string id;
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        private string license;
        public string License
        {
            get { return license; }
            set { license = value; }
        }
    }
}
