/*
 * Builds the flat row list of the settings view from a fixed layout table. Each title resource key
 * maps to content entries, and each entry names a template word and the feature keys its template
 * binds. The constructor looks every key up in the print helper's feature collection and drops
 * contents whose features are missing or whose first feature is hidden. It then adds each
 * remaining title, followed by its contents, to one observable collection. Titles start visible
 * and collapsed and contents hidden; ExpandFirstTitle and Expand open titles through
 * ToggleCollapse. MakeFeatureCollection must have run before construction, or the lookups hit a
 * null collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Properties;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// Builds the rows of the settings list from the features, by the layout table below.
    /// </summary>
    public class ListViewElementManager
    {
        #region Layout
        /// <summary>
        /// Title resource keys and their contents. Each content is its template word (the
        /// TemplateName without "Template") followed by the keys of its features.
        /// </summary>
        private static readonly KeyValuePair<string, string[][]>[] Layout = new KeyValuePair<string, string[][]>[]
        {
            new KeyValuePair<string, string[][]>("IDS_TITLE_BASIC", new string[][]
            {
                new string[] { "PickOne", "JobColorMode" },
                new string[] { "OptionDescription", "PageGraphicType", "JobColorMode" },
                new string[] { "Numeric", "JobZoomRatio" },
            }),
            new KeyValuePair<string, string[][]>("IDS_TITLE_PAPER", new string[][]
            {
                new string[] { "UnitsGroup", "JobCustomPaperWidth", "JobCustomPaperLength", "JobUnits" },
                new string[] { "UnitsSingle", "JobCenterMarginWidth", "JobUnits" },
            }),
            new KeyValuePair<string, string[][]>("IDS_TITLE_JOBOWNER", new string[][]
            {
                new string[] { "JobOwnerName", "JobSpecifyJobOwnerName_User" },
                new string[] { "TextBox", "JobJobOwnerName_LoginName_User" },
                new string[] { "TextBox", "JobJobOwnerName_User" },
                new string[] { "Password", "JobJobOwnerNamePassword_User" },
                new string[] { "TextBox", "JobBillingID_User" },
                new string[] { "Password", "JobBillingIDPassword_User" },
                new string[] { "JobOwnerName", "JobSpecifyJobOwnerName_Admin" },
                new string[] { "TextBox", "JobJobOwnerName_LoginName_Admin" },
                new string[] { "TextBox", "JobJobOwnerName_Admin" },
                new string[] { "Password", "JobJobOwnerNamePassword_Admin" },
                new string[] { "TextBox", "JobBillingID_Admin" },
                new string[] { "Password", "JobBillingIDPassword_Admin" },
            }),
            new KeyValuePair<string, string[][]>("IDS_TITLE_LOCKEDPRINT", new string[][]
            {
                new string[] { "PickOne", "JobSecurePrint" },
                new string[] { "TextBox", "JobSecurePrintUserID" },
                new string[] { "Password", "JobSecurePrintPasscode" },
                new string[] { "TextBox", "JobRetrieveDocName" },
            }),
            new KeyValuePair<string, string[][]>("IDS_TITLE_WATERMARK", new string[][]
            {
                new string[] { "TextBox", "JobTextWatermarkText" },
                new string[] { "SystemFont", "JobTextWatermarkFont" },
                new string[] { "ChooseFile", "JobBitmapWatermarkFile" },
            }),
            new KeyValuePair<string, string[][]>("IDS_TITLE_ANNOTATION", new string[][]
            {
                new string[] { "PickOne", "JobAnnotation" },
                new string[] { "TextBox", "JobAnnotationHeader" },
                new string[] { "TextBox", "JobAnnotationFooter" },
                new string[] { "SystemFont", "JobAnnotationFont" },
            }),
            new KeyValuePair<string, string[][]>("IDS_TITLE_OTHERS", new string[][]
            {
                new string[] { "PickOne", "JobSeparatorSheet" },
                new string[] { "Separator", "JobSeparatorString" },
                new string[] { "Form", "JobNPDLFormFile" },
            }),
        };
        #endregion

        #region Constructor
        /// <summary>
        /// Lists each title (visible) followed by its contents (hidden). A content is listed when
        /// all its features exist and its first feature's DisplayUI is true; a title without
        /// contents is left out.
        /// </summary>
        public ListViewElementManager(PrintHelperManager printHelperManager)
        {
            this.ListViewElementList = new ObservableCollection<ListViewElement>();
            FeatureCollection featureCollection = printHelperManager.FeatureCollection;

            foreach (KeyValuePair<string, string[][]> titleLayout in Layout)
            {
                // The title text comes from the resource named by the layout key, in the
                // resources' current culture.
                ListViewElementTitle title = new ListViewElementTitle(Resources.ResourceManager.GetString(titleLayout.Key, Resources.Culture));

                foreach (string[] contentLayout in titleLayout.Value)
                {
                    // Skip(1) drops the template word, and the remaining keys keep their order.
                    // For example, {"UnitsGroup", "JobCustomPaperWidth", "JobCustomPaperLength",
                    // "JobUnits"} gives three features, which the template reads as Features[0],
                    // Features[1] and Features[2].
                    List<Feature> features = contentLayout.Skip(1).Select(key => featureCollection[key]).ToList();
                    // A null lookup counts as a missing feature, so the whole content is skipped.
                    // Only the first feature's DisplayUI decides visibility: "OptionDescription"
                    // is dropped when PageGraphicType is hidden, even if JobColorMode is shown.
                    // Every layout entry has at least one key, so features[0] exists here and in
                    // the content's constructor.
                    if (features.Contains(null) || !features[0].DisplayUI)
                    {
                        continue;
                    }

                    // The template word plus "Template" forms the DataTemplate key, e.g. "PickOne"
                    // becomes "PickOneTemplate".
                    title.Children.Add(new ListViewElementContent(title, contentLayout[0] + "Template", features));
                }

                // A title with no surviving contents is never added, so the list shows no empty
                // headers.
                if (title.Children.Count > 0)
                {
                    this.ListViewElementList.Add(title);
                    // Contents are added right after their title, so the list order is a title,
                    // its contents, then the next title, matching the layout table.
                    foreach (ListViewElement content in title.Children)
                    {
                        this.ListViewElementList.Add(content);
                    }
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Rows of the list in display order.
        /// </summary>
        public ObservableCollection<ListViewElement> ListViewElementList { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Expands the first title when it is collapsed.
        /// </summary>
        public void ExpandFirstTitle()
        {
            // OfType keeps collection order, so this is the first layout title that kept any
            // content, or null when the list is empty.
            ListViewElementTitle first = this.ListViewElementList.OfType<ListViewElementTitle>().FirstOrDefault();
            // ToggleCollapse flips the state, so calling it on an already expanded title would
            // collapse it; the check makes this call expand-only.
            if (first != null && !first.IsExpanded)
            {
                first.ToggleCollapse();
            }
        }

        /// <summary>
        /// Expands the title of the content when it is collapsed.
        /// </summary>
        public void Expand(ListViewElementContent content)
        {
            // This uses the same expand-only guard as ExpandFirstTitle. A null content or parent
            // does nothing.
            if (content != null && content.Parent != null && !content.Parent.IsExpanded)
            {
                // Expanding the parent makes every sibling content of that title visible, not just
                // the given one.
                content.Parent.ToggleCollapse();
            }
        }
        #endregion
    }
}
