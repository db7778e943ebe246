// Stand-in for the Welririx web framework (Welririx.UI, Welririx.UI.Web, Welririx.UI.Web.Events,
// Welririx.Search): the applet bases that the host opens, and the tree nodes and commands it shows.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI
{
    /// <summary>Base of every applet: its components, its state values and the user.</summary>
    public abstract class Applet
    {
        private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

        public CompList CompList { get; } = new CompList();

        public User CurrentUser { get; } = new User();

        protected object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker); }

        protected object NewComponent(string moniker, User user) { return ServerApplication.NewComponent(moniker, user); }

        protected T NewComponent<T>() { return ServerApplication.NewComponent<T>(); }

        protected object GetStateValue(string key)
        {
            object value;
            return m_State.TryGetValue(key, out value) ? value : null;
        }

        protected void SaveStateValue(string key, object value) { m_State[key] = value; }

        protected void ClearStateValue(string key) { m_State.Remove(key); }

        protected internal virtual Result SetDefaultValues() { return Result.Success; }

        protected internal virtual Result RetrieveStateSettings() { return Result.Success; }

        protected internal virtual void SaveStateSettings(bool final) { }

        protected internal virtual void CleanUpStateSettings() { }

        protected internal virtual Result InitialLoad() { return Result.Success; }
    }
}

namespace Welririx.UI.Web.Events
{
    /// <summary>Called back with the values a child applet closes with; none on a cancel.</summary>
    public delegate Result EventDelegate(params object[] values);
}

namespace Welririx.UI.Web
{
    /// <summary>An applet's view: its controls, their values, its title and messages.</summary>
    public class VisualAppletContext
    {
        public string ViewUrl;
        public string TabTitle;
        public List<WebControl> Controls = new List<WebControl>();
        public OrderedDictionary ControlValues = new OrderedDictionary();
        public List<string> Messages = new List<string>();
    }

    /// <summary>An applet with a view.</summary>
    public abstract class VisualApplet : Welririx.UI.Applet
    {
        internal AppletHost Host;
        internal bool Closed;

        public VisualAppletContext VContext { get; } = new VisualAppletContext();

        /// <summary>The host's page, which takes the commands for the browser.</summary>
        protected AppletHost Page { get { return Host; } }

        protected internal virtual string PageUrl { get { return null; } }

        /// <summary>The folder of the module's views: the last part of the applet's namespace.</summary>
        protected string PagePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetType().Namespace.Split('.').Last()); }
        }

        public virtual Result InitView() { return SetViewPage(PageUrl); }

        public virtual Result OnValidate() { return Result.Success; }

        /// <summary>After a rearrange: refills the grids.</summary>
        public virtual Result GridRearrangeClosed(params object[] args)
        {
            UpdateGridStates();
            return Result.Success;
        }

        protected Result SetViewPage(string url) { return Host.OpenView(this, url); }

        protected void SetViewTabTitle(string title) { VContext.TabTitle = title; }

        protected string GetDecoratedName(string name) { return name; }

        protected object GetControlValue(string name) { return name == null ? null : VContext.ControlValues[name]; }

        protected Result SetControlValue(string name, object value)
        {
            VContext.ControlValues[name] = value;
            return Result.Success;
        }

        protected void UpdateGridStates() { Host.WriteBack(this); }

        /// <summary>Checks required and date controls; keeps the messages in the context.</summary>
        protected bool ValidatePageControls()
        {
            VContext.Messages.Clear();
            foreach (WebControl control in VContext.Controls)
            {
                object value = GetControlValue(control.ID);
                if (control.Attribute("Required") == "true" && Convert.ToString(value).Trim().Length == 0)
                    VContext.Messages.Add(control.ID + " is required");
                else if (control is EditBox && ((EditBox)control).IsDate && value != null && !(value is DateTime))
                    VContext.Messages.Add(control.ID + " is not a date");
            }
            return VContext.Messages.Count == 0;
        }

        protected string LoadLocalString(string key, params object[] args)
        {
            string text = key;
            ServerApplication.Strings.LoadLocalString(ref text, this, key);
            return string.Format(text, args);
        }

        protected Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
        {
            return Host.CallChild(this, moniker, callback, args);
        }

        protected Result AddChildAppletEx(object key, string moniker, string area, string id, params object[] args)
        {
            return Host.AddToArea(key, moniker, area, id, args);
        }

        protected Result SwapView(string area, string url) { return Host.SwapView(area, url); }
    }

    /// <summary>The applet that opened a modal child, and what to call when it closes.</summary>
    public class ParentDelegate
    {
        public string Moniker;
        internal VisualApplet Parent;
        internal EventDelegate Callback;
    }

    /// <summary>An applet opened as a modal child of another.</summary>
    public abstract class ChildVisualApplet : VisualApplet
    {
        public ParentDelegate ParentDelegate { get; internal set; }

        protected Result OpenModalWindow(string url, int width, int height, string title)
        {
            SetViewTabTitle(title);
            return SetViewPage(url);
        }

        protected internal Result CloseModalView(params object[] values) { return Host.CloseModal(this, values); }
    }

    /// <summary>An applet shown in an area of another applet's view.</summary>
    public abstract class ContainedVisualApplet : VisualApplet
    {
        public Result InitViewEx(object key, string id) { return SetViewPage(PageUrl); }
    }

    public class TreeNodeWeb
    {
        public string Key;
        public string Text;
        public string IconUrl;
        public bool IsSortedByText;
        public bool MightHaveChildren = true;
        public List<TreeNodeWeb> Children = new List<TreeNodeWeb>();

        public TreeNodeWeb(string key, string text)
        {
            Key = key;
            Text = text;
        }

        public override string ToString()
        {
            IEnumerable<TreeNodeWeb> children = IsSortedByText ? Children.OrderBy(child => child.Text) : (IEnumerable<TreeNodeWeb>)Children;
            return Key + " \"" + Text + "\"" + (Children.Count > 0 ? " [" + string.Join(", ", children) + "]" : "");
        }
    }

    /// <summary>A command for the page's tree, queued for the host to show.</summary>
    public abstract class TreeCommand
    {
        public string Tree;
        public string NodeId;
        public TreeNodeWeb Node;

        public override string ToString()
        {
            return GetType().Name.Substring(3) + " " + Tree + ": " + (NodeId + " " + Node).Trim();
        }
    }

    public class CmdAddRootTreeNode : TreeCommand
    {
        public CmdAddRootTreeNode(string tree, TreeNodeWeb node) { Tree = tree; Node = node; }
    }

    public class CmdAddTreeNode : TreeCommand
    {
        public CmdAddTreeNode(string tree, string parentId, TreeNodeWeb node) { Tree = tree; NodeId = parentId; Node = node; }
    }

    public class CmdNoMoreTreeNodes : TreeCommand
    {
        public CmdNoMoreTreeNodes(string tree, string nodeId) { Tree = tree; NodeId = nodeId; }
    }
}

