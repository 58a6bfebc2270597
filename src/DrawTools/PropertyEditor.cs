/*
 * Property panel that shows one of four editor pages for the element chosen on the drawing canvas.
 * Setting TargetTool picks a page from the element's type and copies that element's current values
 * into the page. It then calls the page's InitializeControl and asks the PART_Transition fade
 * control to switch to that page by index. Anything that matches none of the checked types,
 * including null, gets the selection page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using melnolin.Wpf.Controls;
using melnolin.Wpf.DrawTools;

namespace melnolin.Wpf.DrawTools
{
  public partial class PropertyEditor : UserControl
  {
    // インデックス
    int FPageIndex;

    // ターゲットディバイス
    FrameworkElement FTargetTool;
    public FrameworkElement TargetTool
    {
      get { return FTargetTool; }
      set
      {
        FTargetTool = value;
        // Each assignment refreshes the page values, even for the same element; the fade control
        // skips the transition when the page index is unchanged.
        TargetToolChanged();
      }
    }

    // 各ページ
    MathPropertyEditor FMathPage = new MathPropertyEditor();
    GeneralPropertyEditor FGeneralPage = new GeneralPropertyEditor();
    SelectionPropertyEditor FSelectionPage = new SelectionPropertyEditor();
    ParenthesisPropertyEditor FParenthesisPage = new ParenthesisPropertyEditor();

    // コンストラクタ
    public PropertyEditor()
    {
      InitializeComponent();
    }

    // コントロールロード時
    private void control_Loaded(object sender, RoutedEventArgs e)
    {
      // The pages exist only after this runs. A TargetTool set earlier reaches ShowPage with an
      // empty list, which returns without showing anything.
      PART_Transition.AddPage(FMathPage);
      PART_Transition.AddPage(FGeneralPage);
      PART_Transition.AddPage(FParenthesisPage);
      // The order of these calls fixes the indices TargetToolChanged passes to ShowPage: 0 math, 1
      // general, 2 parenthesis, 3 selection.
      PART_Transition.AddPage(FSelectionPage);
    }

    // 選択が変更された場合の処理
    private void TargetToolChanged()
    {
      FPageIndex = 0;

      // MathTool かどうかで、ビューページを切り替える
      if (FTargetTool is MathTool)
      {
        // Math 用のページに切り替える
        MathTool mathTool = (MathTool)FTargetTool;
        FMathPage.TargetTool = FTargetTool;
        FMathPage.MathText = mathTool.Text;
        // The cast requires Foreground to be a SolidColorBrush; any other brush type throws
        // InvalidCastException here.
        FMathPage.MathForeground = (SolidColorBrush)(mathTool.Foreground);
        FMathPage.MathFontFamily = mathTool.FontFamily;
        FMathPage.MathFontSize = mathTool.FontSize;
        FMathPage.MathFontStyle = mathTool.FontStyle;
        FMathPage.MathFontWeight = mathTool.FontWeight;
        FMathPage.InitializeControl();
        FPageIndex = 0;
      }
      else if (FTargetTool is LineTool)
      {
        // Line 用のページに切り替える
        Shape shape = null;

        // Shape を取得
        if (FTargetTool is LineTool)
        {
          shape = (LineTool)FTargetTool;
        }

        // A LineTool is handled as a Shape, so the general page edits its Fill, Stroke and
        // StrokeThickness.
        FGeneralPage.TargetTool = shape;
        FGeneralPage.ToolBackground = shape.Fill;
        FGeneralPage.ToolBorderBrush = shape.Stroke;
        FGeneralPage.ToolBorderThickness = shape.StrokeThickness;
        FGeneralPage.InitializeControl();
        FPageIndex = 1;
      }
      else if (FTargetTool is System.Windows.Shapes.Rectangle)
      {
        // Rectangles share the general page, index 1, with LineTool.
        System.Windows.Shapes.Rectangle rect = (System.Windows.Shapes.Rectangle)FTargetTool;
        FGeneralPage.TargetTool = rect;
        FGeneralPage.ToolBackground = rect.Fill;
        FGeneralPage.ToolBorderBrush = rect.Stroke;
        FGeneralPage.ToolBorderThickness = rect.StrokeThickness;
        FGeneralPage.InitializeControl();
        FPageIndex = 1;
      }
      else if (FTargetTool is ParenthesisTool)
      {
        ParenthesisTool tool = (ParenthesisTool)FTargetTool;
        FParenthesisPage.TargetTool = tool;
        FParenthesisPage.Length = tool.Length;
        FParenthesisPage.Radius = tool.Radius;
        FParenthesisPage.InnerRadius = tool.InnerRadius;
        FParenthesisPage.LineBrush = tool.LineBrush;
        FParenthesisPage.InitializeControl();
        // The ParenthesisTool values go to their own page, index 2.
        FPageIndex = 2;
      }
      else
      {
        // なにも選択してないか、例外
        FPageIndex = 3;
      }

      // トランジション切り替え
      PART_Transition.ShowPage(FPageIndex);
    }
  }
}
