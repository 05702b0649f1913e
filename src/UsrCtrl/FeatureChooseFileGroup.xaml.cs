/*
 * A WPF user control that edits the file path held by a bound Feature_FilePath, using an editable
 * combo box and a browse button. The browse dialog, leaving the box, picking an item and pressing
 * Enter each hand the path to ProcessFilePath. ProcessFilePath writes the same text into the
 * feature's StringValue and DisplayStringValue. Assigning the Feature property sends a non-empty
 * stored path through the same method. The control also answers BitmapWatermark's static
 * file-existence check, and limits the typed path to the feature's RangeMax.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using PrinterExtensionLibrary.AdditionalHelper;

using Microsoft.Samples.Printing.PrinterExtension.Properties;

namespace PrinterExtension.Src.UsrCtrl
{
    /// <summary>
    /// Interaction logic for FeatureChooseFileGroup.xaml
    /// </summary>
    public sealed partial class FeatureChooseFileGroup : FeatureControlBase
    {
        #region Properties

        /// <summary>
        /// Registered with type Feature, but the getter casts with as, so a value that is not a
        /// Feature_FilePath reads as null and every handler treats it as unset.
        /// </summary>
        public static readonly DependencyProperty FeatureProperty = DependencyProperty.Register("Feature", typeof(Feature),
                                                                                 typeof(FeatureChooseFileGroup),
                                                                                 new PropertyMetadata(null, OnBMPFilePathSpecified));
        public Feature_FilePath Feature
        {
            get { return GetValue(FeatureProperty) as Feature_FilePath; }
            set { SetValue(FeatureProperty, value); }
        }

        private static void OnBMPFilePathSpecified(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FeatureChooseFileGroup usrCtrl = obj as FeatureChooseFileGroup;
            if (usrCtrl.Feature != null)
            {
                // A null or empty stored path is skipped. Any other path is written back through
                // ProcessFilePath, so DisplayStringValue matches StringValue as soon as a feature
                // is bound.
                if (usrCtrl.Feature.StringValue != null && usrCtrl.Feature.StringValue != "")
                    usrCtrl.ProcessFilePath(usrCtrl.Feature.StringValue);
            }
        }

        #endregion

        public FeatureChooseFileGroup()
        {
            InitializeComponent();

            // The Bindings are defined in xaml file.
            this.DataContext = this;

            // Each of these four handlers stores the path through ProcessFilePath.
            FileButton.Click += button_Click;
            EditableComboBox.LostFocus += EditableComboBox_LostFocus;
            EditableComboBox.SelectionChanged += EditableComboBox_SelectionChanged;
            EditableComboBox.KeyDown += EditableComboBox_KeyDown;
            // Answers the existence check raised by BitmapWatermark; this control's bound feature
            // decides the result. Unloaded leaves the static event, so a closed dialog's control
            // is released, and Loaded joins it again.
            BitmapWatermark.CheckIsFileExist += this.IsFileExist;
            this.Loaded += this.FeatureChooseFileGroup_Loaded;
            this.Unloaded += this.FeatureChooseFileGroup_Unloaded;
        }

        /// <summary>
        /// Joins the static event again after an unload; leaving it first keeps one subscription.
        /// </summary>
        private void FeatureChooseFileGroup_Loaded(object sender, RoutedEventArgs e)
        {
            BitmapWatermark.CheckIsFileExist -= this.IsFileExist;
            BitmapWatermark.CheckIsFileExist += this.IsFileExist;
        }

        /// <summary>
        /// Leaves the static event, which would otherwise keep this control alive.
        /// </summary>
        private void FeatureChooseFileGroup_Unloaded(object sender, RoutedEventArgs e)
        {
            BitmapWatermark.CheckIsFileExist -= this.IsFileExist;
        }

        private void button_Click(object sender, EventArgs e)
        {
            OpenFileDialog myOpenFileDialog = new OpenFileDialog();
            Stream myStream = null;
            
            // With no bound feature, InitialDirectory is left unset and the dialog chooses its own
            // starting folder.
            if (this.Feature != null)
            {
                // LastIndexOf returns -1 when there is no backslash, so Substring(0, 0) gives an
                // empty directory instead of throwing. For example, "C:\img\a.bmp" gives
                // "C:\img\". A null path starts at the drive root like an empty one.
                if (!string.IsNullOrEmpty(this.Feature.StringValue))
                    myOpenFileDialog.InitialDirectory = this.Feature.StringValue.Substring(0, this.Feature.StringValue.LastIndexOf("\\") + 1);
                else
                    myOpenFileDialog.InitialDirectory = "c:\\";
            }

            myOpenFileDialog.Filter = Resources.IDS_FEATUREUNITSCHOOSEGROUP_OPENFILEDIALOG;

            // FilterIndex is 1-based, so this selects the first filter in the resource string.
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            myOpenFileDialog.FilterIndex = 1;
            myOpenFileDialog.RestoreDirectory = true;

            if (myOpenFileDialog.ShowDialog() ?? false)
            {
                // The stream only opens the chosen file. Its contents are never read, and it is
                // closed after the path is stored.
                if ((myStream = myOpenFileDialog.OpenFile()) != null)
                {
                    string filePath = myOpenFileDialog.FileName;
                    this.ProcessFilePath(filePath);
                    myStream.Close();
                }
            }
        }

        private void EditableComboBox_LostFocus(object sender, EventArgs e)
        {
            string filePath = EditableComboBox.Text.ToString();
            // LostFocus is a routed event, so it also arrives when focus moves from the inner text
            // box to another part of the combo box. The path is stored only once focus has left
            // the whole control.
            if (EditableComboBox.IsKeyboardFocusWithin == false)
            {
                ProcessFilePath(filePath);
            }
        }

        private void EditableComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing in the list is selected, for example while text is
            // being typed.
            if (EditableComboBox.SelectedIndex >= 0)
            {
                string filePath = EditableComboBox.SelectedItem as string;
                // Choosing the path that is already stored does not write it again.
                if (this.Feature != null && filePath != this.Feature.StringValue)
                    ProcessFilePath(filePath);
            }
        }

        private void EditableComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter stores the typed text without the user having to leave the box.
            if (e.Key == Key.Return)
            {
                string filePath = EditableComboBox.Text.ToString();
                ProcessFilePath(filePath);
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

        private void IsFileExist(object sender, CheckIsFileExistEventArgs e)
        {
            if (this.Feature != null)
            {
                // The result is false if the file is missing or the path is longer than RangeMax.
                // For example, with RangeMax 10, "C:\a\bb.bmp" (11 characters) fails even if it
                // exists. Each subscribed control with a feature overwrites e.IsFileExist, so the
                // last of them to run decides.
                if (File.Exists(e.FilePath) == false || e.FilePath.Length > Feature.RangeMax)
                    e.IsFileExist = false;
                else
                    e.IsFileExist = true;
            }
        }

        private void EditableComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cbo = sender as ComboBox;

            if (cbo != null)
            {
                // PART_EditableTextBox is the named template part of an editable ComboBox. By
                // Loaded the template has been applied, so FindName can find it.
                TextBox txtBox = cbo.Template.FindName("PART_EditableTextBox", cbo) as TextBox;
                
                if (txtBox != null)
                    if (this.Feature != null)
                        txtBox.MaxLength = this.Feature.RangeMax; // Set the max length
            }
        }
    }
}
