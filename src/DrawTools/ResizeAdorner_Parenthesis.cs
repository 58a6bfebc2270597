/*
 * Puts one drag handle at the far end of a ParenthesisTool and turns drags along the tool's long
 * axis into changes of Length. IsVertical reads Position on each call to decide whether that axis
 * is y (Left, Right) or x (Top, Bottom). The constructor uses it once, to pick the cursor.
 * ArrangeOverride and the drag handler use it every time they run.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;

namespace melnolin.Wpf.DrawTools
{
   /// <summary>
   /// Adorner with one drag handle at the far end of a ParenthesisTool, changing its Length.
   /// </summary>
   public class ResizeAdorner_Parenthesis : Adorner
   {
      ResizeHandleLarge FHandle;
      ParenthesisTool FAdornedElement;
      VisualCollection FVisuals;

      protected override int VisualChildrenCount
      {
         get { return FVisuals.Count; }
      }

      protected override Visual GetVisualChild(int index)
      {
         return FVisuals[index];
      }

      public ResizeAdorner_Parenthesis(UIElement adornedElement)
          : base(adornedElement)
      {
         FAdornedElement = (ParenthesisTool)adornedElement;

         // The handle is this adorner's only visual child, exposed to WPF through
         // VisualChildrenCount and GetVisualChild.
         this.FVisuals = new VisualCollection(this);
         FHandle = new ResizeHandleLarge();
         // The cursor is chosen from the Position the tool has at construction.
         FHandle.Cursor = IsVertical() ? Cursors.SizeNS : Cursors.SizeWE;
         FHandle.DragDelta += new DragDeltaEventHandler(ResizeHandle_DragDelta);
         FVisuals.Add(FHandle);
      }

      // "(" and ")" run downwards, the top and bottom ones to the right.
      private bool IsVertical()
      {
         return FAdornedElement.Position == ParenthesisPosition.Left
            || FAdornedElement.Position == ParenthesisPosition.Right;
      }

      // Arrange the Adorners.
      protected override Size ArrangeOverride(Size finalSize)
      {
         double adornerWidth = FHandle.Width;
         double adornerHeight = FHandle.Height;
         // The handle is centred across the element and placed at Length along it, so it follows
         // each change of Length on the next arrange.
         Point end = IsVertical()
            ? new Point(FAdornedElement.ActualWidth / 2, FAdornedElement.Length)
            : new Point(FAdornedElement.Length, FAdornedElement.ActualHeight / 2);

         FHandle.Arrange(new Rect(
             end.X - adornerWidth / 2,
             end.Y - adornerHeight / 2,
             adornerWidth, adornerHeight)
             );
         return finalSize;
      }

      private void ResizeHandle_DragDelta(object sender, DragDeltaEventArgs e)
      {
         double change = IsVertical() ? e.VerticalChange : e.HorizontalChange;
         // Only the far end moves, because the shape starts at 0. Length is clamped at 1. Example:
         // with Length 60, a drag of 15 gives 75, and a drag of -100 gives 1.
         FAdornedElement.Length = Math.Max(1.0, FAdornedElement.Length + change);
      }
   }
}
