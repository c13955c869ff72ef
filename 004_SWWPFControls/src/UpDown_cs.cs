/*
 * Implements a numeric entry control: TB holds the text, and the Up/Down buttons, arrow keys and
 * mouse wheel step the number by a power of ten chosen from the caret's position relative to the
 * decimal separator. TB_PreviewTextInput filters typed characters by ValueType. Each text change
 * is normalised, parsed, checked against MinValue and MaxValue, reported through ValueChangedEvent
 * and shown by swapping TB's background and tooltip. TB_SelectionChanged keeps LastPos current and
 * InkValue reads and rewrites it, with noSelectionChange stopping InkValue's own caret moves from
 * overwriting it. Focus handlers record OldText and the brush to restore.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SW_WPF_Controls
{
    public partial class UpDown : UserControl
    {
        /// <summary>
        /// Text as of the last text change or focus gain; TB_TextChanged parses it to fill OldValue
        /// of the event, which is NaN when it does not parse.
        /// </summary>
        private string OldText = "";
        /// <summary>
        /// Result of the last range check; false until TB_TextChanged has run once, and exposed
        /// through ValueInRange.
        /// </summary>
        private bool valueInRange = false;
        /// <summary>
        /// True while InkValue rewrites the text and caret, so TB_SelectionChanged does not
        /// overwrite LastPos with the intermediate caret positions.
        /// </summary>
        private bool noSelectionChange = false;
        /// <summary>
        /// Separator index minus caret end: 1 means the caret sits one digit left of the separator,
        /// and -2 means two characters right of it. InkValue turns this into the step size.
        /// </summary>
        private int LastPos = 0;
        /// <summary>
        /// Set in TB_GotFocus and cleared by the next key-up, so TB_PreviewKeyUp checks only the
        /// first key-up after focus arrives.
        /// </summary>
        private bool HasGotFocus = false;
        /// <summary>
        /// Occurrs after the value of the control has changed
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChangedEvent;
        /// <summary>
        /// Method that invokes the ValueChangedEvent
        /// </summary>
        protected virtual void OnValueChangedEvent(ValueChangedEventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            EventHandler<ValueChangedEventArgs> handler = ValueChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Background restored whenever the text is back in range; refreshed in TB_GotFocus.
        /// </summary>
        private System.Windows.Media.Brush BackgroundDefaultBrush = System.Windows.Media.Brushes.White;
        /// <summary>
        /// Contructor of UpDown control
        /// </summary>
        public UpDown()
        {
            // Reading TB.Background below needs InitializeComponent to have run first.
            InitializeComponent();
            /* Capture the default background brush of the text box
             * background will be restored when the value is added again
             * and no longer out of range
             */
            BackgroundDefaultBrush = this.TB.Background;
            // Lets the control itself take keyboard focus.
            this.Focusable = true;
        }
        #region Properties
        /// <summary>
        /// Ändert die Breite des leeren Labelstreifens
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double LabelWidth
        {
            get { return (double)GetValue(LabelWidthProperty); }
            set { SetValue(LabelWidthProperty, value); }
        }
        /// <summary>
        /// Ändert die Breite des Wertefelds
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double ValueWidth
        {
            get { return (double)GetValue(ValueWidthProperty); }
            set { SetValue(ValueWidthProperty, value); }
        }
        /// <summary>
        /// Ändert die Breite der Unit-Texbox
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double UnitWidth
        {
            get { return (double)GetValue(UnitWidthProperty); }
            set { SetValue(UnitWidthProperty, value); }
        }
        /// <summary>
        /// Ändert die Breite der Up- und Down-Buttons
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }
        /// <summary>
        /// Ändert den ValueTyp - unterstützt Int, UInt und Double
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public ValueType ValueType
        {
            get { return (ValueType)GetValue(ValueTypeProperty); }
            set { SetValue(ValueTypeProperty, value); }
        }
        /// <summary>
        /// Ändert den Labeltext
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }
        /// <summary>
        /// Ändert den Einheitentext
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public string UnitText
        {
            get { return (string)GetValue(UnitTextProperty); }
            set { SetValue(UnitTextProperty, value); }
        }
        /// <summary>
        /// Ändert den Value-Parameter
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Ändert den MinValue-Parameter
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        /// <summary>
        /// Ändert den MaxValue-Parameter
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        /// <summary>
        /// Ändert das Format des Wertfelds
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }
        /// <summary>
        /// Ändert die FontFamilie des Wertfeldes
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.Media.FontFamily ValueFontFamily
        {
            get { return (System.Windows.Media.FontFamily)GetValue(ValueFontFamilyProperty); }
            set { SetValue(ValueFontFamilyProperty, value); }
        }
        /// <summary>
        /// Ändert die FontSize des Wertfeldes
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public double ValueFontSize
        {
            get { return (double)GetValue(ValueFontSizeProperty); }
            set { SetValue(ValueFontSizeProperty, value); }
        }
        /// <summary>
        /// Ändert den FontStyle des Wertfeldes
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.FontStyle ValueFontStyle
        {
            get { return (System.Windows.FontStyle)GetValue(ValueFontStyleProperty); }
            set { SetValue(ValueFontStyleProperty, value); }
        }
        /// <summary>
        /// Ändert die FontWeight des Wertfeldes
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.FontWeight ValueFontWeight
        {
            get { return (System.Windows.FontWeight)GetValue(ValueFontWeightProperty); }
            set { SetValue(ValueFontWeightProperty, value); }
        }
        /// <summary>
        /// Ändert die Foreground des Wertfeldes
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.Media.SolidColorBrush ValueFontBrush
        {
            get { return (System.Windows.Media.SolidColorBrush)GetValue(ValueFontBrushProperty); }
            set { SetValue(ValueFontBrushProperty, value); }
        }
        /// <summary>
        /// Sichtbarkeit der Up- und Down-Buttons
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.Visibility ButtonVisibility
        {
            get { return (System.Windows.Visibility)GetValue(ButtonVisibilityProperty); }
            set { SetValue(ButtonVisibilityProperty, value); }
        }
        /// <summary>
        /// Sichtbarkeit des Labelfelds
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.Visibility LabelVisibility
        {
            get { return (System.Windows.Visibility)GetValue(LabelVisibilityProperty); }
            set { SetValue(LabelVisibilityProperty, value); }
        }
        /// <summary>
        /// Sichtbarkeit des Einheitenfelds
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.Visibility UnitVisibility
        {
            get { return (System.Windows.Visibility)GetValue(UnitVisibilityProperty); }
            set { SetValue(UnitVisibilityProperty, value); }
        }
        /// <summary>
        /// Backgroundbrush, bei wenn der Wertefeldinhalt außerhalb des zulässigen Bereichs liegt
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public System.Windows.Media.Brush BackgroundBrushWhenError
        {
            get { return (System.Windows.Media.Brush)GetValue(BackgroundBrushWhenErrorProperty); }
            set { SetValue(BackgroundBrushWhenErrorProperty, value); }
        }
        /// <summary>
        /// Tooltip, wenn der Wert außerhalb des zulässigen Bereichs liegt
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public string TooltipWhenError
        {
            get { return (string)GetValue(ErrorHintTextProperty); }
            set { SetValue(ErrorHintTextProperty, value); }
        }
        /// <summary>
        /// Tooltip, wenn der Wert im zulässigen Bereich liegt
        /// </summary>
        [System.ComponentModel.Category("UpDown")]
        public string TooltipWhenOK
        {
            get { return (string)GetValue(TooltipWhenOKProperty); }
            set { SetValue(TooltipWhenOKProperty, value); }
        }

        #endregion
        #region Dependency Properties

        public static readonly DependencyProperty LabelWidthProperty = DependencyProperty.Register("LabelWidth", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(100.0));
        public static readonly DependencyProperty ValueWidthProperty = DependencyProperty.Register("ValueWidth", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(90.0));
        public static readonly DependencyProperty UnitWidthProperty = DependencyProperty.Register("UnitWidth", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(double.NaN));
        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register("ButtonWidth", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(20.0));
        /// <summary>
        /// With the Double default, SetMinMaxAndFormat picks F2 when Format is empty, and
        /// TB_PreviewTextInput also allows separators.
        /// </summary>
        public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.Register("ValueType", typeof(ValueType),
           typeof(UpDown), new UIPropertyMetadata(ValueType.Double));
        public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText", typeof(string),
           typeof(UpDown), new UIPropertyMetadata("Beschriftung"));
        public static readonly DependencyProperty UnitTextProperty = DependencyProperty.Register("UnitText", typeof(string),
           typeof(UpDown), new UIPropertyMetadata("Einheit"));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(0.0));
        /// <summary>
        /// Min and Max default to the full double range, so any finite number counts as in range
        /// until they are narrowed; SetMinMaxAndFormat narrows them for Int and UInt.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(double.MinValue));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(double.MaxValue));
        /// <summary>
        /// Empty means not yet chosen: SetMinMaxAndFormat replaces it on the first text change, and
        /// until then ToString with an empty format behaves like the general format.
        /// </summary>
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(string),
           typeof(UpDown), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty ValueFontFamilyProperty = DependencyProperty.Register("ValueFontFamily", typeof(System.Windows.Media.FontFamily),
           typeof(UpDown), new UIPropertyMetadata(new System.Windows.Media.FontFamily("Arial")));
        public static readonly DependencyProperty ValueFontSizeProperty = DependencyProperty.Register("ValueFontSize", typeof(double),
           typeof(UpDown), new UIPropertyMetadata(12.0));
        public static readonly DependencyProperty ValueFontStyleProperty = DependencyProperty.Register("ValueFontStyle", typeof(System.Windows.FontStyle),
           typeof(UpDown), new UIPropertyMetadata(System.Windows.FontStyles.Normal));
        public static readonly DependencyProperty ValueFontWeightProperty = DependencyProperty.Register("ValueFontWeight", typeof(System.Windows.FontWeight),
           typeof(UpDown), new UIPropertyMetadata(System.Windows.FontWeights.Normal));
        public static readonly DependencyProperty ValueFontBrushProperty = DependencyProperty.Register("ValueFontBrush", typeof(System.Windows.Media.SolidColorBrush),
           typeof(UpDown), new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black)));
        public static readonly DependencyProperty ButtonVisibilityProperty = DependencyProperty.Register("ButtonVisibility", typeof(System.Windows.Visibility),
           typeof(UpDown), new UIPropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty LabelVisibilityProperty = DependencyProperty.Register("LabelVisibility", typeof(System.Windows.Visibility),
           typeof(UpDown), new UIPropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty UnitVisibilityProperty = DependencyProperty.Register("UnitVisibility", typeof(System.Windows.Visibility),
           typeof(UpDown), new UIPropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty BackgroundBrushWhenErrorProperty = DependencyProperty.Register("BackgroundBrushWhenError", typeof(System.Windows.Media.Brush),
           typeof(UpDown), new UIPropertyMetadata(System.Windows.Media.Brushes.Pink));
        /// <summary>
        /// Backs TooltipWhenError under the registered name ErrorHintText; its {0} and {1} are
        /// filled with MinValue and MaxValue in TB_TextChanged, as are those of TooltipWhenOK.
        /// </summary>
        public static readonly DependencyProperty ErrorHintTextProperty = DependencyProperty.Register("ErrorHintText", typeof(string),
           typeof(UpDown), new UIPropertyMetadata("Der Wert liegt außerhalb des gültigen Bereichs von\n{0} bis {1}"));
        public static readonly DependencyProperty TooltipWhenOKProperty = DependencyProperty.Register("TooltipWhenOK", typeof(string),
           typeof(UpDown), new UIPropertyMetadata("Bitte geben Sie einen Wert im Bereich von\n{0} bis {1} ein!"));
        #endregion

        /// <summary>
        /// Gibt an ob der eingegeb Wert im zulässigen Bereich liegt
        /// </summary>
        public bool ValueInRange
        {
            // Computed from the text in TB_TextChanged, not from the Value property.
            get { return valueInRange; }
        }
        
        /// <summary>
        /// Verarbeitet Mousewheel-Events
        /// </summary>
        private void TB_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Math.Sign reduces any wheel delta to one step up or down per event; a zero delta
            // gives a zero step, which still reformats and clamps the text.
            InkValue(Math.Sign(e.Delta));
        }
        /// <summary>
        /// Inkrementiert oder dekremetiert den Wert im Wertefeld
        /// </summary>
        private void InkValue(double Step)
        {
            // Suppresses TB_SelectionChanged while the text and caret are rewritten below; cleared
            // again at the end.
            noSelectionChange = true;
            double NewVal = 0.0;
            double IncVal = 0.0;
            int currPos = 0;
            int commaPos = 0;
            // Text that does not parse resets the value to 0; currPos and commaPos then stay 0, so
            // LastPos becomes 0 and the next step is in ones.
            if (double.TryParse(TB.Text, out NewVal))
            {
                // Caret end and separator index are taken from the text before the change; a
                // missing separator counts as sitting after the last character.
                currPos = TB.SelectionStart + TB.SelectionLength;
                commaPos = TB.Text.IndexOf(SWTOOLS.swtools.GetDecimalTrenner());
                if (commaPos < 0) commaPos = TB.Text.Length;
                // The digit just left of the caret is stepped. With "12.34": caret at 1 gives
                // LastPos 1 and a step of 10; caret at 2 or 3 (either side of the separator) gives
                // 1; caret at 4 gives LastPos -2 and 10^-1 = 0.1.
                if (LastPos >= 0)
                {
                    IncVal = Math.Pow(10, LastPos) * Step; // 10 hoch LastPos -> LastPos ist positiv 
                }
                else
                {
                    IncVal = Math.Pow(10, LastPos + 1) * Step; // 10 hoch (LastPos+1) -> LastPos ist negativ
                }
                // A step that would change the sign stops at 0 instead: -0.5 plus 1 gives 0, not
                // 0.5. Only after that are MinValue and MaxValue applied, clamping the result
                // rather than rejecting the step.
                if ((NewVal < 0 && NewVal + IncVal > 0) || (NewVal > 0 && NewVal + IncVal < 0))
                {
                    // darf nicht über den 0 gehen
                    NewVal = 0;
                }
                else if (NewVal + IncVal < this.MinValue)
                {
                    NewVal = this.MinValue;
                }
                else if (NewVal + IncVal > this.MaxValue)
                {
                    NewVal = this.MaxValue;
                }
                else
                {
                    NewVal = NewVal + IncVal;
                }
            }
            else
            {
                NewVal = 0;
            }
            TB.Text = NewVal.ToString(this.Format);
            // LastPos is taken from the old text's positions so the caret keeps its distance from
            // the separator: in "9.50" with the caret after 9, LastPos is 0; after stepping to
            // "10.50" the separator is at 2 and the caret goes to 2, after "10".
            LastPos = commaPos - currPos;
            // Formatting can change the number of integer digits, so the separator is looked up
            // again in the new text.
            commaPos = TB.Text.IndexOf(SWTOOLS.swtools.GetDecimalTrenner());
            if (commaPos < 0) commaPos = TB.Text.Length;
            int newSelIndex = commaPos - LastPos;
            // If the new text has fewer integer digits than LastPos needs, the caret is clamped to
            // the start.
            if (newSelIndex < 0) newSelIndex = 0;
            TB.Select(newSelIndex, 0);
            noSelectionChange = false;
        }
        /// <summary>
        /// Verarbeitet den Click auf den Up-Button
        /// </summary>
        private void bUp_Click(object sender, RoutedEventArgs e)
        {
            // Steps by +1 times the power of ten given by LastPos, then gives focus back to TB.
            InkValue(1);
            TB.Focus();
        }
        /// <summary>
        /// Verarbeitet den Click auf den Down-Button
        /// </summary>
        private void bDown_Click(object sender, RoutedEventArgs e)
        {
            InkValue(-1);
            TB.Focus();
        }
        /// <summary>
        /// Verarbeitet PreviewKeyDown-Events
        /// Der Zweck dieses Events ist es, die die Cusor-Up und 
        /// Cursor-Down-Tasten abzufangen, um die dazugehörenden Events auszuführen
        /// </summary>
        private void TB_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // e.Handled is not set, so after the step the key still goes on to its normal
            // handling.
            if (e.Key == System.Windows.Input.Key.Up)
            {
                InkValue(1);
            }
            else if (e.Key == System.Windows.Input.Key.Down)
            {
                InkValue(-1);
            }
        }
        /// <summary>
        /// Parses by ValueType and returns false on failure, with Value set to NaN.
        /// Double.CompareTo treats NaN as equal to NaN, so the comparison is 0 exactly when Value
        /// is NaN, and text that parses to NaN also counts as failure.
        /// </summary>
        private bool ValueTryParse(string s, out double Value)
        {
            switch (ValueType)
            {
                case ValueType.Int:
                    int IntVal;
                    // Int and UInt text goes through the integer parsers, so "1.5" or digits
                    // beyond the type's range are not accepted even though Value is a double.
                    Value = int.TryParse(s, out IntVal) ? IntVal : Double.NaN;
                    return Value.CompareTo(Double.NaN) != 0;
                case ValueType.UInt:
                    uint UIntVal;
                    Value = uint.TryParse(s, out UIntVal) ? UIntVal : Double.NaN;
                    return Value.CompareTo(Double.NaN) != 0;
                default:
                    double DoubleVal;
                    Value = double.TryParse(s, out DoubleVal) ? DoubleVal : Double.NaN;
                    return Value.CompareTo(Double.NaN) != 0;
            }
        }
        private void TB_TextChanged(object sender, TextChangedEventArgs e)
        {
            double oldValue, newValue;
            string DecimalTrenner = SWTOOLS.swtools.GetDecimalTrenner().ToString();
            // Must run before the range check below because it can narrow MinValue and MaxValue;
            // for example, a UInt control with MinValue -5 is raised to 0.
            SetMinMaxAndFormat();           // Min-und Max-Werte festlegen
            TextBox sen = (TextBox)sender;
            // Alten Wert auslesen
            ValueTryParse(OldText, out oldValue);
            // Assigning Text below moves the caret, so its position is saved first and restored
            // after normalising.
            int cursorPos = sen.SelectionStart;
            // Both ',' and '.' become the separator from GetDecimalTrenner, so either key works;
            // spaces are then removed.
            sen.Text = sen.Text.Replace(",", DecimalTrenner);
            sen.Text = sen.Text.Replace(".", DecimalTrenner);
            sen.Text = sen.Text.Replace(" ", string.Empty).Trim();
            sen.Select(cursorPos, 0);
            bool Accepted = ValueTryParse(sen.Text, out newValue);
            // Text that does not parse is never in range; parsed text must lie within MinValue to
            // MaxValue inclusive.
            valueInRange = Accepted ? ((newValue >= MinValue) && (newValue <= MaxValue)) : false;

            // Raised on every text change, before background and tooltip are updated; NewValue is
            // NaN when Accepted is false.
            ValueChangedEventArgs EA = new ValueChangedEventArgs(oldValue, newValue, Accepted, valueInRange);
            OnValueChangedEvent(EA);

            if (valueInRange)
            {
                // restore from error-background
                TB.Background = BackgroundDefaultBrush;
                // Placeholders are filled with MinValue and MaxValue only when both {0} and {1}
                // occur; otherwise the tooltip text is used unchanged, and a null text sets no
                // tooltip.
                if (TooltipWhenOK!=null && TooltipWhenOK.IndexOf("{0}")>-1 && TooltipWhenOK.IndexOf("{1}")>-1)
                TB.ToolTip = string.Format(this.TooltipWhenOK, this.MinValue, this.MaxValue);
                else
                    TB.ToolTip = this.TooltipWhenOK;
                valueInRange = true;
            }
            else
            {
                //set background to error-brush
                TB.Background = BackgroundBrushWhenError;
                if (TooltipWhenError != null && TooltipWhenError.IndexOf("{0}") > -1 && TooltipWhenError.IndexOf("{1}") > -1)
                    TB.ToolTip = string.Format(this.TooltipWhenError, this.MinValue, this.MaxValue);
                else
                    TB.ToolTip = this.TooltipWhenError;
                valueInRange = false;
            }

            // Remembered so the next change reports this text's value as OldValue.
            OldText = sen.Text;
        }
        /// <summary>
        /// Setzt und überprüft Min-, Max-Werte und setzt Standard-Format beim Wechsel des DisplayModes
        /// </summary>
        private void SetMinMaxAndFormat()
        {
            // Each case writes back to the dependency properties, so the values remain after
            // ValueType changes; once Format is filled, a later ValueType switch keeps it.
            switch (ValueType)
            {
                case ValueType.Int:
                    // Int clamps the bounds to the Int32 range; for example, the default MinValue
                    // of double.MinValue becomes -2147483648.
                    if (MinValue < Int32.MinValue) MinValue = Int32.MinValue;
                    if (MaxValue > Int32.MaxValue) MaxValue = Int32.MaxValue;
                    if (Format == string.Empty) Format = "F0";
                    break;
                case ValueType.UInt:
                    // UInt forbids negative bounds and caps MaxValue at UInt32.MaxValue.
                    if (MinValue < 0) MinValue = 0;
                    if (MaxValue > UInt32.MaxValue) MaxValue = UInt32.MaxValue;
                    if (Format == string.Empty) Format = "F0";
                    break;
                case ValueType.Double:
                    // These change only infinite bounds: -Infinity becomes double.MinValue and
                    // +Infinity becomes double.MaxValue, since no finite double lies outside them.
                    if (MinValue < double.MinValue) MinValue = double.MinValue;
                    if (MaxValue > double.MaxValue) MaxValue = double.MaxValue;
                    if (Format == string.Empty) Format = "F2";
                    break;
                // Reached only for a ValueType outside the three named values; treated like Int.
                default:
                    if (MinValue < Int32.MinValue) MinValue = Int32.MinValue;
                    if (MaxValue > Int32.MaxValue) MaxValue = Int32.MaxValue;
                    if (Format == string.Empty) Format = "F0";
                    break;
            }
        }
        /// <summary>
        /// Verarbeitet PreviewTextImput-Events
        /// Der Zweck dieses Events ist es, die tippbaren Zeichen zu filtern.
        /// </summary>
        private void TB_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Setting e.Handled to true stops the typed text from being inserted.
            switch (this.ValueType)
            {
                case ValueType.Int:
                    // im Wertefeld sind nur diese Zeichen zugelassen! "\b" ist das Backspace-Zeichen 
                    if (!("01234567890-" + "\b").Contains(e.Text)) e.Handled = true;
                    break;
                case ValueType.UInt:
                    // im Wertefeld sind nur diese Zeichen zugelassen! "\b" ist das Backspace-Zeichen 
                    if (!("01234567890" + "\b").Contains(e.Text)) e.Handled = true;
                    break;
                case ValueType.Double:
                    // im Wertefeld sind nur diese Zeichen zugelassen! "\b" ist das Backspace-Zeichen 
                    if (!("01234567890-" + ".," + "\b").Contains(e.Text)) e.Handled = true;
                    // A second separator is refused. Either key is tested against the separator
                    // from GetDecimalTrenner, which TB_TextChanged writes in place of both ',' and
                    // '.'.
                    if ((e.Text == ".") || (e.Text == ","))
                    {
                        // Falls das Kommazeichen schon einmal vorhanden ist, 
                        // wird das zweite Komma unterdrückt.
                        if (this.TB.Text.IndexOf(SWTOOLS.swtools.GetDecimalTrenner().ToString()) >= 0)
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                // Other ValueType values accept any input.
                default:
                    break;
            }

        }
        /// <summary>
        /// Behält beim Verlassen des Fokus den Wert im Wertefeld bei
        /// </summary>
        private void TB_LostFocus(object sender, RoutedEventArgs e)
        {
            // Parses as double whatever the ValueType; text that does not parse becomes 0, so "-"
            // turns into "0" with F0.
            double val;
            if (!double.TryParse(TB.Text, out val)) val = 0;
            TB.Text = val.ToString(this.Format);
        }
        /// <summary>
        /// Merkt sich die Cursor-Position beim Wechsel in der Textbox
        /// Bei bei jedem erfolgreichen Wechsel der Selection wird die gemäß 
        /// den vorgegebenen Regeln neu berechnete Cursor Position in der 
        /// Variablen [LastPos] geschrieben.
        /// </summary>
        private void TB_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Skipped while InkValue repositions the caret, so its own Select calls do not change
            // LastPos.
            if (noSelectionChange) return;

            int currPos = 0;
            int commaPos = 0;
            currPos = TB.SelectionStart + TB.SelectionLength;
            commaPos = TB.Text.IndexOf(SWTOOLS.swtools.GetDecimalTrenner());
            if (commaPos < 0) commaPos = TB.Text.Length;
            // Same measure as in InkValue: in "12.34", a caret at 4 stores -2 and a caret at 1
            // stores 1.
            LastPos = commaPos - currPos;
        }
        /// <summary>
        /// Merkt sich den Alten Wert bevor die Textbox den Focus erhält
        /// </summary>
        private void TB_GotFocus(object sender, RoutedEventArgs e)
        {
            // Kept as the text before editing starts, for OldValue of the next change.
            OldText = ((TextBox)sender).Text;
            // Refreshed on focus so a background changed by the user is what TB_TextChanged
            // restores after an error; while the box shows the error brush it is not taken.
            if (valueInRange) this.BackgroundDefaultBrush = TB.Background;
            HasGotFocus = true;
            // Selects the whole text so typing replaces the value.
            TB.SelectAll();
        }
        private void TB_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the first key-up after focus is checked: if it is Tab or Return, the whole text
            // is selected again; any other key just clears the flag.
            if (HasGotFocus)
            {
                if ((e.Key == System.Windows.Input.Key.Tab) || (e.Key == System.Windows.Input.Key.Return))
                    TB.SelectAll();
            }
            HasGotFocus = false;
        }
        private void Up_Down_GotFocus(object sender, RoutedEventArgs e)
        {
            // Resets the step to ones and passes focus on to TB.
            LastPos = 0;
            TB.Focus();
        }

    }
}
