/*
 * Runs the small "Asset Details" popup, where the user picks through the rbaDetail radio buttons
 * whether to create, edit, select or delete a detail page for one asset type. InitView stores the
 * asset type and detail page key and, in its second overload, a class name and asset moniker; the
 * state methods keep these four values between requests. InitialLoad preselects an option from
 * them. OnNext starts the wizard, editor or search applet for the chosen option, or closes the
 * popup at once for a delete. Closing passes back an array whose first item is a class name and
 * whose second is a code: 3 after a selection, 4 for some deletions and 1 otherwise.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement
{
	public class AssetDetailPagePopupApplet : Welririx.UI.Web.ChildVisualApplet
	{
        #region Local State Variables

		private int m_AssetType = 1;

		/// <summary>
		/// 1 or less means no stored page; the class-name overload of InitView always passes 1.
		/// </summary>
		private int m_DetailPageKey = 1;
		/// <summary>
		/// Both are set only by the three-argument InitView overload.
		/// </summary>
		private string _detailPageClassName = "";
        private string _assetMoniker = "";

		#endregion
		
		protected const string m_DETAIL = "AssetDetailPage";
		
		protected override string PageUrl
        {
            get { return PagePath + "/AssetDetailPagePopup.aspx"; }
        }

		protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();    
            CompList.Add("Welririx.AssetManagement.AssetDetailPage", m_DETAIL);
            return result;
        }

		protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            
            // The names must match those in SaveStateSettings and CleanUpStateSettings, and the
            // int casts need an int saved under their keys.
            m_AssetType = (int)GetStateValue("AssetType");
			
			m_DetailPageKey = (int)GetStateValue("DetailPageKey");
			
			_detailPageClassName = (string)GetStateValue("DetailPageClassName");

            _assetMoniker = (string)GetStateValue("AssetMoniker");

            return result;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
			
			SaveStateValue("AssetType", m_AssetType);
			
			SaveStateValue("DetailPageKey", m_DetailPageKey);
            
			SaveStateValue("DetailPageClassName", _detailPageClassName);

            SaveStateValue("AssetMoniker", _assetMoniker);
        }

		protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
			
			ClearStateValue("AssetType");
			
			ClearStateValue("DetailPageKey");
			
			ClearStateValue("DetailPageClassName");

            ClearStateValue("AssetMoniker");
        }
        
		public Result InitView(int detailKey, int assetTypeKey)
		{
		    Result returnValue = Result.Success;
		    
		    m_DetailPageKey = detailKey;
			
			m_AssetType = assetTypeKey;
			
			// The fields are set before the window opens because the state methods persist them
			// for InitialLoad and OnNext.
			returnValue = OpenModalWindow(PagePath + "/AssetDetailPagePopup.aspx", 320, 236, "Asset Details"); // notifies the context to generate a new set of controls.
			return returnValue;		    
		    
		}
		
		public Result InitView(string detailPageClassName, int assetTypeKey, string assetMoniker)
		{
			_detailPageClassName = detailPageClassName;
            _assetMoniker = assetMoniker;
			// Key 1 marks that no stored page is involved, so InitialLoad and OnNext fall back to
			// the given class name.
			return InitView(1, assetTypeKey);
		}
		
		protected override Result InitialLoad()
        {
            Result returnValue = Result.Success;
            
            IAssetDetailPage pageDetail = (IAssetDetailPage)CompList.GetByID(m_DETAIL);
			
			if (pageDetail!=null)
			{
			    // A stored key or a given class name preselects option 2, the editor; otherwise
			    // option 1, the create wizard, is preselected. With key 1 and a class name,
			    // LoadByKey still runs with key 1.
			    if (m_DetailPageKey > 1 || _detailPageClassName.Length > 0)
			    {
			        returnValue += SetControlValue("rbaDetail", "2");
			    
				    returnValue += pageDetail.Clear();
				    
				    // The page is loaded only when both the radio update and the Clear succeeded,
				    // since their results are combined with +=.
				    if (returnValue.IsSuccess)
				    {
				        pageDetail.DetailPageKey = m_DetailPageKey;
			            returnValue = pageDetail.LoadByKey();
				    }
			    }
			    else
			    {
			        returnValue = SetControlValue("rbaDetail", "1");
			    }
			    
			}
            
			return returnValue;
        }
        
        /// <summary>
        /// Is called when a user deletes a page definition to ensure that the AgencyUtils is updated.
        /// </summary>
        /// <param name="PageClass"></param>
        /// <returns></returns>
        /// <remarks>CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.</remarks>
        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(string PageClass)
        {
            Result returnValue = Result.Success;
            
            return returnValue;  
        }
        
        // Checks to see if a given detail page is being used in the Asset Detail Page Extension table.
        private bool IsPageInUse(int pageKey)
        {
            bool returnValue = false;
            Result result = Result.Success;
            
            // Filters the collection by this page key. A successful load that found rows counts as
            // in use, and any failure counts as not in use.
            IAssetDetailPageCollection colDet = (IAssetDetailPageCollection)NewComponent("Welririx.AssetManagement.AssetDetailPageCollection",CurrentUser);

            colDet.DetailPageKey = pageKey;

            result = colDet.Load();
            
            if(result.IsSuccess && !result.IsNoDataFound)
            {
                returnValue = true;    
            }

			return returnValue;
        }
        
        public Result OnNext()
        {
            Result returnValue = Result.Success;

            string sInMoniker = "AssetManagement/AssetDetailPageApplet/";

            
            // The radio value is a string such as "2", and Int32.Parse throws if it is not a
            // number. A value outside 1 to 4 does nothing and returns Success.
            int iOption = Int32.Parse((string)GetControlValue(GetDecoratedName("rbaDetail")));
			switch (iOption)
            {
                case 1:
                    // open a wizard to create a new detail page.
                    
                    // determine what asset type this page is for

                    string strClass = "";
                    
                    // Asset types above 1 map to their own moniker and type 1 to the base asset
                    // class; a moniker given to InitView overrides both.
                    if (m_AssetType > 1)
                    {  
                        strClass = BaseClassUtil.GetAssetMonikerFromTypeCode(m_AssetType);
                    }
                    else
                    {
                       // components
                       strClass = "Welririx.AssetManagement.Asset";
                    }

                    if (!string.IsNullOrEmpty(_assetMoniker))
                    {
                        strClass = _assetMoniker;
                    }

                    // The wizard's answer goes to DetailCreatePageClosed, which builds the class
                    // name from it.
                    returnValue = CallChildApplet(
                        "Welririx.Core.AgencyUtils.CreateDetailPageWizard",
                        new EventDelegate(DetailCreatePageClosed),
                        "Define an Asset Detail Page",
                        strClass,
                        "Welririx.AssetManagement.AssetDetailPageSearchApplet",
                        sInMoniker
                        );

                    break;
                case 2:

                    IAssetDetailPage assetPage = (IAssetDetailPage)CompList.GetByID(m_DETAIL);
			
			        if (assetPage!=null)
			        {
				        string sSelectedClass = "";
				        string sClassDescr = "";
				
				        // A stored page supplies its own class name and description; otherwise the
				        // class name given to InitView is edited with an empty description. With
				        // no class name, the editor does not open.
				        if (assetPage.DetailPageKey > 1)
				        {
				            sSelectedClass = assetPage.ClassName;
				            sClassDescr = assetPage.ClassDescription;
				        }
				        else
				        {
				            sSelectedClass = _detailPageClassName;
				        }
				        
				        if (sSelectedClass.Length > 0)
				        {
                            // open a wizard to edit the detail view by reusing the wizard.
                            returnValue = CallChildApplet(
                                "Welririx.Content.Editor.PageEditorApplet",
                                new EventDelegate(DetailEditPageClosed),
                                false, 
                                sSelectedClass,
                                "Edit an Asset Detail Page",
                                sClassDescr);  
				        }
			        }
                    
                    break;
                case 3:
                
                    returnValue = CallChildApplet(
                        "Welririx.AssetManagement.AssetDetailPageSearchApplet",
                        new EventDelegate(SelectDetailPageClosed),
                        m_AssetType
                        );
                        
                    break;
                
                case 4:
                    
                    IAssetDetailPage delPage = (IAssetDetailPage)CompList.GetByID(m_DETAIL);

                    if (delPage != null)
                    {
                        // Deleting a stored page returns {"", 4, name} when IsPageInUse finds it
                        // and {name, 1, ""} otherwise. A stored page with an empty class name
                        // closes nothing.
                        if (delPage.DetailPageKey > 1)
                        {
                            string sClassName = delPage.ClassName;
                            string sDescription = delPage.ClassDescription;

                            if (sClassName.Length > 0)
                            {   
                                object[] obj = { "", 1,"" };

                                if (IsPageInUse(delPage.DetailPageKey) == true)
                                {
                                    obj[1] = 4;
                                    obj[2] = sClassName;
                                }
                                else
                                {
                                    obj[0] = sClassName;
                                }
                                    
                                this.CloseModalView(obj);
                            }
                                                            
                        }
                        else if (_detailPageClassName.Length > 0)
                        {
                            object[] obj = { "", 1};

                            obj[0] = _detailPageClassName;
                            obj[1] = 4;

                            this.CloseModalView(obj);
                        }
                    }
                    
                    break;
            }
            return returnValue;
        }

        //Called when ChildApplet closes
        public Result DetailEditPageClosed(params object[] val)
        {
            Result returnValue = Result.Success;

            //nothing to do here...   
            
            return returnValue;
        }
		
		public Result SelectDetailPageClosed(params object[] obj)
        {
            Result returnValue = Result.Success;

            // Code 3 marks a selection. The class name comes from the ClassName cell of the first
            // selected row, and an empty argument list leaves the popup open.
            object[] o = {"" , 3};

            if (obj.Length > 0)
            {
                GridState selection = (GridState)obj[0];
                
                o[0] = (string)selection.SelectedRows[0].Cells.GetByInternalColumnID("ClassName").Value;
                
                CloseModalView(o);
            }
            return returnValue;

        }
        
        public Result DetailCreatePageClosed(params object[] val)
        {
            Result result = Result.Success;

            object[] o = {"" , 1};
            
            if (val.Length > 0)
            {
				// Uses the wizard's first two values joined with a dot, so "Ns" and "MyPage" give
				// "Ns.MyPage", returned with code 1. If either value is empty, the popup stays
				// open.
				if (val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
				{
					o[0] = val[0].ToString() + "." + val[1].ToString();
					CloseModalView(o);
				}
            }
            return result;
        }
        
    }
}
