/*
 * A dashed blue rectangle shape, 100 by 60 by default, whose outline is rebuilt from the current
 * Width and Height each time WPF asks for its geometry.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace melnolin.Wpf.DrawTools
{
    public class SelectionTool : System.Windows.Shapes.Shape
    {
        public SelectionTool()
        {
            Width = 100;
            Height = 60;
            // A transparent fill, unlike a null one, lets the interior take part in hit testing.
            this.Fill = Brushes.Transparent;
            this.Stroke = Brushes.DodgerBlue;
            this.StrokeThickness = 2.0;
            System.Windows.Media.DoubleCollection dc = new System.Windows.Media.DoubleCollection();
            // Dash lengths scale with StrokeThickness, so at 2.0 this gives 6-pixel dashes and
            // 4-pixel gaps.
            dc.Add(3.0);
            dc.Add(2.0);
            this.StrokeDashArray = dc;
        }

        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                // Traces the corners clockwise from the origin and back: a 100 × 60 shape yields
                // (0,0), (100,0), (100,60), (0,60), (0,0).
                PathFigure pf = new PathFigure();
                pf.StartPoint = new System.Windows.Point(0, 0);

                System.Windows.Media.PointCollection pointCollection = new System.Windows.Media.PointCollection();
                pointCollection.Add(new System.Windows.Point(Width, 0));
                pointCollection.Add(new System.Windows.Point(Width, Height));
                pointCollection.Add(new System.Windows.Point(0, Height));
                pointCollection.Add(new System.Windows.Point(0, 0));

                PolyLineSegment seg = new PolyLineSegment();
                seg.Points = pointCollection;
                seg.IsStroked = true;
                pf.Segments.Add(seg);

                PathGeometry pg = new PathGeometry();
                pg.Figures.Add(pf);
                return pg;
            }
        }
    }
}
