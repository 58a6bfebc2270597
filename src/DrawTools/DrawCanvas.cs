/*
 * Canvas that lets the user select and drag elements with the mouse. A press on an element makes
 * it SelectedElement, passes it to the PropertyEditor and records the press point relative to it.
 * It then either attaches a resize adorner matching the tool type or, for a MathTool, sets a
 * highlight background. A press on the bare canvas clears the selection and strips adorners and
 * MathTool highlights from every child. Moving with the left button held repositions the element
 * so the grabbed point follows the cursor, and releasing ends the drag. Selection changes are
 * re-raised as the bubbling SelectedElementChanged routed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Xml.Serialization;
using melnolin.Wpf.DrawTools;
using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
  public class DrawCanvas : Canvas
  {
    /// <summary>
    /// Press point relative to the pressed element, subtracted during a drag so the element moves
    /// by the grabbed point rather than jumping to its top-left corner.
    /// </summary>
    Point FPosition;
    bool FIsDragging;
    AdornerLayer FAdornerLayer;
    Adorner FResizeAdorner;
    FrameworkElement FTargetTool;
    /// <summary>
    /// Used on every press on an element, so it must be assigned through PropertyEditor before the
    /// user clicks.
    /// </summary>
    PropertyEditor FPropertyEditor;

    [XmlIgnore()]
    public PropertyEditor PropertyEditor
    {
      set { FPropertyEditor = value; }
    }

    // SelectedElement
    public static readonly DependencyProperty SelectedElementProperty =
      DependencyProperty.Register("SelectedElement", typeof(UIElement),
        typeof(DrawCanvas), new FrameworkPropertyMetadata(null,
        new PropertyChangedCallback(OnSelectedElementChanged)));

    [XmlIgnore()]
    public UIElement SelectedElement
    {
      get { return (UIElement)GetValue(SelectedElementProperty); }
      set { SetValue(SelectedElementProperty, value); }
    }

    // SelectedElementChangedEvent
    public static readonly RoutedEvent SelectedElementChangedEvent =
      EventManager.RegisterRoutedEvent("SelectedElementChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<UIElement>), typeof(DrawCanvas));

    // SelectedElementChanged
    public event RoutedPropertyChangedEventHandler<UIElement> SelectedElementChanged
    {
      add { AddHandler(SelectedElementChangedEvent, value); }
      remove { RemoveHandler(SelectedElementChangedEvent, value); }
    }

    // コンストラクタ
    public DrawCanvas()
    {
      MouseDown += new MouseButtonEventHandler(canvas_MouseDown);
      MouseMove += new MouseEventHandler(canvas_MouseMove);
      MouseUp += new MouseButtonEventHandler(canvas_MouseUp);
    }

    // プロパティ SelectedElement 値変更時の処理
    private static void OnSelectedElementChanged(DependencyObject obj,
      DependencyPropertyChangedEventArgs args)
    {
      DrawCanvas diagram = (DrawCanvas)obj;

      RoutedPropertyChangedEventArgs<UIElement> e = new RoutedPropertyChangedEventArgs<UIElement>(
        (UIElement)args.OldValue, (UIElement)args.NewValue, SelectedElementChangedEvent);
      diagram.OnSelectedElementChanged(e);
    }

    // SelectedElementChangedEvent イベント発行
    protected virtual void OnSelectedElementChanged(RoutedPropertyChangedEventArgs<UIElement> args)
    {
      this.RaiseEvent(args);
    }

    // MouseDown の処理
    private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // カーソル直下の Elemment を取得
      FrameworkElement target = Mouse.DirectlyOver as FrameworkElement;

      // UIElement が領域外の場合は終了
      if (target == null)
        return;

      // Canvas を領域のみの場合
      if (target == this)
      {
        // 各種コントローラー選択変更
        this.SelectedElement = null;

        FTargetTool = null;

        // Adorn 破棄
        foreach (var child in Children)
        {
          // Adorners are removed from every child, not just the selected one, so none are left on
          // elements that were selected earlier.
          AdornerLayer layer = AdornerLayer.GetAdornerLayer((Visual)child);
          Adorner[] adorners = layer.GetAdorners((UIElement)child);
          if ((adorners != null) && (adorners.Length > 0))
          {
            for (int ctr = 0; ctr < adorners.Length; ctr++)
            {
              layer.Remove(adorners[ctr]);
            }
          }

          if (child is MathTool)
          {
            MathTool mathTool = child as MathTool;
            mathTool.Background = Brushes.Transparent;
          }
        }

        return;
      }

      // Canvas 系の場合
      // Adorn 破棄
      if (SelectedElement != null)
      {
        AdornerLayer layer = AdornerLayer.GetAdornerLayer((Visual)SelectedElement);
        if (layer == null)
        {
          // Without an adorner layer, the press is dropped entirely: the selection, target and
          // drag state stay as they were.
          return;
        }

        Adorner[] adorners = layer.GetAdorners(SelectedElement);
        if ((adorners != null) && (adorners.Length > 0))
        {
          // Only the first adorner is removed, since a selection attaches a single resize adorner;
          // the bare-canvas branch removes them all.
          layer.Remove(adorners[0]);
        }
      }

      if (SelectedElement is MathTool)
      {
        MathTool mathTool = SelectedElement as MathTool;
        mathTool.Background = Brushes.Transparent;
      }


      // 変更確定版
      SelectedElement = target;
      // target is what Mouse.DirectlyOver reported, the element directly under the cursor, so it
      // may sit inside a canvas child rather than being the child itself.
      FTargetTool = target;
      FPropertyEditor.TargetTool = FTargetTool;

      // マウスダウンされている
      FIsDragging = true;

      // マウスイベントから、現在のアイテム相対的なベクトルを求める
      FPosition = g.GetMousePosition(FTargetTool);

      // Adorn 適用
      if (target is MathTool)
      {
        MathTool mathTool = target as MathTool;
        mathTool.Background = g.MathToolBackgroundBrush;
        // A MathTool gets a highlight background instead of a resize adorner; it can still be
        // dragged because FTargetTool, FIsDragging and FPosition are already set.
        return;
      }
      else
      {
        // Adorn 形を変える
        if (FTargetTool is LineTool)
        {
          FResizeAdorner = new ResizeAdorner_Line(FTargetTool);
        }
        else if (FTargetTool is ParenthesisTool)
        {
          FResizeAdorner = new ResizeAdorner_Parenthesis(FTargetTool);
        }
        else
        {
          // Any element that is neither a LineTool nor a ParenthesisTool gets the rectangular
          // adorner.
          FResizeAdorner = new ResizeAdorner_Rect(FTargetTool);
        }

        // 新しいアドーナを表示
        FAdornerLayer = AdornerLayer.GetAdornerLayer(FTargetTool);
        FAdornerLayer.Add(FResizeAdorner);
      }
    }

    // MouseMove の処理
    private void canvas_MouseMove(object sender, MouseEventArgs e)
    {
      // After a press on the bare canvas FTargetTool is null, so mouse movement does nothing until
      // an element is pressed.
      if (FTargetTool == null)
        return;

      // マウスダウン状態かつドラッグ中の処理
      if (FIsDragging && e.LeftButton == MouseButtonState.Pressed)
      {
        // マウスイベントから、現在のベクトルを求める
        Point _point = Mouse.GetPosition(this);

        // Canvas の位置を変更
        Canvas.SetLeft(FTargetTool, _point.X - FPosition.X);
        // Example: pressing at 10,5 inside an element and moving the cursor to 200,100 on the
        // canvas puts the element's left edge at 190 and its top at 95.
        Canvas.SetTop(FTargetTool, _point.Y - FPosition.Y);
      }
    }

    // MouseUp の処理
    private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
    {
      if (FIsDragging)
      {
        // FTargetTool stays set after release; only the drag flag is cleared, so moving with the
        // button held does not drag again until the next press on an element.
        FIsDragging = false;
      }
    }
  }
}
