/*
 * Shows a single asset detail page. SetDefaultValues registers an AssetDetailPage under
 * "AssetDetailPage". InitViewEx fetches it from CompList, sets its key from the PageKey string and
 * loads it before the base view is initialised.
 */
using System;
using Welririx.UI;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.AssetManagement
{
    public class AssetDetailsInfoApplet : ContainedVisualApplet
    {
        protected const string m_PAGE = "AssetDetailPage";
        protected override string PageUrl
        {
            get { return PagePath + "/AssetDetailsInfo.ascx"; }
        }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            CompList.Add("Welririx.AssetManagement.AssetDetailPage", m_PAGE);

            return result;
        }

        public Result InitViewEx(object key, string id, string PageKey)
        {
            Result result = Result.Success;

            IAssetDetailPage detailPage =
                (IAssetDetailPage)CompList.GetByID(
                    m_PAGE);

            if (detailPage != null)
            {
                // PageKey is passed as a string and converted to the int key used by LoadByKey.
                detailPage.DetailPageKey = Converter.CastToInt(PageKey);
                // This result is kept with the base InitViewEx result below, so a failed load
                // shows in the return value.
                result = detailPage.LoadByKey();
            }

            result += base.InitViewEx(key, id);

            return result;
        }

    }

}
