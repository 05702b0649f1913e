using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrinterExtension.Src.UsrCtrl
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml: a decimal value typed in a text box or stepped
    /// by Increment with the two buttons, and kept within Minimum..Maximum.
    /// </summary>
    public partial class NumericUpDown : UserControl
    {
        #region Constructor

        /// <summary>
        /// The buttons and the arrow keys step the value; Enter or leaving the text box takes the
        /// typed text.
        /// </summary>
        public NumericUpDown()
        {
            this.InitializeComponent();

            this.upButton.Click += (sender, e) => this.Step(this.Increment);
            this.downButton.Click += (sender, e) => this.Step(-this.Increment);
            this.valueTextBox.LostFocus += (sender, e) => this.CommitText();
            this.valueTextBox.PreviewKeyDown += this.valueTextBox_PreviewKeyDown;

            this.ShowValue();
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The value; binds two-way by default and is coerced into Minimum..Maximum.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0M, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceToRange));

        public decimal Value
        {
            get { return (decimal)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The lowest value. Until it is set, no lower bound applies.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(decimal), typeof(NumericUpDown),
            new PropertyMetadata(decimal.MinValue, OnRangeChanged));

        public decimal Minimum
        {
            get { return (decimal)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// The highest value. Until it is set, no upper bound applies.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(decimal), typeof(NumericUpDown),
            new PropertyMetadata(decimal.MaxValue, OnRangeChanged));

        public decimal Maximum
        {
            get { return (decimal)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// The step of the up and down buttons.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(decimal), typeof(NumericUpDown),
            new PropertyMetadata(1M));

        public decimal Increment
        {
            get { return (decimal)this.GetValue(IncrementProperty); }
            set { this.SetValue(IncrementProperty, value); }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as NumericUpDown).ShowValue();
        }

        /// <summary>
        /// Keeps the value within Minimum..Maximum. When the bounds cross, Minimum wins.
        /// </summary>
        private static object CoerceToRange(DependencyObject obj, object baseValue)
        {
            NumericUpDown control = obj as NumericUpDown;
            decimal value = (decimal)baseValue;

            if (value > control.Maximum)
            {
                value = control.Maximum;
            }
            if (value < control.Minimum)
            {
                value = control.Minimum;
            }

            return value;
        }

        /// <summary>
        /// A new bound coerces the value again from the value last given, so a value set before
        /// its bounds is kept once they allow it.
        /// </summary>
        private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            obj.CoerceValue(ValueProperty);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the step to the value and keeps the result within the bounds.
        /// </summary>
        private void Step(decimal step)
        {
            this.CommitText();

            decimal value = this.Value;
            if (step > 0 && value > this.Maximum - step)
            {
                value = this.Maximum;
            }
            else if (step < 0 && value < this.Minimum - step)
            {
                value = this.Minimum;
            }
            else
            {
                value += step;
            }

            this.Value = value;
        }

        /// <summary>
        /// Takes the typed text as the value. Text that is not a number shows the value again.
        /// </summary>
        private void CommitText()
        {
            decimal typed;

            if (decimal.TryParse(this.valueTextBox.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out typed))
            {
                this.Value = typed;
            }

            // The coerced value may equal the old one, which raises no change, so the text is set
            // here as well.
            this.ShowValue();
        }

        private void ShowValue()
        {
            this.valueTextBox.Text = this.Value.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Enter takes the typed text; the arrow keys step like the buttons.
        /// </summary>
        private void valueTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.CommitText();
            }
            else if (e.Key == Key.Up)
            {
                this.Step(this.Increment);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                this.Step(-this.Increment);
                e.Handled = true;
            }
        }

        #endregion
    }
}
