/*
 * Puts a handle on each corner of a FrameworkElement placed on a Canvas. Dragging a handle moves
 * that corner while the opposite corner stays put. The handle's index, stored in Tag, selects
 * which edges move. A moving left or top edge shifts Canvas.Left or Canvas.Top by exactly the
 * amount the size changed, which keeps the right or bottom edge fixed. ArrangeOverride places the
 * handles in the same index order the drag handler assumes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;

namespace melnolin.Wpf.DrawTools
{
   /// <summary>
   /// Adorner with a drag handle on each corner, moving that corner while the opposite one stays.
   /// </summary>
   public class ResizeAdorner_Rect : Adorner
   {
      List<ResizeHandleLarge> FHandles;
      FrameworkElement FAdornedElement;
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
      /// Handles 0 to 3: top-left, top-right, bottom-right, bottom-left.
      /// </summary>
      int VERTEX = 4;

      public ResizeAdorner_Rect(UIElement adornedElement)
          : base(adornedElement)
      {
         FAdornedElement = (FrameworkElement)adornedElement;

         this.FVisuals = new VisualCollection(this);
         this.FHandles = new List<ResizeHandleLarge>();
         for (int i = 0; i < VERTEX; i++)
         {
            ResizeHandleLarge node = new ResizeHandleLarge();
            // Even indices (top-left, bottom-right) lie on the NW-SE diagonal and odd indices on
            // NE-SW, which matches the cursor arrows.
            node.Cursor = (i % 2 == 0) ? Cursors.SizeNWSE : Cursors.SizeNESW;
            // The shared drag handler reads this index to know which corner is being moved.
            node.Tag = i;
            node.DragDelta += new DragDeltaEventHandler(ResizeHandle_DragDelta);
            FHandles.Add(node);
            FVisuals.Add(node);
         }
      }

      // Arrange the Adorners.
      protected override Size ArrangeOverride(Size finalSize)
      {
         double adornerWidth = FHandles[0].Width;
         double adornerHeight = FHandles[0].Height;
         double w = FAdornedElement.ActualWidth;
         double h = FAdornedElement.ActualHeight;
         // The corners follow the handle index order and use the rendered size. Each handle is
         // centred on its corner.
         Point[] corners = { new Point(0, 0), new Point(w, 0), new Point(w, h), new Point(0, h) };

         for (int i = 0; i < VERTEX; i++)
         {
            FHandles[i].Arrange(new Rect(
                corners[i].X - adornerWidth / 2,
                corners[i].Y - adornerHeight / 2,
                adornerWidth, adornerHeight)
                );
         }
         return finalSize;
      }

      private void ResizeHandle_DragDelta(object sender, DragDeltaEventArgs e)
      {
         var elm = sender as ResizeHandleLarge;
         if (elm == null) return;

         int index = (int)(elm.Tag);
         double width = FAdornedElement.Width;
         double height = FAdornedElement.Height;
         // Left-hand handles move the left edge, top handles the top edge.
         if (index == 0 || index == 3)
         {
            // The new width is clamped first, and then Left moves by the change that actually
            // happened, so the right edge stays put even when clamping stops the drag. Example
            // with Left 10 and Width 50: a drag of -20 gives width 70 and Left -10. A drag of +60
            // gives width 1 and Left 59; in both cases the right edge stays at 60.
            double newWidth = Math.Max(1.0, width - e.HorizontalChange);
            Canvas.SetLeft(FAdornedElement, Canvas.GetLeft(FAdornedElement) + width - newWidth);
            width = newWidth;
         }
         else
         {
            width = Math.Max(1.0, width + e.HorizontalChange);
         }
         if (index == 0 || index == 1)
         {
            double newHeight = Math.Max(1.0, height - e.VerticalChange);
            Canvas.SetTop(FAdornedElement, Canvas.GetTop(FAdornedElement) + height - newHeight);
            height = newHeight;
         }
         else
         {
            // Bottom handles change only the height and leave Top alone.
            height = Math.Max(1.0, height + e.VerticalChange);
         }
         FAdornedElement.Width = width;
         FAdornedElement.Height = height;
      }
   }
}
