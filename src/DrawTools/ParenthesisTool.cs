/*
 * Draws a parenthesis as a filled crescent between two circular arcs that share the same two
 * endpoints, Length apart. DefiningGeometry always builds the "(" shape and then applies a
 * transform for the other three positions. Length, Radius, InnerRadius and Position go through the
 * local Register helper, so changing any of them lays out and redraws the shape. LineBrush reaches
 * Fill through its change callback, and the constructor copies the default brush across.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace melnolin.Wpf.DrawTools
{
   /// <summary>
   /// Left and Right brackets run along y. Top and Bottom brackets run along x.
   /// </summary>
   public enum ParenthesisPosition
   {
      Left,    // (
      Right,   // )
      Top,     // ⏜
      Bottom   // ⏝
   }

   /// <summary>
   /// 描画する丸カッコ。Length 離れた同じ二つの端点を通る二本の円弧
   /// （外側が Radius、内側が InnerRadius）に挟まれた三日月形を LineBrush で塗る。
   /// </summary>
   public class ParenthesisTool : Shape
   {
      public static readonly DependencyProperty LengthProperty = Register("Length", typeof(double), 60.0);
      public static readonly DependencyProperty RadiusProperty = Register("Radius", typeof(double), 40.0);
      public static readonly DependencyProperty InnerRadiusProperty = Register("InnerRadius", typeof(double), 50.0);
      public static readonly DependencyProperty PositionProperty = Register("Position", typeof(ParenthesisPosition), ParenthesisPosition.Left);
      /// <summary>
      /// Registered separately so that a change can run OnLineBrushChanged, which mirrors the brush
      /// into Fill.
      /// </summary>
      public static readonly DependencyProperty LineBrushProperty =
         DependencyProperty.Register("LineBrush", typeof(SolidColorBrush), typeof(ParenthesisTool),
            new FrameworkPropertyMetadata(Brushes.Black,
               FrameworkPropertyMetadataOptions.AffectsRender, OnLineBrushChanged));

      /// <summary>
      /// Registers a property owned by ParenthesisTool whose changes trigger measure and render, so
      /// the geometry is rebuilt.
      /// </summary>
      private static DependencyProperty Register(string name, Type type, object defaultValue)
      {
         return DependencyProperty.Register(name, type, typeof(ParenthesisTool),
            new FrameworkPropertyMetadata(defaultValue,
               FrameworkPropertyMetadataOptions.AffectsMeasure |
                  FrameworkPropertyMetadataOptions.AffectsRender));
      }

      public double Length
      {
         get { return (double)GetValue(LengthProperty); }
         set { SetValue(LengthProperty, value); }
      }
      public double Radius
      {
         get { return (double)GetValue(RadiusProperty); }
         set { SetValue(RadiusProperty, value); }
      }
      public double InnerRadius
      {
         get { return (double)GetValue(InnerRadiusProperty); }
         set { SetValue(InnerRadiusProperty, value); }
      }
      public ParenthesisPosition Position
      {
         get { return (ParenthesisPosition)GetValue(PositionProperty); }
         set { SetValue(PositionProperty, value); }
      }
      public SolidColorBrush LineBrush
      {
         get { return (SolidColorBrush)GetValue(LineBrushProperty); }
         set { SetValue(LineBrushProperty, value); }
      }

      public ParenthesisTool()
      {
         // Change callbacks do not fire for a property's default value, so without this line the
         // default black brush would never reach Fill.
         Fill = LineBrush;
      }

      private static void OnLineBrushChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
      {
         ((ParenthesisTool)obj).Fill = (Brush)args.NewValue;
      }

      // 弦の長さ Length、半径 radius の円弧の膨らみ
      private double Sagitta(double radius)
      {
         // Max clamps the square root's argument at 0 when the radius is shorter than half the
         // chord, and the result is then the radius itself. Example with Length 60 and Radius 40:
         // 40 - √700 ≈ 13.54. With InnerRadius 50 the inner arc gives 50 - 40 = 10, so the
         // crescent is about 3.5 thick at its middle.
         return radius - Math.Sqrt(Math.Max(0.0, radius * radius - Length * Length / 4));
      }

      protected override Geometry DefiningGeometry
      {
         get
         {
            // "(" の形で、端点を (s, 0) と (s, Length) に置き、外側の円弧が x = 0 まで膨らむ
            double s = Sagitta(Radius);
            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(s, 0);
            // The outer arc sweeps counterclockwise from the top endpoint to the bottom one,
            // bulging left to x = 0. The inner arc returns clockwise with the larger radius, so it
            // bulges less, to x = s minus its own sagitta. Together they close the crescent.
            figure.Segments.Add(new ArcSegment(new Point(s, Length), new Size(Radius, Radius),
               0, false, SweepDirection.Counterclockwise, true));
            figure.Segments.Add(new ArcSegment(new Point(s, 0), new Size(InnerRadius, InnerRadius),
               0, false, SweepDirection.Clockwise, true));
            figure.IsClosed = true;

            PathGeometry geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            // ほかの向きは "(" を鏡映・回転して作る
            switch (Position)
            {
               case ParenthesisPosition.Right:
                  // The transform x' = s - x mirrors the shape inside the same 0..s band: the
                  // endpoints move to x = 0 and the bulge moves to x = s.
                  geometry.Transform = new MatrixTransform(-1, 0, 0, 1, s, 0);
                  break;
               case ParenthesisPosition.Top:
                  // Swapping x and y puts the endpoints at (0, s) and (Length, s) and the bulge at
                  // y = 0, so the arc opens downward.
                  geometry.Transform = new MatrixTransform(0, 1, 1, 0, 0, 0);
                  break;
               case ParenthesisPosition.Bottom:
                  // The mapping x' = y, y' = s - x puts the endpoints at y = 0 and the bulge at y
                  // = s, so the arc opens upward.
                  geometry.Transform = new MatrixTransform(0, -1, 1, 0, 0, s);
                  break;
            }
            return geometry;
         }
      }
   }
}
