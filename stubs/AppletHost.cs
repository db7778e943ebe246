// Stand-in for the Welririx web framework: the runtime that opens applets, reads their views,
// binds controls to components around each event, opens and closes modal children, fills areas
// and keeps the commands for the page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    /// <summary>
    /// One host: the main applet, the applets in its areas, the stack of modal children and the
    /// commands sent to the page. Controls bind by Bind="CompId.Property.Path"; grids by
    /// Bind="CompId" with Columns, Key, SortColumn and Order.
    /// </summary>
    public class AppletHost
    {
        public VisualApplet Main;
        public readonly List<ChildVisualApplet> Modals = new List<ChildVisualApplet>();
        public readonly Dictionary<string, VisualApplet> Areas = new Dictionary<string, VisualApplet>();
        public readonly Dictionary<string, string> AreaViews = new Dictionary<string, string>();
        public readonly List<object> Commands = new List<object>();

        /// <summary>Starts the application on the data file.</summary>
        public AppletHost(string dataFile)
        {
            ServerApplication.Start(dataFile);
        }

        /// <summary>Opens the main applet.</summary>
        public Result Open(string moniker)
        {
            Main = ServerApplication.NewComponent(moniker) as VisualApplet;
            return Main == null ? Result.Failure("no applet " + moniker) : Open(Main, "InitView", new object[0]);
        }

        /// <summary>The open modal, else the applet of the named area, else the main applet.</summary>
        public VisualApplet Target(string area)
        {
            VisualApplet applet;
            if (Modals.Count > 0) return Modals[Modals.Count - 1];
            return area != null && Areas.TryGetValue(area, out applet) ? applet : Main;
        }

        public Result AddCommand(object command)
        {
            Commands.Add(command);
            return Result.Success;
        }

        /// <summary>Raises an applet method; text arguments are converted to its parameters.</summary>
        public Result Raise(VisualApplet applet, string method, params string[] args)
        {
            return Cycle(applet, () => Invoke(applet, method, args, true));
        }

        /// <summary>
        /// Sets a control as a person would: a tree takes a node id, a grid selects the row with
        /// that key, a date box takes a date ("" for none).
        /// </summary>
        public Result SetControl(VisualApplet applet, string id, string text)
        {
            WebControl control = applet.VContext.Controls.Find(c => c.ID == id);
            object value = text;
            DateTime date;
            if (control is Grid)
            {
                GridState state = applet.VContext.ControlValues[id] as GridState;
                if (state == null) return Result.Failure(id + " has no rows");
                state.Select(text);
                return Result.Success;
            }
            if (control != null && control.Tag == "Tree")
                value = new TreeSelectionState { ActionNodeId = text };
            else if (control is EditBox && ((EditBox)control).IsDate)
                value = text.Length == 0 ? NullDefault.DateTimeDefault : DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : text;
            applet.VContext.ControlValues[id] = value;
            return Result.Success;
        }

        /// <summary>Cancels the open modal: its parent is called back with no values.</summary>
        public Result Cancel()
        {
            return Modals.Count == 0 ? Result.Failure("no modal is open") : CloseModal(Modals[Modals.Count - 1], new object[0]);
        }

        /// <summary>
        /// A rearrange: writes the new 1..n order of the given keys into the grid's order property,
        /// then calls GridRearrangeClosed.
        /// </summary>
        public Result Rearrange(VisualApplet applet, string gridId, params string[] keys)
        {
            Grid grid = applet.VContext.Controls.Find(c => c.ID == gridId) as Grid;
            IEnumerable items = grid == null ? null : applet.CompList.GetByID(grid.Bind) as IEnumerable;
            if (items == null) return Result.Failure(gridId + " is not a grid bound to a collection");
            foreach (object item in items)
            {
                object owner = item;
                int position = Array.IndexOf(keys, GridState.Text(Property(ref owner, grid.Attribute("Key")).GetValue(owner)));
                if (position >= 0) Property(ref owner, grid.Attribute("Order")).SetValue(owner, position + 1);
            }
            return Cycle(applet, () => applet.GridRearrangeClosed());
        }

        #region The framework's side of the applets

        internal Result OpenView(VisualApplet applet, string url)
        {
            if (url == null || !File.Exists(url)) return Result.Failure("view not found: " + url);
            VisualAppletContext context = applet.VContext;
            context.ViewUrl = url;
            context.Controls.Clear();
            context.ControlValues.Clear();
            foreach (Match tag in Regex.Matches(File.ReadAllText(url), @"<wx:(\w+)([^>]*)>"))
            {
                Type type = typeof(WebControl).Assembly.GetType("Welririx.UI.Web.Controls." + tag.Groups[1].Value);
                WebControl control = (WebControl)Activator.CreateInstance(type != null && typeof(WebControl).IsAssignableFrom(type) ? type : typeof(WebControl));
                foreach (Match attribute in Regex.Matches(tag.Groups[2].Value, "(\\w+)=\"([^\"]*)\""))
                    control.Attributes[attribute.Groups[1].Value] = attribute.Groups[2].Value;
                control.Tag = tag.Groups[1].Value;
                control.ID = control.Attribute("id");
                control.Bind = control.Attribute("Bind");
                control.Owner = applet;
                if (control is Grid) ((Grid)control).SortColumn = control.Attribute("SortColumn");
                context.Controls.Add(control);
            }
            return Result.Success;
        }

        internal Result CallChild(VisualApplet parent, string moniker, EventDelegate callback, object[] args)
        {
            ChildVisualApplet child = ServerApplication.NewComponent(moniker) as ChildVisualApplet;
            if (child == null) return Result.Failure("no applet " + moniker);
            child.ParentDelegate = new ParentDelegate { Moniker = parent.GetType().FullName, Parent = parent, Callback = callback };
            Modals.Add(child);
            Result result = Open(child, "InitView", args);
            // A child that set neither a view nor a title opened no window and is not kept as a modal.
            if (!result.IsSuccess || child.VContext.ViewUrl == null && child.VContext.TabTitle == null) Modals.Remove(child);
            return result;
        }

        /// <summary>Closes a modal and calls its parent back inside the parent's own event.</summary>
        internal Result CloseModal(ChildVisualApplet child, object[] values)
        {
            child.SaveStateSettings(true);
            child.CleanUpStateSettings();
            child.Closed = true;
            Modals.Remove(child);
            ParentDelegate parent = child.ParentDelegate;
            return Cycle(parent.Parent, () => parent.Callback(values));
        }

        internal Result AddToArea(object key, string moniker, string area, string id, object[] args)
        {
            VisualApplet applet = ServerApplication.NewComponent(moniker) as VisualApplet;
            if (applet == null) return Result.Failure("no applet " + moniker);
            Result result = Open(applet, "InitViewEx", new object[] { key, id }.Concat(args).ToArray());
            if (result.IsSuccess)
            {
                Areas[area] = applet;
                AreaViews[area] = applet.VContext.ViewUrl;
            }
            return result;
        }

        internal Result SwapView(string area, string url)
        {
            if (!File.Exists(url)) return Result.Failure("view not found: " + url);
            Areas.Remove(area);
            AreaViews[area] = url;
            return Result.Success;
        }

        /// <summary>Writes the components into the bound controls and refills the bound grids.</summary>
        internal void WriteBack(VisualApplet applet)
        {
            foreach (WebControl control in applet.VContext.Controls)
            {
                object owner;
                PropertyInfo property = Bound(applet, control, out owner);
                if (property != null)
                {
                    object value = property.GetValue(owner);
                    applet.VContext.ControlValues[control.ID] = value is DateTime ? value : GridState.Text(value);
                }
                else if (control is Grid && applet.CompList.GetByID(control.Bind) is IEnumerable)
                {
                    Grid grid = (Grid)control;
                    DataTable data = new DataTable();
                    string[] columns = grid.Attribute("Columns").Split(',');
                    foreach (object item in (IEnumerable)applet.CompList.GetByID(grid.Bind))
                    {
                        object[] values = columns.Select(column => item.GetType().GetProperty(column).GetValue(item)).ToArray();
                        if (data.Columns.Count == 0)
                            for (int i = 0; i < columns.Length; i++) data.Columns.Add(columns[i], values[i].GetType());
                        data.Rows.Add(values);
                    }
                    if (data.Columns.Count == 0)
                        foreach (string column in columns) data.Columns.Add(column);
                    grid.AddData(data);
                }
            }
        }

        #endregion

        #region Event cycle and binding

        private Result Open(VisualApplet applet, string initView, object[] args)
        {
            applet.Host = this;
            Result result = applet.SetDefaultValues();
            result += Invoke(applet, initView, args, false);
            if (result.IsSuccess) result += applet.InitialLoad();
            applet.SaveStateSettings(false);
            WriteBack(applet);
            return result;
        }

        /// <summary>
        /// One event: bound controls into the components, state retrieved, the method, state
        /// saved and the components back into the controls (not for an applet the event closed).
        /// </summary>
        private Result Cycle(VisualApplet applet, Func<Result> method)
        {
            foreach (WebControl control in applet.VContext.Controls)
            {
                object owner;
                PropertyInfo property = Bound(applet, control, out owner);
                if (property != null && property.CanWrite && applet.VContext.ControlValues.Contains(control.ID))
                    property.SetValue(owner, ToType(applet.VContext.ControlValues[control.ID], property.PropertyType));
            }
            Result result = applet.RetrieveStateSettings();
            result += method();
            if (!applet.Closed)
            {
                applet.SaveStateSettings(false);
                WriteBack(applet);
            }
            return result;
        }

        /// <summary>The property a control is bound to, when its Bind starts with a component ID.</summary>
        private static PropertyInfo Bound(VisualApplet applet, WebControl control, out object owner)
        {
            int dot = control.Bind == null || control is Grid ? -1 : control.Bind.IndexOf('.');
            owner = dot < 0 ? null : applet.CompList.GetByID(control.Bind.Substring(0, dot));
            return owner == null ? null : Property(ref owner, control.Bind.Substring(dot + 1));
        }

        /// <summary>Follows a property path; the owner becomes the object that holds the last one.</summary>
        private static PropertyInfo Property(ref object owner, string path)
        {
            string[] names = path.Split('.');
            for (int i = 0; i < names.Length - 1 && owner != null; i++)
                owner = owner.GetType().GetProperty(names[i]).GetValue(owner);
            return owner == null ? null : owner.GetType().GetProperty(names[names.Length - 1]);
        }

        private static object ToType(object value, Type type)
        {
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime)) return value is DateTime ? value : NullDefault.DateTimeDefault;
            if (type == typeof(int)) return Converter.CastToInt(value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Calls the overload whose parameters take the arguments.</summary>
        private static Result Invoke(object target, string name, object[] args, bool fromText)
        {
            foreach (MethodInfo method in target.GetType().GetMethods().Where(m => m.Name == name))
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = parameters.Length == 1 && parameters[0].IsDefined(typeof(ParamArrayAttribute), false) ? new object[] { args } : Arguments(parameters, args, fromText);
                if (values == null) continue;
                try
                {
                    return (Result)method.Invoke(target, values);
                }
                catch (TargetInvocationException e)
                {
                    return Result.Failure(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                }
            }
            return Result.Failure("no method " + name + " takes " + args.Length + " arguments");
        }

        private static object[] Arguments(ParameterInfo[] parameters, object[] args, bool fromText)
        {
            if (parameters.Length != args.Length) return null;
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                int number;
                if (fromText && type == typeof(object) && int.TryParse((string)args[i], out number))
                    values[i] = number;
                else if (args[i] == null ? !type.IsValueType : type.IsInstanceOfType(args[i]))
                    values[i] = args[i];
                else if (fromText && type.IsPrimitive)
                {
                    try { values[i] = Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture); }
                    catch (FormatException) { return null; }
                }
                else return null;
            }
            return values;
        }

        #endregion
    }
}
