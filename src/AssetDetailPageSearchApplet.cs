/*
 * Searches asset detail pages for one asset type, which is kept in view state under "_AssetType"
 * so it lasts across requests. PerformSearch loads that type first. System types go through the
 * base search, and the overridden filter method adds an asset-type condition to it. Other types go
 * to OnSearchAgencyAssetType, which builds its own DataTable from matching asset types and detail
 * pages and pushes it into the "detailListGrid" grid. When the applet is opened from a parent
 * whose moniker contains "CreateDetailPageWizard", SelectRecord returns the chosen class split
 * into namespace and name, plus the row key, through CloseModalView.
 */
using System;
using System.Data;
using Welririx.Search;
using Welririx.Core;
using Welririx.UI;
using Welririx.Core.Security;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement
{
    public class AssetDetailPageSearchApplet : SearchApplet
    {
        /// <summary>
        /// Defaults to 1, and 1 also means "no asset-type filter" in PerformSearch(wheres,
        /// substitute); the value is set by InitView before any search runs.
        /// </summary>
        private int m_AssetType = 1;

        protected override string PageUrl
        {
            get { return PagePath + "/AssetDetailPageSearch.ascx"; }
        }

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            // Reads back the value SaveStateSettings stored, so the "_AssetType" key must stay the
            // same in all three state methods.
            m_AssetType = (int)GetStateValue("_AssetType");

            return result;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            SaveStateValue("_AssetType", m_AssetType);
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("_AssetType");
        }

        public override Result InitView()
        {
            // Reset to 1 so a reused applet does not keep the type from an earlier InitView(int)
            // call.
            m_AssetType = 1;
            return InitView(true, true, PagePath + "/AssetDetailPageSearch.ascx");
        }

        public Result InitView(int iAssetType)
        {
            // Set before the view is initialised, so every later search and state save uses this
            // type.
            m_AssetType = iAssetType;
            return InitView(true, true, PagePath + "/AssetDetailPageSearch.ascx");
        }

        public override Result PerformSearch()
        {
            // Results are summed with +=, so a failed type load is reported, but the search branch
            // below still runs.
            Result ret = Result.Success;
            
            IAssetType assetType = NewComponent<IAssetType>();
            assetType.AssetType = m_AssetType;
            // Load AssetType
            ret += assetType.LoadByKey();
            // The loaded type decides the path: the generic base search for system types, or the
            // hand-built grid data for others.
            if(assetType.IsSystemType())
            {
                ret += base.PerformSearch();
            }
            else
            {
                ret += OnSearchAgencyAssetType();
            }

            return ret;
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
             Result ret = Result.Success;
             // A null filter list is replaced so the asset-type condition can still be added
             // before the base search.
             if (wheres == null)
             {
                 wheres = new DBOperativeCollection();
            }

            // Example: with m_AssetType 3, the condition AssetDetailPage.AssetType = 3 is added;
            // with the default 1, no condition is added.
            if(m_AssetType > 1)
            {
                wheres.Add(new IDOperativeByCommonID("AssetManagement", "AssetDetailPage.AssetType", ComparisonOperator.EQUAL, m_AssetType));
            }

            return base.PerformSearch(wheres, substitute);
        }

        public override Result SelectRecord()
        {
            Result result = Result.Success;

            if (ParentDelegate != null && ParentDelegate.Moniker.Contains("CreateDetailPageWizard"))
            {
                // The grid state is looked up in this order: the system search grid, then
                // GetGridName, then the first control value whose key contains EditBoxGridName,
                // whose value is taken as the grid name.
                GridState gs = GetControlValue(SearchApplet.SystemSearchGridName) as GridState;

                if (gs == null)
                {
                    string gridName = GetGridName();
                    if (gridName == null)
                    {
                        System.Collections.IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
                        while(enumerator.MoveNext())
                        {
                            if(enumerator.Key.ToString().IndexOf(EditBoxGridName) != -1)
                            {
                                gridName = enumerator.Value.ToString();
                                break;
                            }
                        }
                    }
                    if(gridName != null)
                        gs = GetControlValue(gridName) as GridState;
                }

                string clName;
                // Defaults are an empty namespace, an empty class name and key 1. If no row is
                // selected, the modal view is not closed and success is returned.
                object[] returnValue = 
                    new object[]{ "", "", 1};

                if (gs != null && gs.SelectedRows.Count > 0)
                {
                    clName = gs.SelectedRows[0].Cells.GetByInternalColumnID("ClassName").Value.ToString();
                    if (clName.Length > 0)
                    {
                        // The class name is split at its last dot. For example "A.B.Page" gives
                        // "A.B" and "Page"; a name with no dot gives an empty namespace.
                        returnValue[0] = clName.Substring(0, Math.Max(0, clName.LastIndexOf(".")));
                        // LastIndexOf gives -1 when there is no dot, so +1 starts at 0 and the
                        // whole name is kept; for "A.B.Page" it starts after index 3 and gives
                        // "Page".
                        returnValue[1] = clName.Substring(clName.LastIndexOf(".") + 1);
                    }
                    // The key returned is the grid's selected key, not taken from the ClassName
                    // cell.
                    returnValue[2] = gs.SelectedKey;
                    result += CloseModalView(returnValue);
                }
            }
            else
            {
                // Outside the wizard, the normal selection behaviour of the base applet applies.
                result = base.SelectRecord();
            }

            return result;
        }

        public Result OnSearchAgencyAssetType()
        {
            Result result = Result.Success;
            // get ClassName
            object cn = GetControlValueContaining("ebClassName");
            string className = "";
            if (cn != null)
            {
                className = cn.ToString();
            }
            //load AssetType
            IAssetType assetType = NewComponent<IAssetType>();
            assetType.AssetType = m_AssetType;
            result += assetType.Load();
            //load detail pages
            EnumerationUtil enumUtil = ServerApplication.EnumerationsConfig
                .GetEnumerationUtil(typeof(AssetTypeClass));
            // The enum's underlying value of the loaded type's class filters both queries below;
            // the second query casts it to int.
            object underVal = enumUtil.GetUnderlyingValue(assetType.Class, false);
            IAssetTypeCollection types = NewComponent("Welririx.AssetManagement.AssetTypeCollection") as IAssetTypeCollection;
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("AssetManagement", "AssetType.Class",
                Welririx.Core.Data.ComparisonOperator.EQUAL, underVal));

            // With a class name, types are matched by LIKE; without one, only types whose
            // DetailPageClass is not null are loaded.
            if (className.Length > 0)
            {
                wheres.Add(new IDOperativeByCommonID("AssetManagement",
                         "AssetType.DetailPageClass",
                         Welririx.Core.Data.ComparisonOperator.LIKE,
                         className));
            }
            else
            {
                wheres.Add(new IDOperativeByCommonID("AssetManagement",
                    "AssetType.DetailPageClass",
                    Welririx.Core.Data.ComparisonOperator.IS_NOT_NULL, null));
            }

            result += types.Load(wheres);
            // The same collection is cleared and reused for the detail-page query, so none of the
            // type conditions carry over.
            wheres.Clear();

            //get effectiveDate
            IAssetDetailPageCollection detailPages
                = NewComponent("Welririx.AssetManagement.AssetDetailPageCollection") as IAssetDetailPageCollection;
            object ed = GetControlValueContaining("ebEffDate");
            // The date filter is applied only when the control holds a real DateTime other than
            // NullDefault.DateTimeDefault. The nested OR lets pages with no effective date match,
            // as well as pages whose effective date is on or before the given date.
            if (ed != null && ed is DateTime)
            {
                DateTime efDate = (DateTime)ed;
                if (efDate != NullDefault.DateTimeDefault)
                {
                    DBOperativeCollection effDateCol = new DBOperativeCollection();
                    effDateCol.Add(new IDOperativeByCommonID("AssetManagement",
                            "AssetDetailPage.EffectiveDate", Welririx.Core.Data.ComparisonOperator.LESS_THAN_OR_EQUAL, efDate));
                    effDateCol.Add(new IDOperativeByCommonID("AssetManagement",
                            "AssetDetailPage.EffectiveDate", Welririx.Core.Data.ComparisonOperator.IS_NULL, null));

                    wheres.Add(new IDOpNestCollection(effDateCol, Concatinator.OR, Concatinator.EMPTY));
                }
            }
            wheres.Add(new IDOperativeByCommonID("AssetManagement",
                    "AssetDetailPage.AssetType.Class", Welririx.Core.Data.ComparisonOperator.EQUAL,
                    Converter.CastToInt(underVal)));
            // Unlike the type query, there is no IS_NOT_NULL fallback here when no class name is
            // given.
            if (className.Length > 0)
            {
                wheres.Add(new IDOperativeByCommonID("AssetManagement",
                        "AssetDetailPage.ClassName",
                        Welririx.Core.Data.ComparisonOperator.LIKE,
                        className));
            }
            result += detailPages.Load(wheres);

            // fill data
            DataTable data = new DataTable();
            data.Columns.Add("DetailPageKey", typeof(int));
            data.Columns.Add("ClassName", typeof(string));
            data.Columns.Add("ClassDescription", typeof(string));
            data.Columns.Add("EffectiveDate", typeof(DateTime));
            data.Columns.Add("ExpireDate", typeof(DateTime));

            // Keys are running row numbers, not database keys, and they continue across both
            // loops. For example, two types with a page class and three detail pages give keys 1
            // to 5.
            int key = 1;
            string DisplayName;

            foreach (IAssetType AssetTypeInfo in types)
            {
                // Types with an empty DetailPageClass are skipped. Rows for types carry
                // NullDefault.DateTimeDefault in both date columns and a localized description
                // from the "StructuralDetailPage" strings.
                if (AssetTypeInfo.DetailPageClass.Length > 0 )
                {
                    DisplayName = LoadLocalString("StructuralDetailPage", AssetTypeInfo.Description);
                    data.Rows.Add(key++, AssetTypeInfo.DetailPageClass
                        , DisplayName,
                         NullDefault.DateTimeDefault, NullDefault.DateTimeDefault);
                }
            }

            foreach (IAssetDetailPage detailPage in detailPages)
            {
                data.Rows.Add(key++, detailPage.ClassName, detailPage.ClassDescription,
                    detailPage.EffectiveDate, detailPage.ExpireDate);
            }

            // An existing grid state is filled first. Otherwise the Grid control itself gets the
            // data, with Bind cleared and sorting set to gridClassName.
            GridState gridState = GetControlValueContaining<GridState>("detailListGrid");
            if (gridState != null)
            {
                result += gridState.AddData(data);
            }
            else
            {
                Grid g = FindControl<Grid>("detailListGrid");
                if (g != null)
                {
                    g.Bind = "";
                    g.SortColumn = "gridClassName";
                    result += g.AddData(data);
                }
            }

            return result;
        }
    }
}
