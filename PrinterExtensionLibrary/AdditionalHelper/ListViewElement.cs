using System.Collections.Generic;
using System.ComponentModel;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// One row of the settings list: a title or a content. TemplateName names the DataTemplate
    /// that shows the row.
    /// </summary>
    public abstract class ListViewElement : INotifyPropertyChanged
    {
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Properties
        private string titleName;
        private int depth;
        private string templateName;
        private bool isVisible;

        /// <summary>
        /// Text of the row, also its automation name.
        /// </summary>
        public string TitleName
        {
            get { return this.titleName; }
            internal set
            {
                this.titleName = value;
                this.OnPropertyChanged("TitleName");
            }
        }

        /// <summary>
        /// 0 for a title, 1 for a content.
        /// </summary>
        public int Depth
        {
            get { return this.depth; }
            internal set
            {
                this.depth = value;
                this.OnPropertyChanged("Depth");
            }
        }

        /// <summary>
        /// Key of the DataTemplate of the row.
        /// </summary>
        public string TemplateName
        {
            get { return this.templateName; }
            internal set
            {
                this.templateName = value;
                this.OnPropertyChanged("TemplateName");
            }
        }

        /// <summary>
        /// Whether the row is shown; a content is shown while its title is expanded.
        /// </summary>
        public bool IsVisible
        {
            get { return this.isVisible; }
            internal set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.OnPropertyChanged("IsVisible");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A title row that shows or hides its contents.
    /// </summary>
    public class ListViewElementTitle : ListViewElement
    {
        private bool isExpanded;

        /// <summary>
        /// Creates a visible, collapsed title of depth 0.
        /// </summary>
        internal ListViewElementTitle(string titleName)
        {
            this.TitleName = titleName;
            this.Depth = 0;
            this.TemplateName = "TitleTemplate";
            this.IsVisible = true;
            this.Children = new List<ListViewElement>();
        }

        /// <summary>
        /// Rows under the title, in list order.
        /// </summary>
        public List<ListViewElement> Children { get; private set; }

        /// <summary>
        /// Whether the contents are shown.
        /// </summary>
        public bool IsExpanded
        {
            get { return this.isExpanded; }
            private set
            {
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Flips IsExpanded and shows or hides the children to match.
        /// </summary>
        public void ToggleCollapse()
        {
            this.IsExpanded = !this.IsExpanded;

            foreach (ListViewElement child in this.Children)
            {
                child.IsVisible = this.IsExpanded;
            }
        }
    }

    /// <summary>
    /// A content row: one control over one or more features.
    /// </summary>
    public class ListViewElementContent : ListViewElement
    {
        /// <summary>
        /// Creates a hidden content of depth 1, named after its first feature.
        /// </summary>
        internal ListViewElementContent(ListViewElementTitle parent, string templateName, List<Feature> features)
        {
            this.Parent = parent;
            this.Features = features;
            this.TitleName = features[0].DisplayName;
            this.Depth = 1;
            this.TemplateName = templateName;
            this.IsVisible = false;
        }

        /// <summary>
        /// Features of the control, in the order its template binds them (Features[0], ...).
        /// </summary>
        public List<Feature> Features { get; private set; }

        /// <summary>
        /// Title the content belongs to.
        /// </summary>
        public ListViewElementTitle Parent { get; private set; }

        /// <summary>
        /// Checks every feature (each sets or clears its ErrorMsg) and gives the first that is not
        /// valid, or null.
        /// </summary>
        public Feature GetInvalidFeature()
        {
            Feature invalid = null;

            foreach (Feature feature in this.Features)
            {
                if (!feature.IsValid() && invalid == null)
                {
                    invalid = feature;
                }
            }

            return invalid;
        }
    }
}