namespace Welririx.Search
{
    /// <summary>
    /// A modal search: criteria edit boxes bound to "Table.Column", a grid bound to the collection
    /// it loads; selecting closes with the grid's state.
    /// </summary>
    public abstract class SearchApplet : ChildVisualApplet
    {
        public const string SystemSearchGridName = "SystemSearchGrid";
        protected const string EditBoxGridName = "EditBoxGridName";

        private Grid SearchGrid { get { return VContext.Controls.OfType<Grid>().FirstOrDefault(); } }

        public Result InitView(bool modal, bool searchNow, string view)
        {
            Result result = SetViewPage(view);
            if (result.IsSuccess && SearchGrid != null && CompList.GetByID(SearchGrid.Bind) == null)
                CompList.Add(SearchGrid.Bind, SearchGrid.Bind);
            if (result.IsSuccess && searchNow)
                result += PerformSearch();
            return result;
        }

        /// <summary>One condition per filled criteria control: text is "contains", others equal.</summary>
        public virtual Result PerformSearch()
        {
            DBOperativeCollection wheres = new DBOperativeCollection();
            foreach (EditBox criteria in VContext.Controls.OfType<EditBox>())
            {
                object value = GetControlValue(criteria.ID);
                if (criteria.Bind == null || value == null || "".Equals(value) || NullDefault.DateTimeDefault.Equals(value)) continue;
                wheres.Add(new IDOperativeByCommonID("", criteria.Bind, value is string ? ComparisonOperator.LIKE : ComparisonOperator.EQUAL, value));
            }
            return PerformSearch(wheres, false);
        }

        /// <summary>Loads the collection that the search grid is bound to.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            BusinessCollection results = SearchGrid == null ? null : CompList.GetByID(SearchGrid.Bind) as BusinessCollection;
            return results == null ? Result.Failure("the search grid is bound to no collection") : results.Load(wheres);
        }

        /// <summary>Closes with the grid's state; without a selected row it stays open.</summary>
        public virtual Result SelectRecord()
        {
            GridState state = GetControlValue(GetGridName()) as GridState;
            if (state == null || state.SelectedRows.Count == 0) return Result.Failure("no row selected");
            return CloseModalView(state);
        }

        protected string GetGridName() { return SearchGrid == null ? null : SearchGrid.ID; }

        protected object GetControlValueContaining(string part)
        {
            foreach (string name in VContext.ControlValues.Keys)
                if (name.Contains(part)) return VContext.ControlValues[name];
            return null;
        }

        protected T GetControlValueContaining<T>(string part) where T : class { return GetControlValueContaining(part) as T; }

        protected T FindControl<T>(string id) where T : WebControl { return VContext.Controls.Find(control => control.ID == id) as T; }
    }
}
