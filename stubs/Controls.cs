// Stand-in for the Welririx web framework (Welririx.UI.Web.Controls): the controls that a view
// declares, read from its markup, and the states that a grid and a tree hand to an applet.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A control read from a view: its tag, id and attributes (Bind, Required, ...).</summary>
    public class WebControl
    {
        public string Tag;
        public string ID;
        public string Bind;
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        internal VisualApplet Owner;

        public string Attribute(string name)
        {
            string value;
            return Attributes.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>A text box; DataType="Date" makes it a date edit box.</summary>
    public class EditBox : WebControl
    {
        public bool IsDate { get { return Attribute("DataType") == "Date"; } }
    }

    public class Button : WebControl { }

    public class NavigationBar : WebControl { }

    public class GroupBox : WebControl { }

    public class RadioButtonArray : WebControl { }

    public class SearchGridLayout : WebControl { }

    /// <summary>
    /// A grid: Bind names a collection in the applet's component list, Columns its properties,
    /// Key the key column, SortColumn the order of the rows, Order the property a rearrange sets.
    /// </summary>
    public class Grid : WebControl
    {
        public string SortColumn;

        /// <summary>Shows the rows of a table in the grid.</summary>
        public Result AddData(DataTable data)
        {
            GridState state = new GridState(Attribute("Key"), SortColumn);
            Owner.VContext.ControlValues[ID] = state;
            return state.AddData(data);
        }
    }

    /// <summary>Standard ASP.NET page base of the module's views.</summary>
    public class Page : System.Web.UI.Page { }

    /// <summary>The tree node that a tree action was taken on.</summary>
    public class TreeSelectionState
    {
        public string ActionNodeId;
    }

    public class GridCell
    {
        public string Column;
        public object Value;
    }

    public class GridCells : List<GridCell>
    {
        /// <summary>A cell by column name; "grid" + name names the same column.</summary>
        public GridCell GetByInternalColumnID(string id)
        {
            return Find(cell => cell.Column == id || "grid" + cell.Column == id);
        }
    }

    public class GridRow
    {
        public object Key;
        public GridCells Cells = new GridCells();
    }

    /// <summary>A grid's rows as text cells with the typed key of each, and the selected rows.</summary>
    public class GridState
    {
        private readonly string m_KeyColumn;
        private readonly string m_SortColumn;
        public List<GridRow> Rows = new List<GridRow>();
        public List<GridRow> SelectedRows = new List<GridRow>();

        public GridState(string keyColumn, string sortColumn)
        {
            m_KeyColumn = keyColumn;
            m_SortColumn = sortColumn;
        }

        public object SelectedKey { get { return SelectedRows.Count > 0 ? SelectedRows[0].Key : null; } }

        /// <summary>Replaces the rows with those of a table, sorted by the sort column.</summary>
        public Result AddData(DataTable data)
        {
            string key = data.Columns.Contains(m_KeyColumn ?? "") ? m_KeyColumn : data.Columns[0].ColumnName;
            string sort = m_SortColumn == null ? "" : m_SortColumn.StartsWith("grid") && !data.Columns.Contains(m_SortColumn) ? m_SortColumn.Substring(4) : m_SortColumn;
            Rows.Clear();
            SelectedRows.Clear();
            foreach (DataRowView view in new DataView(data, "", sort, DataViewRowState.CurrentRows))
            {
                GridRow row = new GridRow { Key = view[key] };
                foreach (DataColumn column in data.Columns)
                    row.Cells.Add(new GridCell { Column = column.ColumnName, Value = Text(view[column.ColumnName]) });
                Rows.Add(row);
            }
            return Result.Success;
        }

        /// <summary>Selects the row with the given key; an unknown key selects nothing.</summary>
        public void Select(string key)
        {
            SelectedRows = Rows.FindAll(row => Convert.ToString(row.Key, CultureInfo.InvariantCulture) == key);
        }

        /// <summary>A value as a cell shows it: a date as yyyy-MM-dd, the null date as "".</summary>
        public static string Text(object value)
        {
            if (value is DateTime)
                return value.Equals(NullDefault.DateTimeDefault) ? "" : ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
