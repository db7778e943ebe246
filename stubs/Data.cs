// Stand-in for the Welririx web framework (Welririx.Core.Data and Welririx.Core.Business): filter
// conditions turned into escaped DataTable.Select filters, and a small base for components and
// collections over one table of the application's data set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace Welririx.Core.Data
{
    public enum ComparisonOperator { EQUAL, LIKE, IS_NULL, IS_NOT_NULL, LESS_THAN_OR_EQUAL }

    public enum Concatinator { AND, OR, EMPTY }

    /// <summary>One part of a filter.</summary>
    public abstract class DBOperative
    {
        public abstract string ToFilter();
    }

    /// <summary>A list of conditions, joined with AND.</summary>
    public class DBOperativeCollection : List<DBOperative>
    {
        public string ToFilter(Concatinator concatinator = Concatinator.AND)
        {
            List<string> parts = ConvertAll(item => item.ToFilter());
            return string.Join(concatinator == Concatinator.OR ? " OR " : " AND ", parts);
        }
    }

    /// <summary>
    /// A condition on a column named "Table.Column", or "Table.Relation.Column" for a column of the
    /// parent row; the value is quoted and escaped, never pasted raw.
    /// </summary>
    public class IDOperativeByCommonID : DBOperative
    {
        private readonly string m_Column;
        private readonly ComparisonOperator m_Operator;
        private readonly object m_Value;

        public IDOperativeByCommonID(string module, string commonId, ComparisonOperator op, object value)
        {
            string[] parts = commonId.Split('.');
            m_Column = parts.Length > 2 ? "Parent(" + parts[1] + ")." + parts[2] : parts[parts.Length - 1];
            m_Operator = op;
            m_Value = value;
        }

        public override string ToFilter()
        {
            switch (m_Operator)
            {
                case ComparisonOperator.IS_NULL: return m_Column + " IS NULL";
                case ComparisonOperator.IS_NOT_NULL: return m_Column + " IS NOT NULL";
                case ComparisonOperator.LESS_THAN_OR_EQUAL: return m_Column + " <= " + Literal(m_Value);
                case ComparisonOperator.LIKE: return m_Column + " LIKE '%" + EscapeLike(Convert.ToString(m_Value, CultureInfo.InvariantCulture)) + "%'";
                default: return m_Column + " = " + Literal(m_Value);
            }
        }

        private static string Literal(object value)
        {
            if (value is DateTime)
                return "#" + ((DateTime)value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
            if (value is int || value is long || value is short || value is bool || value is decimal || value is double)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }

        private static string EscapeLike(string text)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%') escaped.Append('[').Append(c).Append(']');
                else if (c == '\'') escaped.Append("''");
                else escaped.Append(c);
            }
            return escaped.ToString();
        }
    }

    /// <summary>Its items in brackets, joined by its first concatenator.</summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_Items;
        private readonly Concatinator m_Inner;

        public IDOpNestCollection(DBOperativeCollection items, Concatinator inner, Concatinator outer)
        {
            m_Items = items;
            m_Inner = inner;
        }

        public override string ToFilter()
        {
            return "(" + m_Items.ToFilter(m_Inner) + ")";
        }
    }
}

namespace Welririx.Core.Business
{
    using Welririx.Core.Data;

    /// <summary>
    /// A component over one row of a table: its values sit in a detached row until added or
    /// updated. Outside a transaction each write is accepted at once.
    /// </summary>
    public abstract class BusinessComponent
    {
        private static bool s_InTransaction;
        private readonly string m_TableName;
        private readonly string m_KeyColumn;

        protected BusinessComponent(string tableName, string keyColumn)
        {
            m_TableName = tableName;
            m_KeyColumn = keyColumn;
            Data = Table.NewRow();
        }

        protected DataRow Data { get; private set; }

        protected internal DataTable Table { get { return ServerApplication.DataSet.Tables[m_TableName]; } }

        /// <summary>Text columns read back as "", dates as the null default, numbers as 0.</summary>
        protected object this[string column]
        {
            get
            {
                object value = Data[column];
                if (value != DBNull.Value) return value;
                Type type = Data.Table.Columns[column].DataType;
                return type == typeof(string) ? "" : type == typeof(DateTime) ? NullDefault.DateTimeDefault : Activator.CreateInstance(type);
            }
            set
            {
                Data[column] = value == null || NullDefault.DateTimeDefault.Equals(value) ? DBNull.Value : value;
            }
        }

