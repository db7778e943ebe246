/*
 * Shows a tree of asset types on the detail-page tree page and fills a "DetailViewer" area from
 * the node the user acts on. InitialLoad sets the localized tab title and adds a root node
 * "Assets" that holds one node per purchased asset type. ExpandTreeNode later adds the detail
 * pages of a type as leaf nodes. Node ids carry their kind and key as "Type_<asset type>" or
 * "Det_<detail page key>", and GetNodeDetails and ExpandTreeNode split them on '_' to choose what
 * to do. SetDefaultValues also registers an AssetDetailPage component under m_DETAILPAGE.
 */
using System;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;


namespace Welririx.AssetManagement
{
    /// <summary>
    /// Summary description for AssetDetailPageApplet.
    /// </summary>
    public class AssetDetailPageApplet : Welririx.UI.Web.VisualApplet
    {
        protected const string m_DETAILPAGE = "AssetDetailPage";

        #region Result Code Info
		public struct ResultCodesApplet
		{
			public static long ComponentIsNull = 0;
			public static long XMLParseError = 1;
		}
		#endregion

        
        protected override string PageUrl
        {
            get { return PagePath + "/AssetDetailTreePage.aspx"; }
        }
        #region Constructor
        public AssetDetailPageApplet()
            : base()
        {
        }

        #endregion

		#region Applet methods
		
		protected override Result SetDefaultValues()
		{
		    Result returnValue = Result.Success;
		    
		    returnValue = base.SetDefaultValues();
		    
		    // The component is added only when creation returns one; a null leaves the list
		    // without it.
		    IAssetDetailPage pageDetail = (IAssetDetailPage)NewComponent("Welririx.AssetManagement.AssetDetailPage");
		    
		    if (pageDetail!=null)
		    {
		        this.CompList.Add(pageDetail, m_DETAILPAGE);
		    }
		    
		    return returnValue;

		}
		
        
		protected override void CleanUpStateSettings()
        {
			base.CleanUpStateSettings();
		}
        
		/// <summary>
		/// Called from the Visual Applet Context after the configuration files are loaded.
		/// (Initializes the page view)
		/// </summary>
		public override Result InitView()
		{
			// Only sets the view page; the tree is built later in InitialLoad.
			Result returnValue = SetViewPage(PageUrl);
				
			return returnValue;
		}
		/// <summary>
		/// Executes after an Init View has occurred.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
            Result returnValue = Result.Success;

            string tabTitle="";
            // Fills tabTitle through the ref parameter from the localized string named by the last
            // argument.
            ServerApplication.Strings.LoadLocalString(ref tabTitle, NewComponent("Welririx.AssetManagement.Asset",this.CurrentUser), "AssetDetailPageApplet_TabTitle");
            SetViewTabTitle(tabTitle);    
            
            returnValue = LoadAssetTypeTree();

		    return returnValue;			
		}   
        
        
        /// <summary>
        /// Based on the user control, display in a specific area of the page
        /// </summary> 
        public Result GetNodeDetails()
        {
            Result returnValue = Result.Success;

            // Top from the Tree view.
            
            TreeSelectionState treeSelection = GetControlValue("AssetTypeTree") as TreeSelectionState;	

            string TreeValue = treeSelection.ActionNodeId;

            // Needs an id with '_' after its first character, such as "Det_12". Ids without it, or
            // starting with it, leave the viewer unchanged and return Success.
            if (TreeValue != null && TreeValue.Length > 0 && TreeValue.IndexOf("_") > 0)
            {
                string[] TreeInfo = TreeValue.Split('_');

                // Type nodes show the grid of a type's pages and Det nodes the details of one
                // page, each receiving the text after '_' as a string; the root "Type_1" counts as
                // a type node. Any other prefix shows a fixed no-info control.
                if (TreeInfo[0] == "Type")
                {
                    returnValue = this.AddChildAppletEx(null, "Welririx.AssetManagement.AssetDetailsGridApplet", "DetailViewer", null, new object[1]{TreeInfo[1]});
                }

                else if (TreeInfo[0] == "Det")
                {
                    returnValue = this.AddChildAppletEx(null, "Welririx.AssetManagement.AssetDetailsInfoApplet", "DetailViewer", null, new object[1]{TreeInfo[1]});
                }
                else
                {
                    returnValue = this.SwapView("DetailViewer", PagePath + "/AssetNoDetailInfo.ascx");
                }

            }            
            
            return returnValue;
        }
        
