/*
 * A property panel for a ParenthesisTool. Up-down controls and a color button write into the
 * editor's own Length, Radius, InnerRadius and LineBrush dependency properties, and the
 * OnPropertyChanged override copies each such change onto TargetTool. InitializeControl works the
 * other way, loading the current values into the controls, so a caller sets TargetTool and the
 * values first and then calls it to sync the UI.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Xml.Serialization;

using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
    /// <summary>
    /// ParenthesisPropertyEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class ParenthesisPropertyEditor : UserControl
    {
        /// <summary>
        /// Element that receives the edits; while it is null, property changes stay in the editor
        /// only.
        /// </summary>
        public static readonly DependencyProperty TargetToolProperty = DependencyProperty.Register(
            "TargetTool",
            typeof(FrameworkElement),
            typeof(ParenthesisPropertyEditor),
            new FrameworkPropertyMetadata(null));

        public FrameworkElement TargetTool
        {
            get { return (FrameworkElement)GetValue(TargetToolProperty); }
            set { SetValue(TargetToolProperty, value); }
        }

        /// <summary>
        /// Defaults are Radius 40, InnerRadius 50 and Length 30; they reach the tool only when a
        /// value changes while TargetTool is set.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(
            "Radius",
            typeof(double),
            typeof(ParenthesisPropertyEditor),
            new FrameworkPropertyMetadata(40.0));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly DependencyProperty InnerRadiusProperty = DependencyProperty.Register(
            "InnerRadius",
            typeof(double),
            typeof(ParenthesisPropertyEditor),
            new FrameworkPropertyMetadata(50.0));

        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(
            "Length",
            typeof(double),
            typeof(ParenthesisPropertyEditor),
            new FrameworkPropertyMetadata(30.0));

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// The default is the shared Brushes.Black instance, which is frozen, so a new color
        /// arrives as a new brush rather than as a change of Color.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register(
            "LineBrush",
            typeof(System.Windows.Media.SolidColorBrush),
            typeof(ParenthesisPropertyEditor),
            new FrameworkPropertyMetadata(Brushes.Black));

        public System.Windows.Media.SolidColorBrush LineBrush
        {
            get { return (System.Windows.Media.SolidColorBrush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        private ParenthesisPropertyEditor FPropEditor;
        public ParenthesisPropertyEditor PropertyEditor
        {
            get { return FPropEditor; }
            set { FPropEditor = value; }
        }

        public ParenthesisPropertyEditor()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs for every dependency property of the control, inherited ones such as Width
        /// included, but forwards only the four editor values, each to the matching tool property.
        /// A change of TargetTool itself matches no branch, so picking a new target does not push
        /// the current values to it.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (TargetTool == null)
                return;

            ParenthesisTool tool = null;

            if (TargetTool is ParenthesisTool)
                tool = (ParenthesisTool)TargetTool;

            if (e.Property == LengthProperty)
            {
                tool.Length = Length;
            }
            else if (e.Property == RadiusProperty)
            {
                tool.Radius = Radius;
            }
            else if (e.Property == InnerRadiusProperty)
            {
                tool.InnerRadius = InnerRadius;
            }
            else if (e.Property == LineBrushProperty)
            {
                tool.LineBrush = LineBrush;
            }
        }

        /// <summary>
        /// The three up-down handlers form one chain: control change, then editor property, then
        /// OnPropertyChanged, then the tool property.
        /// </summary>
        private void udLength_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.Length = udLength.Value;
        }

        private void udRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.Radius = udRadius.Value;
        }

        private void udInnerRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.InnerRadius = udInnerRadius.Value;
        }

        private void btnColor_Click(object sender, RoutedEventArgs e)
        {
            Controls.WpfColorDialogEx dlg = new Controls.WpfColorDialogEx();
            dlg.SelectedColor = this.LineBrush.Color;

            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                // A fresh brush is assigned so the property sees a new value and OnPropertyChanged
                // forwards it; the swatch is updated by hand because this code sets no binding for
                // it. Cancelling the dialog leaves both untouched.
                this.LineBrush = new System.Windows.Media.SolidColorBrush(dlg.SelectedColor);
                this.rectColor.Fill = this.LineBrush;
            }
        }

        public void InitializeControl()
        {
            // Any ValueChanged these assignments raise writes the same number back, which leaves
            // the editor property unchanged and forwards nothing to the tool.
            udLength.Value = this.Length;
            udRadius.Value = this.Radius;
            udInnerRadius.Value = this.InnerRadius;

            rectColor.Fill = LineBrush;
        }
    }
}