        protected int Key
        {
            get { return (int)this[m_KeyColumn]; }
            set { this[m_KeyColumn] = value; }
        }

        public virtual Result Clear()
        {
            Data = Table.NewRow();
            return Result.Success;
        }

        public virtual Result LoadByKey()
        {
            DataRow[] rows = StoredRows();
            if (rows.Length == 0) return Result.NoDataFound(m_TableName + " " + Key + " not found");
            LoadFrom(rows[0]);
            return Result.Success;
        }

        public virtual Result Load()
        {
            return LoadByKey();
        }

        /// <summary>Takes the values of a stored row.</summary>
        protected internal virtual void LoadFrom(DataRow row)
        {
            Data.ItemArray = row.ItemArray;
        }

        /// <summary>Stores the values as a new row with the next key.</summary>
        protected Result Insert()
        {
            object max = Table.Compute("MAX(" + m_KeyColumn + ")", "");
            Key = Converter.CastToInt(max) + 1;
            DataRow row = Table.NewRow();
            row.ItemArray = Data.ItemArray;
            Table.Rows.Add(row);
            return Saved();
        }

        /// <summary>Writes the values into the stored row of the same key.</summary>
        protected internal Result Update()
        {
            DataRow[] rows = StoredRows();
            if (rows.Length == 0) return Result.Failure(m_TableName + " " + Key + " not found");
            rows[0].ItemArray = Data.ItemArray;
            return Saved();
        }

        /// <summary>The stored row of the component's key, if any.</summary>
        private DataRow[] StoredRows()
        {
            return Table.Select(m_KeyColumn + " = " + Key.ToString(CultureInfo.InvariantCulture));
        }

        private Result Saved()
        {
            if (!s_InTransaction) Table.DataSet.AcceptChanges();
            return Result.Success;
        }

        public Result BeginTransaction(string name)
        {
            s_InTransaction = true;
            return Result.Success;
        }

        public Result CommitTransaction(string name)
        {
            s_InTransaction = false;
            ServerApplication.DataSet.AcceptChanges();
            return Result.Success;
        }

        public Result RollBackTransaction(string name)
        {
            s_InTransaction = false;
            ServerApplication.DataSet.RejectChanges();
            return Result.Success;
        }
    }

    /// <summary>A list of components loaded by a filter, ordered by a sort expression.</summary>
    public abstract class BusinessCollection : BusinessComponent, IEnumerable
    {
        private readonly List<BusinessComponent> m_Items = new List<BusinessComponent>();
        private readonly Func<BusinessComponent> m_NewItem;
        private readonly string m_Sort;

        protected BusinessCollection(string tableName, Func<BusinessComponent> newItem, string sort)
            : base(tableName, null)
        {
            m_NewItem = newItem;
            m_Sort = sort;
        }

        public int Count { get { return m_Items.Count; } }

        /// <summary>Adds the collection's own filter properties as conditions.</summary>
        protected virtual void AddFilters(DBOperativeCollection wheres)
        {
        }

        public override Result Clear()
        {
            m_Items.Clear();
            return Result.Success;
        }

        public override Result Load()
        {
            return Load(new DBOperativeCollection());
        }

        /// <summary>Loads the rows that meet the conditions; none found is "no data found".</summary>
        public Result Load(DBOperativeCollection wheres)
        {
            DBOperativeCollection all = new DBOperativeCollection();
            if (wheres != null) all.AddRange(wheres);
            AddFilters(all);
            m_Items.Clear();
            foreach (DataRow row in Table.Select(all.ToFilter(), m_Sort))
            {
                BusinessComponent item = m_NewItem();
                item.LoadFrom(row);
                m_Items.Add(item);
            }
            return m_Items.Count > 0 ? Result.Success : Result.NoDataFound("no " + Table.TableName + " found");
        }

        public Result UpdateAll()
        {
            Result result = Result.Success;
            foreach (BusinessComponent item in m_Items) result += item.Update();
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }
    }
}
