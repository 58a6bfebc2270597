/*
 * Drag thumb for ResizeAdorner_Line whose look comes from the application resource
 * STYLE_LargeThumb.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace melnolin.Wpf.DrawTools
{
   // 大型用
   internal class ResizeHandleLarge : Thumb
   {
      public ResizeHandleLarge()
      {
         Style = (Style)Application.Current.Resources[ "STYLE_LargeThumb"];
      }

   }

}