        /// <summary>
        /// When users expand an asset type node, this method will retrieve and display its detail pages.
        /// </summary>
        /// <returns></returns>
        public Result ExpandTreeNode()
        {
            Result returnValue = Result.Success;

            // Top from the Tree view.          
          
            TreeSelectionState treeSelection = GetControlValue("AssetTypeTree") as TreeSelectionState;	            

            string TreeValue = treeSelection.ActionNodeId;

            // Only Type nodes are expanded; Det nodes and malformed ids add nothing to the tree.
            if (TreeValue != null && TreeValue.Length > 0 && TreeValue.IndexOf("_") > 0)
            {
                string[] TreeInfo = TreeValue.Split('_');

                if (TreeInfo[0] == "Type")
                {
                    // Converts the key text, so "Type_7" gives 7, and loads the detail pages of
                    // that type.
                    int iAssetType = Converter.CastToInt(TreeInfo[1]);

                    IAssetDetailPageCollection colDetPage = (IAssetDetailPageCollection)NewComponent("Welririx.AssetManagement.AssetDetailPageCollection");

                    if (colDetPage != null)
                    {

                        colDetPage.AssetType = iAssetType;

                        returnValue = colDetPage.Load();


                        // A failed load and an empty list both tell the tree that this node has no
                        // more children; the Load result is still returned.
                        if (returnValue.IsSuccess && colDetPage.Count > 0)
                        {
                            String TreeNodeKey = "";
                            String TreeNodeName = "";

                            foreach (IAssetDetailPage DetPage in colDetPage)
                            {
                                TreeNodeKey = "Det_" + DetPage.DetailPageKey;

                                // Labels the node with the last dot-separated part of the class
                                // name, so "A.B.MyPage" shows "MyPage"; a name with no dot, or
                                // with only a leading one, is used whole.
                                if (DetPage.ClassName.IndexOf('.') > 0)
                                {
                                    TreeNodeName = DetPage.ClassName.Substring(DetPage.ClassName.LastIndexOf('.') + 1);
                                }
                                else
                                {
                                    TreeNodeName = DetPage.ClassName;
                                }

                                TreeNodeWeb treeNode = new TreeNodeWeb(TreeNodeKey, TreeNodeName);

                                treeNode.IconUrl = "page";
                                // Detail pages are leaves, so the tree offers no expansion for
                                // them.
                                treeNode.MightHaveChildren = false;
                                // Each page node goes under the expanded node, named by its full
                                // id TreeValue.
                                Page.AddCommand(new CmdAddTreeNode("AssetTypeTree", TreeValue, treeNode));
                            }
                        }
                        else
                        {
                            Page.AddCommand(new CmdNoMoreTreeNodes("AssetTypeTree", TreeValue));
                        }
                    }
                }
            }
            
            return returnValue;
        }        
        #endregion


        #region Custom methods
        
        private Result LoadAssetTypeTree()
        {
            // The root uses the id of asset type 1, so the tree handlers treat it as that type.
            string sKey = "Type_1";
            string sText = "Assets";
            				
            TreeNodeWeb treeNode = new TreeNodeWeb(sKey, sText);
            treeNode.IconUrl = "none";
            treeNode.IsSortedByText = true;
            
            string TypeKey = "";
            string TypeText = "";

            // Retrieve a list of all asset types, includes the 100 class and 101 Comments			
			IAssetList assetList = ServerApplication.Resolve<IAssetList>();
			assetList.ListId = "AllAssets";

            IAssetTypeCollection typeAssets = assetList.CreateAssetTypeList();            

            // Only purchased types are listed. Each type other than 100 and 101 becomes a child
            // keyed "Type_<n>" and labeled with its full display name.
            foreach (IAssetType assetType in typeAssets.PurchasedAssetTypes)
            {
                if (assetType.AssetType != 101 && assetType.AssetType != 100)
                {
                    TypeKey = "Type_" + assetType.AssetType.ToString();
                    TypeText = assetType.FullDisplayName;

                    TreeNodeWeb typeNode = new TreeNodeWeb(TypeKey, TypeText);
                    typeNode.IconUrl = "none";

                    treeNode.Children.Add(typeNode);
                }
            }

            // Sends the finished root, with all its children, to the page as one command and
            // returns that result.
            return Page.AddCommand(new CmdAddRootTreeNode("AssetTypeTree", treeNode));
        }

        #endregion
    }
}
