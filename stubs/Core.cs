// Stand-in for the Welririx web framework (Welririx.Core): results, conversions, the component list
// and the server application that holds the data set, the string resources and the licence answer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Welririx.Core
{
    /// <summary>Outcome of a call: success, no data found, or a failure with a message.</summary>
    public class Result
    {
        private readonly int m_Level;

        public string Message { get; private set; }

        private Result(int level, string message)
        {
            m_Level = level;
            Message = message;
        }

        public static Result Success { get { return new Result(0, ""); } }

        public static Result NoDataFound(string message) { return new Result(1, message); }

        public static Result Failure(string message) { return new Result(2, message); }

        public bool IsSuccess { get { return m_Level < 2; } }

        public bool IsNoDataFound { get { return m_Level == 1; } }

        /// <summary>Keeps the worse of the two results.</summary>
        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b;
            return b != null && b.m_Level > a.m_Level ? b : a;
        }

        public override string ToString()
        {
            return m_Level == 0 ? "Success" : (m_Level == 1 ? "NoDataFound: " : "Failure: ") + Message;
        }
    }

    public static class Converter
    {
        /// <summary>Any value to an int; what can't be read as one gives 0.</summary>
        public static int CastToInt(object value)
        {
            int result;
            if (value is int) return (int)value;
            if (value is IConvertible && !(value is string) && !(value is DBNull))
            {
                try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
                catch (Exception) { return 0; }
            }
            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result) ? result : 0;
        }
    }

    public static class NullDefault
    {
        /// <summary>The date that stands for "no date".</summary>
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }

    /// <summary>The components of an applet by ID.</summary>
    public class CompList
    {
        private readonly Dictionary<string, object> m_Items = new Dictionary<string, object>();

        public object Add(string moniker, string id)
        {
            return Add(ServerApplication.NewComponent(moniker), id);
        }

        public object Add(object component, string id)
        {
            m_Items[id] = component;
            return component;
        }

        public object GetByID(string id)
        {
            object component;
            return id != null && m_Items.TryGetValue(id, out component) ? component : null;
        }
    }

    /// <summary>
    /// The running application, one per host: creates components, holds the data set read from
    /// the data file, the string resources, the enumerations and the licence answer.
    /// </summary>
    public static class ServerApplication
    {
        private static readonly HashSet<string> s_Purchased = new HashSet<string>();

        public static DataSet DataSet { get; private set; }

        public static Welririx.UI.Web.Localization.LocalStrings Strings { get { return new Welririx.UI.Web.Localization.LocalStrings(); } }

        public static Welririx.Core.Configuration.EnumerationsConfig EnumerationsConfig { get { return new Welririx.Core.Configuration.EnumerationsConfig(); } }

        /// <summary>Starts the application on a data file: its data set is held in memory.</summary>
        public static void Start(string dataFile)
        {
            DataSet data = new DataSet();
            data.ReadXml(dataFile, XmlReadMode.ReadSchema);
            DataSet = data;
            s_Purchased.Clear();
        }

        /// <summary>The licence answer: whether the agency has purchased an asset-type class.</summary>
        public static bool IsPurchased(string assetTypeClass)
        {
            return s_Purchased.Contains(assetTypeClass);
        }

        /// <summary>For tests only: marks a class purchased until the next <see cref="Start"/>.</summary>
        public static void MarkPurchasedForTest(string assetTypeClass)
        {
            s_Purchased.Add(assetTypeClass);
        }

        /// <summary>Finds a type by its full name, loading the assembly its namespace names.</summary>
        public static Type FindType(string moniker)
        {
            for (string assembly = moniker; assembly.Length > 0; assembly = assembly.Substring(0, Math.Max(0, assembly.LastIndexOf('.'))))
            {
                Type type = Type.GetType(moniker + ", " + assembly, false);
                if (type != null) return type;
            }
            return null;
        }

        public static object NewComponent(string moniker)
        {
            Type type = FindType(moniker);
            return type == null ? null : Activator.CreateInstance(type);
        }

        public static object NewComponent(string moniker, Welririx.Core.Security.User user)
        {
            return NewComponent(moniker);
        }

        /// <summary>Interface IName gives the class Name beside it.</summary>
        public static T NewComponent<T>()
        {
            Type type = typeof(T);
            return (T)Activator.CreateInstance(type.Assembly.GetType(type.Namespace + "." + type.Name.Substring(1), true));
        }

        public static T Resolve<T>()
        {
            return NewComponent<T>();
        }
    }
}

namespace Welririx.Core.Security
{
    /// <summary>The signed-in user; the stand-in has one.</summary>
    public class User
    {
        public string Name = "admin";
    }
}

namespace Welririx.Core.Configuration
{
    public class EnumerationsConfig
    {
        public EnumerationUtil GetEnumerationUtil(Type enumType)
        {
            return new EnumerationUtil(enumType);
        }
    }

    public class EnumerationUtil
    {
        private readonly Type m_Type;

        public EnumerationUtil(Type enumType)
        {
            m_Type = enumType;
        }

        /// <summary>The stored value of an enumeration value (the stand-in reads no other flag).</summary>
        public object GetUnderlyingValue(object value, bool asText)
        {
            return Convert.ChangeType(value, Enum.GetUnderlyingType(m_Type), CultureInfo.InvariantCulture);
        }
    }
}

namespace Welririx.UI.Web.Localization
{
    /// <summary>Reads the embedded string resources of an assembly.</summary>
    public class LocalStrings
    {
        public bool LoadLocalString(ref string value, object component, string key)
        {
            Assembly assembly = component.GetType().Assembly;
            foreach (string name in assembly.GetManifestResourceNames())
            {
                if (!name.EndsWith(".resources")) continue;
                string text = new ResourceManager(name.Substring(0, name.Length - 10), assembly).GetString(key);
                if (text != null)
                {
                    value = text;
                    return true;
                }
            }
            return false;
        }
    }
}
