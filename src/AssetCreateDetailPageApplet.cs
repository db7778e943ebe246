/*
 * Drives the modal dialog that defines or edits one asset detail page. InitView records the detail
 * page key and asset type, loads or clears the "AssetDetailPage" component and opens the dialog;
 * the dialog's actions then work on that component. GetPage hands the two values to the popup
 * applet and BackFromDetailPop copies the chosen class name back. GetEventHandler and
 * AddEventHandler pick and load an event handler, and SaveDetailPage adds or updates the page and
 * closes the dialog. The two fields survive between requests only through the state methods, so
 * each must be saved, retrieved and cleared there.
 */
using System;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement
{
	public class AssetCreateDetailPageApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region local state variables

		/// <summary>
		/// Both fields default to 1: asset type 1 is the one GetEventName maps to a fixed event
		/// name, and a detail page key of 1 or less means no stored page.
		/// </summary>
		private int m_AssetType = 1;

		private int m_DetailPageKey = 1;
		
		#endregion
        
        protected const string m_DETAIL = "AssetDetailPage";
        
		protected override string PageUrl
        {
            get { return PagePath + "/AssetTypeDetailPage.aspx"; }
        }
		
		protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            // Registers a component under the id m_DETAIL, so the later CompList.GetByID(m_DETAIL)
            // lookups in this applet find it.
            CompList.Add("Welririx.AssetManagement.AssetDetailPage", m_DETAIL);
            return result;
        }

		protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            
            // The names must match those in SaveStateSettings and CleanUpStateSettings, and each
            // unboxing cast needs an int saved under its key.
            m_AssetType = (int)GetStateValue("_AssetType");
			
			m_DetailPageKey = (int)GetStateValue("_DetailPageKey");

            return result;
        }
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
			
			SaveStateValue("_AssetType", m_AssetType);
			
			SaveStateValue("_DetailPageKey", m_DetailPageKey);
        }
		protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
			
			ClearStateValue("_AssetType");
			
			ClearStateValue("_DetailPageKey");
        }
		#region Applet methods
        
		public Result InitView(int detailKey, int assetTypeKey)
		{
			Result returnValue = Result.Success;
			
			m_DetailPageKey = detailKey;
			
			m_AssetType = assetTypeKey;
			
			IAssetDetailPage pageDetail = (IAssetDetailPage)CompList.GetByID(m_DETAIL);
			
			if (pageDetail!=null)
			{
			    
			    // Keys above 1 name a stored page, which is loaded; 1 or less, as in the default,
			    // starts from an empty page.
			    if (m_DetailPageKey > 1)
			    {
			        pageDetail.DetailPageKey = m_DetailPageKey;
			        returnValue = pageDetail.Load();
			    }
			    else
			    {
			        returnValue = pageDetail.Clear();
			    }
			    
			}

			// The dialog opens after the page loaded or cleared, or when the component is missing;
			// a page that is not found opens nothing and its result is returned.
			if (returnValue.IsSuccess && !returnValue.IsNoDataFound)
			    returnValue = OpenModalWindow(PagePath + "/AssetTypeDetailPage.aspx", 640, 396, "Define a Detail Page"); // notifies the context to generate a new set of controls.
			return returnValue;
		    	
		}
		
		public Result GetPage()
        {
            Result returnValue = Result.Success;
            
            // Passes the current key and asset type to the popup, which offers create, edit,
            // select or delete; BackFromDetailPop is registered as the callback for its answer.
            returnValue = CallChildApplet("Welririx.AssetManagement.AssetDetailPagePopupApplet", new EventDelegate(BackFromDetailPop), m_DetailPageKey, m_AssetType);     

            return returnValue;
        }
		
		public Result BackFromDetailPop(params object[] obj)
        {
            Result returnValue = Result.Success;

            // Expects at least a class name and a code, so a shorter array changes nothing. Code 4
            // is what the popup's delete option sends for a page in use or a page known only by
            // class name, and it empties ClassName; any other code takes obj[0], so {"MyPage", 3}
            // sets ClassName to "MyPage".
            if (obj.Length > 1)
            {
                IAssetDetailPage pageDetail = (IAssetDetailPage)CompList.GetByID(m_DETAIL);

                if (pageDetail!=null)
                {
                    if ((int)obj[1] == 4)
                    {
                        pageDetail.ClassName = "";
                    }
                    else
                    {
                        pageDetail.ClassName = (string)obj[0];
                    }
                }
                

            }
            
            return returnValue;

        }
		
		public Result SaveDetailPage()
		{
			
			Result returnValue = Result.Success;
			
			// If validation fails, nothing is saved, the dialog stays open and Success is
			// returned.
			if (ValidatePageControls())
			{
			    IAssetDetailPage pageDetail = (IAssetDetailPage)CompList.GetByID(m_DETAIL);
			    
			    if (pageDetail!=null)
			    {
				    if (pageDetail.DetailPageKey <= 1)
				    {
				        // A new page goes last: with 3 pages already stored for the asset type,
				        // DisplayOrder becomes 4. The result of this Load is overwritten by
				        // AddDetailPage below.
				        IAssetDetailPageCollection colDetail = (IAssetDetailPageCollection)NewComponent("Welririx.AssetManagement.AssetDetailPageCollection");
				        
				        if (colDetail!=null)
				        {
				            colDetail.AssetType = m_AssetType;
				            returnValue = colDetail.Load();
				            
				            pageDetail.DisplayOrder = colDetail.Count + 1;
				        }

				        pageDetail.AssetType.AssetType = m_AssetType;
				        
				        returnValue = pageDetail.AddDetailPage();
				    }
				    else
				    {
				        returnValue = pageDetail.UpdateDetailPage();
				    }
			    }
			    
			    if (returnValue.IsSuccess)
			    {
			        // Closes the dialog only when the add or update returned success, passing 1
			        // back to the opener.
			        CloseModalView(1);
			    }
			    
			}
			
			return returnValue;
		}
		
		public Result GetEventHandler()
		{
		    Result returnValue = Result.Success;
		    
		    string sEventName="";
		    
		    // Asset type 1 maps to a fixed event name, and other types read theirs from the stored
		    // asset type. A blank name opens no picker and returns Success.
		    sEventName = GetEventName(m_AssetType);
		    
		    if (sEventName != null && sEventName.Trim()!="")
		    {
		       returnValue = CallChildApplet("Welririx.AssetManagement.EventNamesApplet",
			        new EventDelegate(AddEventHandler),
			        new object[]{"Welririx.AssetManagement.AssetDetailPage", sEventName}
			        );
		    }
		    
		    return returnValue;
		    
		}
		
        public Result AddEventHandler(params object[] obj)
        {
            Result returnValue = Result.Success;

            if (obj.Length > 0)
            {
                GridState selection = (GridState)obj[0];
                
			    IAssetDetailPage pageDetail = (IAssetDetailPage)CompList.GetByID(m_DETAIL);
			
			    if (pageDetail!=null)
			    {
                    // Takes the first selected row of the returned grid; int.Parse throws if its
                    // gridHandlerKey cell is not a whole number.
                    pageDetail.EventHandler.HandlerKey = int.Parse((string)selection.SelectedRows[0].Cells.GetByInternalColumnID("gridHandlerKey").Value);
		            returnValue = pageDetail.EventHandler.Load();
		        }

            }
            
            return returnValue;

        }
        private string GetEventName(int iAssetType)
        {
            string sRetVal = "";
                        
            if (iAssetType == 1)
            {
                 sRetVal = "COMPDetailPage";
            }
            else
            {
                 IAssetType assetType = ServerApplication.NewComponent<IAssetType>();
                 assetType.AssetType=iAssetType;
                 assetType.LoadByKey();
                 sRetVal = assetType.DetailPageEventName ?? string.Empty;
            }
            
            return sRetVal;
        }
        public Result OnConditionFormulaChange()
        {
		    Result returnValue = Result.Success;
		    
		    IAssetDetailPage pageDetail = (IAssetDetailPage)CompList.GetByID(m_DETAIL);
	        if (pageDetail != null)
	        {
	           // An emptied handler name clears the whole handler, and += combines the Clear
	           // result with the current one.
	           if (pageDetail.EventHandler.HandlerDisplayName.Trim().Length == 0 )
	           {
	                returnValue += pageDetail.EventHandler.Clear();
	           }
	        }
	        return returnValue;
		}
        #endregion

    }
}
