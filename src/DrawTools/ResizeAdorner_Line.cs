/*
 * Adorner that puts one draggable handle on each of the two points of a LineTool. The handles are
 * kept in FVisuals so that the adorner's visual-child overrides expose them for rendering and hit
 * testing. ArrangeOverride centres each handle on its point, and dragging a handle adds the drag
 * offset to that point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;

namespace melnolin.Wpf.DrawTools
{
   public class ResizeAdorner_Line : Adorner
   {
      List<ResizeHandleLarge> FHandles;
      LineTool FAdornedElement;
      VisualCollection FVisuals;

      protected override int VisualChildrenCount
      {
         get { return FVisuals.Count; }
      }

      protected override Visual GetVisualChild(int index)
      {
         return FVisuals[index];
      }


      /// <summary>
      /// Handle count; it also indexes Points, so the adorned line needs at least this many points.
      /// </summary>
      int VERTEX = 2;

      public ResizeAdorner_Line(UIElement adornedElement)
          : base(adornedElement)
      {
         // The cast throws for any element that is not a LineTool.
         FAdornedElement = (LineTool)adornedElement;

         SetupResizeAdorner();
      }

      private void SetupResizeAdorner()
      {
         this.FVisuals = new VisualCollection(this);

         this.FHandles = new List<ResizeHandleLarge>();

         for (int i = 0; i < VERTEX; i++)
         {
            ResizeHandleLarge node = new ResizeHandleLarge();
            FHandles.Add(node);
            FVisuals.Add(node);
            FHandles[i].Cursor = Cursors.Arrow;
         }

         for (int i = 0; i < VERTEX; i++)
         {
            // The Tag keeps the handle's point index for the drag handler.
            FHandles[i].Tag = i;
            FHandles[i].DragDelta += new DragDeltaEventHandler(ResizeHandle_DragDelta);
         }
      }

      // Arrange the Adorners.
      protected override Size ArrangeOverride(Size finalSize)
      {
         // The size is read from the first handle's Width and Height, which the style has to set,
         // since an unset Width or Height is NaN.
         double adornerWidth = FHandles[0].Width ;
         double adornerHeight = FHandles[0].Height ;

         for (int i = 0; i < VERTEX; i++)
         {
            FHandles[i].Arrange(new Rect(
                FAdornedElement.Points[i].X - adornerWidth / 2,
                FAdornedElement.Points[i].Y - adornerHeight / 2,
                adornerWidth, adornerHeight)
                );
         }
         return finalSize;
      }

      private void ResizeHandle_DragDelta(object sender, DragDeltaEventArgs e)
      {
         var elm = sender as ResizeHandleLarge;
         if (elm == null) return;

         int index = (int) (elm.Tag);
         // For example, point (10, 20) with a change of (3, −2) becomes (13, 18).
         FAdornedElement.Points[index] = new Point(
            FAdornedElement.Points[index].X + e.HorizontalChange,
               FAdornedElement.Points[index].Y + e.VerticalChange);
      }
   }
}
