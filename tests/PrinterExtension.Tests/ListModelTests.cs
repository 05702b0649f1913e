/*
 * Tests of the settings list that ListViewElementManager builds over the features: which title and
 * content rows appear, their depth, visibility and templates, expanding and collapsing, and
 * finding an invalid feature. OpenList opens the queue with a chosen source application and
 * administrator flag, creates AccountingUIDisplay and then the list. Some tests edit the
 * capabilities file before opening to change which rows can appear.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Properties;
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The rows of the settings list: what is listed, expanding and collapsing, validation.
    /// </summary>
    public sealed class ListModelTests : IDisposable
    {
        private readonly SampleQueue queue = new SampleQueue();

        public void Dispose()
        {
            this.queue.Dispose();
        }

        /// <summary>
        /// Opens the queue as the window does, with AccountingUIDisplay over the flags.
        /// </summary>
        private ListViewElementManager OpenList(string sourceApplication, bool isAdministrators)
        {
            // The source application reaches the driver event through an environment variable, and
            // IsAppOpen then decides whether the call comes from an application.
            PrintHelperManager manager = this.queue.Open(sourceApplication);
            bool isAppFrom = Utilities.IsAppOpen(this.queue.DriverEvent.SourceApplication);
            new AccountingUIDisplay(manager.FeatureCollection, manager.PropBagHelper, isAdministrators, isAppFrom);
            return new ListViewElementManager(manager);
        }

        private static ListViewElementTitle Title(ListViewElementManager list, string titleName)
        {
            // Single throws if there is no title of that name or more than one, which fails the
            // test.
            return list.ListViewElementList.OfType<ListViewElementTitle>().Single(t => t.TitleName == titleName);
        }

        [Fact]
        public void AdministratorFromThePrintersFolderGetsEveryRow()
        {
            // This path does not count as an application, so the administrator sees every row.
            ListViewElementManager list = this.OpenList(@"C:\Windows\explorer.exe", true);

            Assert.Equal(
                new[] { Resources.IDS_TITLE_BASIC, Resources.IDS_TITLE_PAPER, Resources.IDS_TITLE_JOBOWNER, Resources.IDS_TITLE_LOCKEDPRINT, Resources.IDS_TITLE_WATERMARK, Resources.IDS_TITLE_ANNOTATION, Resources.IDS_TITLE_OTHERS },
                list.ListViewElementList.OfType<ListViewElementTitle>().Select(t => t.TitleName));
            // 38 rows in total: the seven titles and 31 content rows.
            Assert.Equal(38, list.ListViewElementList.Count);
            Assert.All(list.ListViewElementList.OfType<ListViewElementTitle>(), t => Assert.True(t.IsVisible && t.Depth == 0 && t.TemplateName == "TitleTemplate"));
            // Contents start hidden at depth 1, and each one appears in its parent's Children
            // list.
            Assert.All(list.ListViewElementList.OfType<ListViewElementContent>(), c => Assert.True(!c.IsVisible && c.Depth == 1 && c.Parent.Children.Contains(c)));

            // The first paper row groups width, length and units under one template and takes its
            // title from the first feature.
            ListViewElementContent units = (ListViewElementContent)Title(list, Resources.IDS_TITLE_PAPER).Children[0];
            Assert.Equal("UnitsGroupTemplate", units.TemplateName);
            Assert.Equal(new[] { "JobCustomPaperWidth", "JobCustomPaperLength", "JobUnits" }, units.Features.Select(f => f.FeatureName));
            Assert.Equal(units.Features[0].DisplayName, units.TitleName);

            ListViewElementTitle owner = Title(list, Resources.IDS_TITLE_JOBOWNER);
            // The job-owner title has 12 rows, and the administrator's specify row is at index 6.
            Assert.Equal(12, owner.Children.Count);
            Assert.Equal("JobSpecifyJobOwnerName_Admin", ((ListViewElementContent)owner.Children[6]).Features[0].FeatureName);
        }

        [Fact]
        public void UserFromAnApplicationGetsNoAdministratorRowsAndNoEmptyTitle()
        {
            // Without JobUnits neither content of the paper title can be shown.
            string capabilities = Path.Combine(this.queue.Folder, "PrintCapabilities.xml");
            XDocument document = XDocument.Load(capabilities);
            // The JobUnits element is removed from the capabilities before Open, so the paper rows
            // cannot be built.
            document.Root.Elements().Where(e => (string)e.Attribute("name") == "ns0000:JobUnits").Remove();
            document.Save(capabilities);

            ListViewElementManager list = this.OpenList(@"C:\Program Files\Office\WINWORD.EXE", false);

            // A title with no rows is left out, which leaves six titles.
            Assert.DoesNotContain(list.ListViewElementList, e => e.TitleName == Resources.IDS_TITLE_PAPER);
            Assert.Equal(6, list.ListViewElementList.OfType<ListViewElementTitle>().Count());
            // Only the six user rows remain under job owner, in this order.
            Assert.Equal(
                new[] { "JobSpecifyJobOwnerName_User", "JobJobOwnerName_LoginName_User", "JobJobOwnerName_User", "JobJobOwnerNamePassword_User", "JobBillingID_User", "JobBillingIDPassword_User" },
                Title(list, Resources.IDS_TITLE_JOBOWNER).Children.Cast<ListViewElementContent>().Select(c => c.Features[0].FeatureName));
        }

        [Fact]
        public void TitlesShowAndHideTheirContents()
        {
            ListViewElementManager list = this.OpenList(string.Empty, false);
            ListViewElementTitle basic = Title(list, Resources.IDS_TITLE_BASIC);
            ListViewElementTitle others = Title(list, Resources.IDS_TITLE_OTHERS);

            // Only the first title opens; the other titles' rows stay hidden.
            list.ExpandFirstTitle();
            Assert.True(basic.IsExpanded);
            Assert.All(basic.Children, c => Assert.True(c.IsVisible));
            Assert.All(others.Children, c => Assert.False(c.IsVisible));

            basic.ToggleCollapse();
            Assert.False(basic.IsExpanded);
            Assert.All(basic.Children, c => Assert.False(c.IsVisible));

            ListViewElementContent form = (ListViewElementContent)others.Children[2];
            // Expanding a row opens its parent title. A second Expand keeps it open instead of
            // toggling it closed.
            list.Expand(form);
            list.Expand(form);
            Assert.True(others.IsExpanded);
            Assert.True(form.IsVisible);
        }

        [Fact]
        public void TooShortPasscodeIsTheInvalidFeature()
        {
            ListViewElementManager list = this.OpenList(string.Empty, false);
            ListViewElementContent passcode = list.ListViewElementList.OfType<ListViewElementContent>().Single(c => c.Features[0].FeatureName == "JobSecurePrintPasscode");
            Feature_String feature = (Feature_String)passcode.Features[0];

            // Two digits are rejected, so the row reports this feature as the invalid one and an
            // error message is set.
            feature.StringValue = Utilities.Base64Code("12");
            Assert.Same(feature, passcode.GetInvalidFeature());
            Assert.NotNull(feature.ErrorMsg);

            // Four digits pass, and both the invalid feature and the message go back to null.
            feature.StringValue = Utilities.Base64Code("1234");
            Assert.Null(passcode.GetInvalidFeature());
            Assert.Null(feature.ErrorMsg);
        }
    }
}
