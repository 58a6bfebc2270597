/*
 * A user control that edits the fill, stroke brush and stroke thickness of one target shape
 * through dependency properties. Changing any of the three value properties, whether from a color
 * dialog or the thickness up-down control, runs OnPropertyChanged, which copies the new value onto
 * TargetTool when it is a LineTool or a Rectangle. InitializeControl pulls the target's current
 * values into the swatches and the up-down control, while Loaded shows the property values
 * instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using melnolin.Wpf.Controls;

namespace melnolin.Wpf.DrawTools
{
	/// <summary>
	/// GeneralPropertyEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class GeneralPropertyEditor : UserControl
	{
		/// <summary>
		/// TargetTool has no default and no callback, so assigning a new target pushes none of the
		/// current values onto it.
		/// </summary>
		public static readonly DependencyProperty TargetToolProperty = DependencyProperty.Register("TargetTool", typeof(Shape), typeof(GeneralPropertyEditor), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		/// <summary>
		/// These defaults of Transparent, Black and 2.0 are what Loaded shows until a value is set.
		/// </summary>
		public static readonly DependencyProperty ToolBackgroundProperty = DependencyProperty.Register("ToolBackground", typeof(Brush), typeof(GeneralPropertyEditor), new FrameworkPropertyMetadata(Brushes.Transparent));
		public static readonly DependencyProperty ToolBorderBrushProperty = DependencyProperty.Register("ToolBorderBrush", typeof(Brush), typeof(GeneralPropertyEditor), new FrameworkPropertyMetadata(Brushes.Black));
		public static readonly DependencyProperty ToolBorderThicknessProperty = DependencyProperty.Register("ToolBorderThickness", typeof(double), typeof(GeneralPropertyEditor), new FrameworkPropertyMetadata(2.0));

		#region OD:Property
		public Shape TargetTool
		{
			get { return ((Shape)GetValue(TargetToolProperty)); }
			set { SetValue(TargetToolProperty, value); }
		}
		public Brush ToolBackground
		{
			get { return ((Brush)GetValue(ToolBackgroundProperty)); }
			set { SetValue(ToolBackgroundProperty, value); }
		}
		public Brush ToolBorderBrush
		{
			get { return ((Brush)GetValue(ToolBorderBrushProperty)); }
			set { SetValue(ToolBorderBrushProperty, value); }
		}
		public double ToolBorderThickness
		{
			get { return ((double)GetValue(ToolBorderThicknessProperty)); }
			set { SetValue(ToolBorderThicknessProperty, value); }
		}
		#endregion

		//-------------------------------------------------------------
		public GeneralPropertyEditor()
		{
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The swatches show the control's own properties here, not the target's, so
			// InitializeControl is needed to reflect an existing shape.
			this.rectBackground.Fill = this.ToolBackground;
			this.rectBorderBrush.Fill = this.ToolBorderBrush;
			this.udBorderThickness.Value = this.ToolBorderThickness;
		}

		//OD:プロパティの変更により、ターゲット図形の属性を合わせる。
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			//OD:TargetToolにnullが与えられたら、要素のアクセスを行わない。
			//OD:（クリアー動作時に起こる。）
			if (TargetTool == null) { return; }
			// Both accepted kinds end in the same reference; a null or any other shape leaves the
			// target unchanged.
			Shape temp = null;
			if (TargetTool is LineTool) { temp = TargetTool; }
			else if (TargetTool is System.Windows.Shapes.Rectangle) { temp = TargetTool; }
			else { return; }	//OD:DrawTools.Shapeクラスは静的型付が弱いので、一工夫いる。

			// Only these three properties are applied, so a change to TargetTool itself falls
			// through with no effect.
			if (e.Property == GeneralPropertyEditor.ToolBackgroundProperty)
			{
				temp.Fill = ToolBackground;
			}
			else if (e.Property == GeneralPropertyEditor.ToolBorderBrushProperty)
			{
				temp.Stroke = ToolBorderBrush;
			}
			else if (e.Property == GeneralPropertyEditor.ToolBorderThicknessProperty)
			{
				temp.StrokeThickness = ToolBorderThickness;
			}
		}

		private void btnBackground_Click(object sender, RoutedEventArgs e)
		{
			WpfColorDialogEx dlg = new WpfColorDialogEx();
			// The dialog starts on the target's color only when its fill is a SolidColorBrush; any
			// other fill leaves the dialog's own starting color.
			SolidColorBrush fill = (this.TargetTool == null) ? null : this.TargetTool.Fill as SolidColorBrush;
			if (fill != null) { dlg.SelectedColor = fill.Color; }
			if (dlg.ShowDialog() == true)
			{
				// Assigning the property applies the color to the target through
				// OnPropertyChanged, and the swatch is updated separately.
				this.ToolBackground = new SolidColorBrush(dlg.SelectedColor);
				this.rectBackground.Fill = this.ToolBackground;
			}
		}

		private void btnBorderBrush_Click(object sender, RoutedEventArgs e)
		{
			WpfColorDialogEx dlg = new WpfColorDialogEx();
			SolidColorBrush stroke = (this.TargetTool == null) ? null : this.TargetTool.Stroke as SolidColorBrush;
			if (stroke != null) { dlg.SelectedColor = stroke.Color; }
			if (dlg.ShowDialog() == true)
			{
				this.ToolBorderBrush = new SolidColorBrush(dlg.SelectedColor);
				this.rectBorderBrush.Fill = this.ToolBorderBrush;
			}
		}

		private void upBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Each value change passes through OnPropertyChanged to the target's StrokeThickness.
			this.ToolBorderThickness = this.udBorderThickness.Value;
		}

		public void InitializeControl()
		{
			// For a null or unsupported target this returns without touching the controls.
			Shape shape = null;
			if (this.TargetTool is System.Windows.Shapes.Rectangle) { shape = this.TargetTool; }
			else if (this.TargetTool is LineTool) { shape = this.TargetTool; }
			else { return; }

			this.rectBackground.Fill = shape.Fill;
			this.rectBorderBrush.Fill = shape.Stroke;
			this.udBorderThickness.Value = shape.StrokeThickness;
		}
	}
}
