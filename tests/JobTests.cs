/*
 * Runs the asset detail-page module through an AppletHost loaded from the App_Data
 * AssetManagement.xml file, opening AssetDetailPageApplet in the constructor so every test starts
 * from the main applet. Tests act as a user would: they select tree nodes on the main applet, then
 * set controls and raise methods on whichever applet Top resolves to. They then check control
 * values, emitted tree commands, or rows in ServerApplication.DataSet. Steps must follow the
 * dialog order: select a type node, open the page dialog, then the popup and its child applets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>
    /// Each job of the module through the framework stand-in's host, as the example runs it, on
    /// the shipped data file. One class, so the tests run one at a time on the one application.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new JobTests instance for each test, so each test gets its own host
        /// opened on the same data file path.
        /// </summary>
        private readonly AppletHost m_Host = new AppletHost(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "AssetManagement.xml"));

        public JobTests()
        {
            // A failed open stops the test here instead of surfacing later as a null or wrong Top.
            Assert.True(m_Host.Open("Welririx.AssetManagement.AssetDetailPageApplet").IsSuccess);
        }

        #region Helpers

        /// <summary>The open modal, else the detail viewer's applet, else the main applet.</summary>
        private VisualApplet Top { get { return m_Host.Target("DetailViewer"); } }

        private void Set(string control, string value)
        {
            // Asserting each set makes a refused control value fail at the step that caused it.
            Assert.True(m_Host.SetControl(Top, control, value).IsSuccess);
        }

        private Result Call(string method, params string[] args)
        {
            // Arguments travel as strings; UpdateDetailPage, for example, receives the page key
            // "3".
            Result result = m_Host.Raise(Top, method, args);
            // The framework's message is shown when a step fails; the result is returned so
            // callers can check flags such as IsNoDataFound.
            Assert.True(result.IsSuccess, result.Message);
            return result;
        }

        private object Value(string control) { return Top.VContext.ControlValues[control]; }

        private List<string> Column(string grid, string column)
        {
            // Each cell value is cast to string, so selecting type 5 and reading DetailPageKey
            // gives "2", "3" rather than numbers.
            return ((GridState)Value(grid)).Rows.Select(row => (string)row.Cells.GetByInternalColumnID(column).Value).ToList();
        }

        private Result Tree(string nodeId, string method)
        {
            // Neither step is asserted here, so callers can inspect the raised result themselves,
            // as the Other_4 case does.
            m_Host.SetControl(m_Host.Main, "AssetTypeTree", nodeId);
            return m_Host.Raise(m_Host.Main, method);
        }

        private static DataRow StoredPage(int key)
        {
            // Indexing with [0] throws if no row carries the key.
            return ServerApplication.DataSet.Tables["AssetDetailPage"].Select("DetailPageKey = " + key)[0];
        }

        /// <summary>Opens the dialog on page 3 ("SignPost", type 5).</summary>
        private void EditSignPost()
        {
            Tree("Type_5", "GetNodeDetails");
            Call("UpdateDetailPage", "3");
        }

        private void Popup(string option)
        {
            // Option values as these tests use them: "1" opens the create wizard, "2" the page
            // editor, "3" the page search, "4" clears the class.
            Call("GetPage");
            Set("rbaDetail", option);
            Call("OnNext");
        }

        #endregion

        [Fact]
        public void Open_SetsTabTitleAndSendsOnlyPurchasedTypesLeavingOut100And101()
        {
            // Single checks that opening emitted exactly one command, the root node.
            CmdAddRootTreeNode root = (CmdAddRootTreeNode)m_Host.Commands.Single();
            Assert.Equal("Asset Detail Pages", m_Host.Main.VContext.TabTitle);
            Assert.Equal("Type_1 \"Assets\"", root.Node.ToString());

            ServerApplication.MarkPurchasedForTest("Component");
            ServerApplication.MarkPurchasedForTest("Point");
            // Clearing first lets Single see only the root sent by the second open.
            m_Host.Commands.Clear();
            m_Host.Open("Welririx.AssetManagement.AssetDetailPageApplet");
            root = (CmdAddRootTreeNode)m_Host.Commands.Single();
            Assert.Equal(new[] { "Type_1", "Type_5", "Type_20" }, root.Node.Children.Select(node => node.Key));
        }

        [Fact]
        public void Expand_AddsOnePageNodeLabelledAfterTheLastDot_OrNoMoreNodes()
        {
            Tree("Type_5", "ExpandTreeNode");
            // Page 2's class Welririx.AssetManagement.Pages.SignFace is labelled SignFace, while
            // SignPost has no dot and keeps its whole name.
            Assert.Equal(new[] { "Det_2 \"SignFace\"", "Det_3 \"SignPost\"" }, m_Host.Commands.OfType<CmdAddTreeNode>().Select(c => c.Node.ToString()));

            Tree("Type_6", "ExpandTreeNode");
            // A type with no pages answers with a single CmdNoMoreTreeNodes for that node.
            Assert.Equal("Type_6", m_Host.Commands.OfType<CmdNoMoreTreeNodes>().Single().NodeId);
        }

        [Fact]
        public void SelectNode_ShowsTypeGridPageInfoOrPlaceholder_AndIgnoresIdsWithoutPrefix()
        {
            Tree("Type_5", "GetNodeDetails");
            Assert.Equal(new[] { "2", "3" }, Column("detailPagesGrid", "DetailPageKey"));

            Tree("Det_4", "GetNodeDetails");
            Assert.IsType<AssetDetailsInfoApplet>(Top);
            Assert.Equal("Agency.Pages.BenchPhoto", Value("ebClassName"));

            // An id with no prefix changes nothing, so the Det_4 info applet is still on top.
            Tree("4", "GetNodeDetails");
            Assert.IsType<AssetDetailsInfoApplet>(Top);

            // An Other_ node still succeeds, but it loads the placeholder view and leaves no
            // applet in the DetailViewer area.
            Assert.True(Tree("Other_4", "GetNodeDetails").IsSuccess);
            Assert.EndsWith("AssetNoDetailInfo.ascx", m_Host.AreaViews["DetailViewer"]);
            Assert.False(m_Host.Areas.ContainsKey("DetailViewer"));
        }

        [Fact]
        public void Add_StoresThePageLastInOrder_ClosesTheDialogAndReloadsTheGrid()
        {
            Tree("Type_5", "GetNodeDetails");
            Call("AddDetailPage");
            Set("ClassName", "Acme.Pages.Extra");
            Call("SaveDetailPage");

            Assert.Empty(m_Host.Modals);
            // Type 5 had two pages, so the new one gets DisplayOrder 3 and the grid shows 1, 2, 3.
            Assert.Equal(new[] { "1", "2", "3" }, Column("detailPagesGrid", "DisplayOrder"));
            DataRow stored = ServerApplication.DataSet.Tables["AssetDetailPage"].Select("ClassName = 'Acme.Pages.Extra'").Single();
            Assert.Equal(5, stored["AssetType"]);
            Assert.Equal(3, stored["DisplayOrder"]);
        }

        [Fact]
        public void Save_WithoutClassName_IsRefusedAndTheDialogStaysOpen()
        {
            EditSignPost();
            Set("ClassName", "");
            // The raised call still succeeds; the refusal appears only as a view message, and the
            // stored row keeps its class.
            Call("SaveDetailPage");

            Assert.IsType<AssetCreateDetailPageApplet>(Top);
            Assert.Contains("ClassName is required", Top.VContext.Messages);
            Assert.Equal("SignPost", StoredPage(3)["ClassName"]);
        }

        [Fact]
        public void Edit_LoadsThePageAndUpdatesIt_AndOpensNothingForAPageNotFound()
        {
            Tree("Type_5", "GetNodeDetails");
            // An unknown key is reported as no data found rather than a failure, and no dialog
            // opens.
            Assert.True(Call("UpdateDetailPage", "99").IsNoDataFound);
            Assert.Empty(m_Host.Modals);

            EditSignPost();
            Assert.Equal("SignPost", Value("ClassName"));
            Set("ebTitle", "Post, new");
            Call("SaveDetailPage");

            Assert.Empty(m_Host.Modals);
            Assert.Equal("Post, new", StoredPage(3)["Title"]);
            // The count stays at four, showing the edit updated page 3 instead of adding a row.
            Assert.Equal(4, ServerApplication.DataSet.Tables["AssetDetailPage"].Rows.Count);
        }

        [Fact]
        public void Reorder_StoresTheNewOrderOfAllPages()
        {
            Tree("Type_5", "GetNodeDetails");
            // Moving page 3 ahead of page 2 renumbers both: 3 gets order 1 and 2 gets order 2.
            Assert.True(m_Host.Rearrange(Top, "detailPagesGrid", "3", "2").IsSuccess);

            Assert.Equal(new[] { "3", "2" }, Column("detailPagesGrid", "DetailPageKey"));
            Assert.Equal(1, StoredPage(3)["DisplayOrder"]);
            Assert.Equal(2, StoredPage(2)["DisplayOrder"]);
        }

        [Fact]
        public void PopupCreate_JoinsTheWizardsNamespaceAndClassIntoTheClassField()
        {
            EditSignPost();
            Popup("1");
            Assert.Equal("Welririx.AssetManagement.SignAsset", Value("AssetMoniker"));
            Set("Namespace", "Acme.Pages");
            Set("ClassName", "Face");
            Call("Finish");

            Assert.IsType<AssetCreateDetailPageApplet>(Top);
            // Namespace "Acme.Pages" and class "Face" are joined with a dot into the dialog's
            // ClassName.
            Assert.Equal("Acme.Pages.Face", Value("ClassName"));
        }

        [Fact]
        public void PopupEdit_OpensThePageEditorOnTheClass()
        {
            EditSignPost();
            Call("GetPage");
            // A page that already has a class opens the popup with the edit option preselected.
            Assert.Equal("2", Value("rbaDetail"));
            Call("OnNext");

            // Compared by full name because the editor type sits in the Welririx.Content.Editor
            // namespace.
            Assert.Equal("Welririx.Content.Editor.PageEditorApplet", Top.GetType().FullName);
            Assert.Equal("SignPost", Value("ClassName"));
            Call("Close");
            Assert.IsType<AssetDetailPagePopupApplet>(Top);
        }

        [Fact]
        public void PopupSelect_SearchesTheSystemTypesPages_AndReturnsTheChosenClass()
        {
            EditSignPost();
            Popup("3");
            Assert.Equal(new[] { "SignPost", "Welririx.AssetManagement.Pages.SignFace" }, Column("detailListGrid", "ClassName"));
            Set("detailListGrid", "2");
            Call("SelectRecord");

            Assert.IsType<AssetCreateDetailPageApplet>(Top);
            Assert.Equal("Welririx.AssetManagement.Pages.SignFace", Value("ClassName"));
        }

        [Fact]
        public void PopupRemove_ClearsTheClassField()
        {
            EditSignPost();
            Popup("4");

            Assert.IsType<AssetCreateDetailPageApplet>(Top);
            Assert.Equal("", Value("ClassName"));
        }

        [Fact]
        public void AgencySearch_ListsStructuralAndSameClassPages_FilteredByDateAndClass()
        {
            Tree("Type_20", "GetNodeDetails");
            Call("AddDetailPage");
            Popup("3");
            // For type 20 the search lists the agency's Bench pages together with the sign pages.
            Assert.Equal(new[] { "Agency.Pages.BenchPhoto", "Agency.Pages.BenchStructure", "SignPost", "Welririx.AssetManagement.Pages.SignFace" },
                Column("detailListGrid", "ClassName"));
            Assert.Contains("Benches structural page", Column("detailListGrid", "ClassDescription"));

            Set("ebEffDate", "2025-01-01");
            Call("PerformSearch");
            // Setting the effective date drops BenchPhoto from the list.
            Assert.Equal(new[] { "Agency.Pages.BenchStructure", "SignPost", "Welririx.AssetManagement.Pages.SignFace" }, Column("detailListGrid", "ClassName"));

            Set("ebEffDate", "");
            Set("ebClassName", "Bench");
            Call("PerformSearch");
            // With the date cleared, "Bench" keeps only the two class names containing it.
            Assert.Equal(new[] { "Agency.Pages.BenchPhoto", "Agency.Pages.BenchStructure" }, Column("detailListGrid", "ClassName"));
        }

        [Fact]
        public void SearchFromWizard_ReturnsNamespaceAndClassSplitAtTheLastDot()
        {
            EditSignPost();
            Popup("1");
            Call("Search");
            Set("detailListGrid", "2");
            Call("SelectRecord");
            // Welririx.AssetManagement.Pages.SignFace splits at its last dot into namespace and
            // class.
            Assert.Equal("Welririx.AssetManagement.Pages", Value("Namespace"));
            Assert.Equal("SignFace", Value("ClassName"));

            Call("Search");
            Set("detailListGrid", "3");
            Call("SelectRecord");
            // SignPost has no dot, so the namespace comes back empty and the whole name is the
            // class.
            Assert.Equal("", Value("Namespace"));
            Assert.Equal("SignPost", Value("ClassName"));
        }

        [Fact]
        public void EventHandler_IsPickedFromTheTypesEvent_AndClearedWithItsField()
        {
            EditSignPost();
            Call("GetEventHandler");
            Assert.Equal(new[] { "Sign page audit", "Sign page validation" }, Column("handlerGrid", "HandlerDisplayName"));
            Set("handlerGrid", "3");
            Call("SelectRecord");
            Assert.Equal("Sign page audit", Value("eventNameEditBox"));

            // A blank name followed by the change event clears the chosen handler, so the save
            // stores DBNull as its key.
            Set("eventNameEditBox", " ");
            Call("OnConditionFormulaChange");
            Call("SaveDetailPage");
            Assert.Equal(DBNull.Value, StoredPage(3)["EventHandlerKey"]);
        }
    }
}
