/*
 * A WPF user control lets the user set a form file path by browsing for a file, by typing a path
 * and pressing Enter or leaving the box, or by picking an item from the editable combo box. Every
 * route ends in ProcessFilePath, which copies the path into the bound feature's StringValue and
 * DisplayStringValue. The control also answers three static NPDLFormInfo requests: whether a path
 * exists within the feature's RangeMax length, reading a file into a FormInfo structure, and
 * reporting the byte cached by that read. GetPaperCompatible returns whatever GetFormInfo last
 * stored, so it reflects a file only after GetFormInfo has read it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Samples.Printing.PrinterExtension.Properties;
using Microsoft.Win32;
using PrinterExtensionLibrary.AdditionalHelper;
using System.IO;

namespace PrinterExtension.Src.UsrCtrl
{
    /// <summary>
    /// Interaction logic for FeatureFormGroup.xaml
    /// </summary>
    public sealed partial class FeatureFormGroup : FeatureControlBase
    {
        #region Constructor
        public FeatureFormGroup()
        {
            // InitializeComponent must run first, because FileButton and EditableComboBox are
            // created by it and the next lines attach handlers to them.
            this.InitializeComponent();
            // With the control as its own DataContext, the XAML binds straight to the Feature
            // property.
            this.DataContext = this;

            this.FileButton.Click += this.button_Click;
            this.EditableComboBox.LostFocus += this.EditableComboBox_LostFocus;
            this.EditableComboBox.SelectionChanged += this.EditableComboBox_SelectionChanged;
            this.EditableComboBox.KeyDown += this.EditableComboBox_KeyDown;
            // Subscribes to static events, so every loaded instance of this control answers the
            // existence, header and compatibility requests. Unloaded leaves them, so a closed
            // dialog's control is released, and Loaded joins them again.
            NPDLFormInfo.ApplyCheckIsFileExist += this.IsFileExist;
            NPDLFormInfo.ApplyGetFormInfo += this.GetFormInfo;
            NPDLFormInfo.ApplyGetPaperCompatible += this.GetPaperCompatible;
            this.Loaded += this.FeatureFormGroup_Loaded;
            this.Unloaded += this.FeatureFormGroup_Unloaded;
        }
        #endregion

        #region DependencyProperty

        public Feature_NPDLFormInfo Feature
        {
            get
            {
                return this.GetValue(FeatureProperty) as Feature_NPDLFormInfo;
            }
            set
            {
                this.SetValue(FeatureProperty, value);
            }
        }

        /// <summary>
        /// The property is registered with type Feature, but the getter casts to
        /// Feature_NPDLFormInfo, so a feature of any other type reads as null and every handler
        /// here then does nothing.
        /// </summary>
        public static readonly DependencyProperty FeatureProperty = DependencyProperty.Register(
         "Feature", typeof(Feature), typeof(FeatureFormGroup),
                 new PropertyMetadata(null, OnFormFeatureSpecified));

        private static void OnFormFeatureSpecified(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeatureFormGroup usrCtrl = obj as FeatureFormGroup;
            // Only a non-empty StringValue is written back through ProcessFilePath, which makes
            // DisplayStringValue match it; an empty or null value leaves both as they are.
            if (usrCtrl.Feature != null && usrCtrl.Feature.StringValue != null && usrCtrl.Feature.StringValue != "")
            {
                usrCtrl.ProcessFilePath(usrCtrl.Feature.StringValue);
            }
        }
        #endregion

        #region Private Method 

        private void button_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            System.IO.Stream myStream = null;
            if (this.Feature != null)
            {
                if (!string.IsNullOrEmpty(this.Feature.StringValue))
                {
                    // The start folder is the stored path up to and including its last backslash,
                    // so "C:\forms\a.frm" gives "C:\forms\"; with no backslash, LastIndexOf
                    // returns -1 and Substring(0, 0) gives an empty string.
                    openFileDialog1.InitialDirectory = this.Feature.StringValue.Substring(0, this.Feature.StringValue.LastIndexOf("\\") + 1);
                }
                else
                {
                    openFileDialog1.InitialDirectory = "c:\\";
                }
            }

            openFileDialog1.Filter = Resources.IDS_FEATUREFORMGROUP_OPENFILEDIALOG;
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            string filePath;
            // ShowDialog returns a nullable bool, which is true only when the user confirms a
            // file.
            if ((bool)openFileDialog1.ShowDialog())
            {
                // The opened stream is never read; it is closed once the chosen path has been
                // stored.
                if ((myStream = openFileDialog1.OpenFile()) != null)
                {
                    filePath = openFileDialog1.FileName;
                    this.ProcessFilePath(filePath);

                    myStream.Close();
                }
            }
        }

        private void EditableComboBox_LostFocus(object sender, System.EventArgs e)
        {
            string filePath = this.EditableComboBox.Text.ToString();
            // LostFocus bubbles up from the combo box's inner text box, so the typed text is
            // stored only once focus has left the whole combo box.
            if (!this.EditableComboBox.IsKeyboardFocusWithin)
            {
                ProcessFilePath(filePath);
                // An empty path is still stored, and then the feature's error message is cleared.
                if (filePath == "" && this.Feature != null)
                {
                    this.Feature.ErrorMsg = null;
                }
            }
        }

        private void EditableComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and that case is skipped.
            if (this.EditableComboBox.SelectedIndex >= 0)
            {
                string filePath = this.EditableComboBox.SelectedItem as string;
                // Reselecting the path already stored causes no second write.
                if (this.Feature != null && filePath != this.Feature.StringValue)
                {
                    this.ProcessFilePath(filePath);
                }
            }
        }

        private void EditableComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter stores the typed text at once, without waiting for focus to leave.
            if (e.Key == Key.Return)
            {
                string filePath = this.EditableComboBox.Text.ToString();
                this.ProcessFilePath(filePath);
            }
        }

        private void ProcessFilePath(string filePath)
        {
            if (this.Feature != null)
            {
                this.Feature.StringValue = filePath;
                this.Feature.DisplayStringValue = filePath;
            }
        }

        /// <summary>
        /// Joins the static events again after an unload; leaving them first keeps one
        /// subscription.
        /// </summary>
        private void FeatureFormGroup_Loaded(object sender, RoutedEventArgs e)
        {
            this.FeatureFormGroup_Unloaded(sender, e);
            NPDLFormInfo.ApplyCheckIsFileExist += this.IsFileExist;
            NPDLFormInfo.ApplyGetFormInfo += this.GetFormInfo;
            NPDLFormInfo.ApplyGetPaperCompatible += this.GetPaperCompatible;
        }

        /// <summary>
        /// Leaves the static events, which would otherwise keep this control alive.
        /// </summary>
        private void FeatureFormGroup_Unloaded(object sender, RoutedEventArgs e)
        {
            NPDLFormInfo.ApplyCheckIsFileExist -= this.IsFileExist;
            NPDLFormInfo.ApplyGetFormInfo -= this.GetFormInfo;
            NPDLFormInfo.ApplyGetPaperCompatible -= this.GetPaperCompatible;
        }

        private void IsFileExist(object sender, CheckIsFileExistEventArgs e)
        {
            if (this.Feature != null)
            {
                // A path longer than the feature's RangeMax counts as missing even when the file
                // exists; with no feature bound, IsFileExist keeps whatever the caller set.
                if (!System.IO.File.Exists(e.FilePath) || e.FilePath.Length > this.Feature.RangeMax)
                {
                    e.IsFileExist = false;
                }
                else
                {
                    e.IsFileExist = true;
                }
            }
        }

        private void GetFormInfo(object sender, GetFormInfoEventArgs e)
        {
            FileInfo fileInfo = new FileInfo(e.Path);
            long fileSize = fileInfo.Length;
            // The whole file is read into a buffer the size of the file, and that length is cast
            // to int for Read.
            FileStream fileStream = new FileStream(e.Path, FileMode.Open,
                FileAccess.Read);
            byte[] mybyte = new byte[fileSize];
            fileStream.Read(mybyte, 0, (int)fileSize);
            fileStream.Close();
            // Byte 217 holds the paper compatibility flag; files of 217 bytes or fewer have none
            // and read as 0.
            paperCompatible = 0;
            if (fileSize > 217)
            {
                paperCompatible = mybyte[217];
            }
            // The full buffer, not just the cached byte, is mapped onto the FormInfo structure.
            e.FormInfo = Utilities.ByteToStructure<FormInfo>(mybyte);
        }

        private void GetPaperCompatible(object sender, GetPaperCompatibleEventArgs e)
        {
            // Before this instance's first GetFormInfo call, the value is the field's initial 0.
            e.PaperCompatible = paperCompatible;
        }
        #endregion

        #region Private Attribute
        /// <summary>
        /// Written by GetFormInfo and read by GetPaperCompatible, it carries state from one request
        /// to the next.
        /// </summary>
        private byte paperCompatible = 0;
        #endregion
    }
}
