/*
 * Text block whose scale and rotation are kept in three dependency properties, ScaleX, ScaleY and
 * Angle, which default to 1, 1 and 0, meaning no change. Every change reaches DoTransform through
 * OnTransformChanged, and DoTransform rebuilds RenderTransform as a scale followed by a rotation
 * about the element's current centre. Text is switched to grayscale anti-aliasing once the element
 * is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace melnolin.Wpf.DrawTools
{
   public class MathTool : TextBlock
   {
      public static readonly DependencyProperty ScaleXProperty;
      public static readonly DependencyProperty ScaleYProperty;

      public static readonly DependencyProperty AngleProperty;


      /// <summary>
      /// Any change of the three, through these setters, markup, binding or styles, rebuilds
      /// RenderTransform.
      /// </summary>
      public double ScaleX
      {
         set
         {
            this.SetValue(ScaleXProperty, value);
            // SetValue already runs OnTransformChanged when the value differs, so a change made
            // through this setter rebuilds the transform twice.
            DoTransform();
         }
         get
         {
            return (double) (this.GetValue(ScaleXProperty));
         }
      }
      public double ScaleY
      {
         set
         {
            this.SetValue(ScaleYProperty, value);
            DoTransform();
         }
         get
         {
            return (double)(this.GetValue(ScaleYProperty));
         }
      }
      public double Angle
      {
         set
         {
            this.SetValue(AngleProperty, value);
            DoTransform();
         }
         get
         {
            return (double)(this.GetValue(AngleProperty));
         }
      }





      static MathTool()
      {
         // AffectsMeasure and AffectsRender make each change trigger a new layout pass and a
         // redraw as well.
         ScaleXProperty = DependencyProperty.Register("ScaleX",
             typeof(double), typeof(MathTool),
               new FrameworkPropertyMetadata(1.0,
                   FrameworkPropertyMetadataOptions.AffectsMeasure |
                       FrameworkPropertyMetadataOptions.AffectsRender,
                   new PropertyChangedCallback(OnTransformChanged)));
         ScaleYProperty = DependencyProperty.Register("ScaleY",
             typeof(double), typeof(MathTool),
               new FrameworkPropertyMetadata(1.0,
                   FrameworkPropertyMetadataOptions.AffectsMeasure |
                       FrameworkPropertyMetadataOptions.AffectsRender,
                   new PropertyChangedCallback(OnTransformChanged)));
         AngleProperty = DependencyProperty.Register("Angle",
            typeof(double), typeof(MathTool),
              new FrameworkPropertyMetadata(0.0,
                  FrameworkPropertyMetadataOptions.AffectsMeasure |
                      FrameworkPropertyMetadataOptions.AffectsRender,
                  new PropertyChangedCallback(OnTransformChanged)));
      }

      private static void OnTransformChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
      {
         ((MathTool)obj).DoTransform();
      }

      public MathTool( ) : base()
      {
         this.Loaded += new RoutedEventHandler(control_Loaded);
      }

      private void control_Loaded(object sender, RoutedEventArgs e)
      {
         TextOptions.SetTextRenderingMode(this, TextRenderingMode.Grayscale);
      }

      void DoTransform()
      {
         
         ScaleTransform scale = new ScaleTransform();
         scale.ScaleX = ScaleX;
         scale.ScaleY = ScaleY;

         RotateTransform rotate = new RotateTransform();
         rotate.Angle = Angle;
         // The centre is read from ActualWidth and ActualHeight only when a property changes;
         // before the first layout both are 0, so an early Angle rotates about the top-left
         // corner, and later size changes leave the centre where it was until one of the three
         // properties changes again.
         rotate.CenterX = ActualWidth / 2;
         rotate.CenterY = ActualHeight / 2;

         // The group applies the scale first, yet the centre uses the unscaled size: with
         // ActualWidth 40 and ScaleX 2, the text spans 0 to 80 but turns about x = 20.
         TransformGroup g = new TransformGroup();
         g.Children.Add(scale);
         g.Children.Add(rotate);

         this.RenderTransform = g;
      }
   }
}
