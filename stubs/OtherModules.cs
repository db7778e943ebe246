// Stand-in for the Welririx web framework: the child applets of other modules that the detail-page
// popup opens. They have no views; the person sets their control values and raises their methods.
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.Core.AgencyUtils
{
    /// <summary>
    /// Stand-in for the detail-page wizard: the user sets Namespace and ClassName, or picks a page
    /// through the search applet it was given (Search), and Finish closes with both.
    /// </summary>
    public class CreateDetailPageWizard : ChildVisualApplet
    {
        private string m_SearchMoniker;

        public Result InitView(string title, string assetMoniker, string searchMoniker, string folder)
        {
            m_SearchMoniker = searchMoniker;
            SetViewTabTitle(title);
            SetControlValue("AssetMoniker", assetMoniker);
            SetControlValue("Namespace", "");
            return SetControlValue("ClassName", "");
        }

        public Result Search()
        {
            return CallChildApplet(m_SearchMoniker, new EventDelegate(SearchClosed));
        }

        public Result SearchClosed(params object[] values)
        {
            if (values.Length > 1)
            {
                SetControlValue("Namespace", values[0]);
                SetControlValue("ClassName", values[1]);
            }
            return Result.Success;
        }

        public Result Finish()
        {
            return CloseModalView(GetControlValue("Namespace"), GetControlValue("ClassName"));
        }
    }
}

namespace Welririx.Content.Editor
{
    /// <summary>Stand-in for the page editor: opens on a class (control ClassName); Close closes with nothing.</summary>
    public class PageEditorApplet : ChildVisualApplet
    {
        public Result InitView(bool isNew, string className, string title, string description)
        {
            SetViewTabTitle(title);
            return SetControlValue("ClassName", className);
        }

        public Result Close()
        {
            return CloseModalView();
        }
    }
}
