using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// Summary description for AssetDetailPagePopup.
    /// </summary>
    public class AssetDetailPagePopup : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Radio option values 1 to 4 map to the cases in AssetDetailPagePopupApplet.OnNext.
        /// </summary>
        protected Welririx.UI.Web.Controls.RadioButtonArray rbaDetail;
        protected Welririx.UI.Web.Controls.NavigationBar ngDetail;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

        #region Page Methods and Event Handlers

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so Page_Load is wired before the load phase.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

    }
}
