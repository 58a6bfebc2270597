/*
 * Double-valued spinner control: Value is a dependency property clamped into the range Minimum to
 * Maximum by a coerce callback. Every change of the effective value is re-raised as the bubbling
 * ValueChanged routed event with old and new values. The up and down buttons add or subtract
 * Increment and rely on that coercion to stop at the bounds. TextAlignment is copied to
 * PART_TextBox once, when the control loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace melnolin.Wpf.Controls
{
  /// <summary>
  /// NumericUpDownDouble.xaml の相互作用ロジック
  /// </summary>
  public partial class NumericUpDownDouble : UserControl
  {
    // Value
    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register("Value", typeof(double), typeof(NumericUpDownDouble),
      new FrameworkPropertyMetadata((double)0, new PropertyChangedCallback(OnValueChanged), new CoerceValueCallback(CoerceValueCallback)));
    public double Value
    {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    // Increment
    public static readonly DependencyProperty IncrementProperty =
      DependencyProperty.Register("Increment", typeof(double), typeof(NumericUpDownDouble),
      new FrameworkPropertyMetadata(0.01));
    /// <summary>
    /// Step used by the up and down buttons; with the defaults, Value moves from 0 to 1 in steps of
    /// 0.01.
    /// </summary>
    public double Increment
    {
      get { return (double)GetValue(IncrementProperty); }
      set { SetValue(IncrementProperty, value); }
    }

    // Maximum
    public static readonly DependencyProperty MaximumProperty =
      DependencyProperty.Register("Maximum", typeof(double), typeof(NumericUpDownDouble),
      new FrameworkPropertyMetadata((double)1));
    /// <summary>
    /// Maximum and Minimum register no change callback, so a new bound does not re-clamp the
    /// current Value until Value itself is set again.
    /// </summary>
    public double Maximum
    {
      get { return (double)GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }

    // Minimum
    public static readonly DependencyProperty MinimumProperty =
      DependencyProperty.Register("Minimum", typeof(double), typeof(NumericUpDownDouble),
      new FrameworkPropertyMetadata((double)0));
    public double Minimum
    {
      get { return (double)GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }

    // TextAlignment
    public static readonly DependencyProperty TextAlignmentProperty =
      DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(NumericUpDownDouble),
      new FrameworkPropertyMetadata(TextAlignment.Center));
    public TextAlignment TextAlignment
    {
      get { return (TextAlignment)GetValue(TextAlignmentProperty); }
      set { SetValue(TextAlignmentProperty, value); }
    }

    // 値が変更されたときのイベント
    public static readonly RoutedEvent ValueChangedEvent =
      EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
      typeof(RoutedPropertyChangedEventHandler<double>), typeof(NumericUpDownDouble));


    // 値が変更されたときのイベント
    public event RoutedPropertyChangedEventHandler<double> ValueChanged
    {
      add { AddHandler(ValueChangedEvent, value); }
      remove { RemoveHandler(ValueChangedEvent, value); }
    }


    // コンストラクタ
    public NumericUpDownDouble()
    {
      InitializeComponent();
    }

    // ロード完了
    private void control_Loaded(object sender, RoutedEventArgs e)
    {
      // Read only at load, so later changes to TextAlignment do not reach the text box.
      PART_TextBox.TextAlignment = TextAlignment;
    }

    /// <summary>
    /// CoerceValueCallback
    /// </summary>
    private static object CoerceValueCallback(DependencyObject element, object value)
    {
      double fltValue = (double)value;
      NumericUpDownDouble ctrl = (NumericUpDownDouble)element;
      // 値の制約
      fltValue = Math.Min(ctrl.Maximum, Math.Max(ctrl.Minimum, fltValue));
      return fltValue;
    }


    // Valueが変更されたときの処理
    private static void OnValueChanged(DependencyObject obj,
      DependencyPropertyChangedEventArgs args)
    {
      NumericUpDownDouble control = (NumericUpDownDouble)obj;

      // The property system passes the coerced values, so listeners see what Value actually holds
      // after clamping.
      RoutedPropertyChangedEventArgs<double> e = new RoutedPropertyChangedEventArgs<double>(
        (double)args.OldValue, (double)args.NewValue, ValueChangedEvent);
      control.OnValueChanged(e);
    }

    // Valueが変更されたときに発行するイベント
    protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<double> args)
    {
      // Derived controls can override this to change or extend how the change is reported.
      this.RaiseEvent(args);
    }

    // 増加ボタン押し
    private void PART_UpButton_Click(object sender, RoutedEventArgs e)
    {
      // The check only blocks stepping up from the top itself; an overshoot is clamped by the
      // coerce callback, e.g. 0.995 plus 0.01 gives 1.005, stored as 1.
      if (this.Value < Maximum)
        Value = Value + Increment;
    }

    // 減少ボタン押し
    private void PART_DownButton_Click(object sender, RoutedEventArgs e)
    {
      // Same as the up button: 0.005 minus 0.01 gives -0.005, which the coerce callback turns into
      // Minimum 0.
      if (Value > Minimum)
        Value = Value - Increment;
    }
  }
}
