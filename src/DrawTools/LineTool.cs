/*
 * Draws a straight line as a WPF Shape between the first two entries of Points. The constructor
 * gives each instance its own two-point collection, so DefiningGeometry always finds both points.
 * Because the property is registered with AffectsMeasure and AffectsRender, setting it lays out
 * and redraws the line.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace melnolin.Wpf.DrawTools
{
   /// <summary>
   /// Points[0] から Points[1] への直線
   /// </summary>
   public class LineTool : Shape
   {
      // 点を一つずつ置き換えても描き直されるよう、AffectsMeasure と AffectsRender を付ける
      public static readonly DependencyProperty PointsProperty =
         DependencyProperty.Register("Points", typeof(PointCollection), typeof(LineTool),
            new FrameworkPropertyMetadata(new PointCollection(),
               FrameworkPropertyMetadataOptions.AffectsMeasure |
                  FrameworkPropertyMetadataOptions.AffectsRender));

      public PointCollection Points
      {
         get { return (PointCollection)GetValue(PointsProperty); }
         set { SetValue(PointsProperty, value); }
      }

      public LineTool()
      {
         // 既定値は凍結されているので、線ごとに自分の PointCollection を持たせる
         PointCollection points = new PointCollection();
         points.Add(new Point(0, 0));
         points.Add(new Point(100, 0));
         Points = points;
         Stroke = Brushes.Black;
         StrokeThickness = 1.0;
         Fill = Brushes.Transparent;
      }

      protected override Geometry DefiningGeometry
      {
         // Points after index 1 are ignored. With the constructor's points, the line runs 100
         // units along the x axis from the origin.
         get { return new LineGeometry(Points[0], Points[1]); }
      }
   }
}
