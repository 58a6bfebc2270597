/*
 * An integer spin box: a coercion callback clamps Value into Minimum..Maximum, and each change of
 * the stored value becomes a bubbling ValueChanged routed event carrying the old and new numbers.
 * The up and down button handlers step Value by Increment and rely on that coercion to stop at the
 * limits. TextAlignment is copied onto the inner text box once the control has loaded.
 */
namespace melnolin.Wpf.Controls {
    using System;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;


    /// <summary>
    /// NumericUpDownInt.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class NumericUpDownInt : UserControl
    {
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment",
            typeof(int),
            typeof(NumericUpDownInt),
            new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum",
            typeof(int),
            typeof(NumericUpDownInt),
            new FrameworkPropertyMetadata(255));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum",
            typeof(int),
            typeof(NumericUpDownInt),
            new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Value passes through CoerceValueCallback before it is stored and through OnValueChanged
        /// after the stored value changes, so ValueChanged handlers only see clamped numbers.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(int),
            typeof(NumericUpDownInt),
            new FrameworkPropertyMetadata(
                0,
                new PropertyChangedCallback(OnValueChanged),
                new CoerceValueCallback(CoerceValueCallback)));

        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(
            "TextAlignment",
            typeof(TextAlignment),
            typeof(NumericUpDownInt),
            new FrameworkPropertyMetadata(TextAlignment.Center));

        /// <summary>
        /// Bubbling, so a parent element can listen for changes of any spin box below it.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<int>),
            typeof(NumericUpDownInt));

        public NumericUpDownInt()
        {
            InitializeComponent();
        }

        public int Increment
        {
            get { return (int)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// TextAlignment is copied only at load time, so a later change to the property does not
        /// reach PART_TextBox through this code.
        /// </summary>
        private void control_Loaded(object sender, RoutedEventArgs e)
        {
            PART_TextBox.TextAlignment = TextAlignment;
        }

        /// <summary>
        /// With Minimum 0 and Maximum 255, 300 becomes 255, -5 becomes 0 and 42 passes unchanged;
        /// the limits in force when Value is set decide the result.
        /// </summary>
        private static object CoerceValueCallback(DependencyObject element, object value)
        {
            int orgValue = (int)value;
            NumericUpDownInt control = (NumericUpDownInt)element;

            orgValue = Math.Min(control.Maximum, Math.Max(control.Minimum, orgValue));

            return orgValue;
        }

        /// <summary>
        /// WPF calls this only when the coerced value differs from the old one, so setting 300
        /// while Value is already 255 under Maximum 255 raises no event.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            NumericUpDownInt control = (NumericUpDownInt)obj;
            RoutedPropertyChangedEventArgs<int> newargs = new RoutedPropertyChangedEventArgs<int>((int)args.OldValue, (int)args.NewValue, ValueChangedEvent);
            control.OnValueChanged(newargs);
        }

        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<int> args)
        {
            RaiseEvent(args);
        }

        /// <summary>
        /// The guard skips the step at the limit, and coercion trims an overshoot: Value 250,
        /// Increment 10 and Maximum 255 give 260, which is stored as 255.
        /// </summary>
        private void PART_UpButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Value < this.Maximum)
                this.Value += this.Increment;
        }

        /// <summary>
        /// Value 3, Increment 5 and Minimum 0 give -2, which is coerced to 0; at 0 the click does
        /// nothing.
        /// </summary>
        private void PART_DownButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Value > this.Minimum)
                this.Value -= Increment;
        }
    }
}
