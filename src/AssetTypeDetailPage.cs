/*
 * Code-behind for the asset type detail page form, holding its edit boxes, buttons, navigation bar
 * and group box. Its only wiring is in OnInit, which attaches the empty Page_Load handler to Load
 * and then calls base.OnInit.
 */
using System;
using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.UI;
using Welririx.UI.Web.Localization;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement
{
    public class AssetTypeDetailPage : Page
    {
        protected EditBox ebDescription;
        protected EditBox ClassName;
        protected EditBox ebEffectiveDate;
        protected EditBox ebExpireDate;
        protected NavigationBar NavigationBar1;
        protected Button saveButton;
        protected Button button2;
        protected Button closeButton;
        protected EditBox eventNameEditBox;
        protected EditBox ebTitle;
        protected GroupBox DetailGroupBox;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
