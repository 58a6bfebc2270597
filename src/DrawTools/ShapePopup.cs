/*
 * Builds a dismissable popup of four buttons: three from FList and one extra added by hand. Each
 * is a 25×25 image button whose Tag holds a CharCode and whose click goes to the shared
 * button_Click handler, and all four sit in a bordered 200-pixel WrapPanel. The first two list
 * entries are pictured from one code, the third from two, and the extra button from an image file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Ink;


using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
   public class ShapePopup : ToolPopupBase
   {
      List<CharCode> FList;

      public ShapePopup()
      {
         SetupList();

         var panel = new WrapPanel();
         panel.Orientation = Orientation.Horizontal;
         panel.VerticalAlignment = VerticalAlignment.Top;
         panel.HorizontalAlignment = HorizontalAlignment.Left;
         panel.ItemWidth = 28;
         panel.ItemHeight = 28;
         panel.Width = 200;
         panel.Background = g.PopupBackgroundBrush;

         for (int i = 0; i < FList.Count; i++)
         {
            Button btn = new Button();
            btn.Width = 25;
            btn.Height = 25;
            btn.ToolTip = FList[i].Name;
            btn.Tag = FList[i];
            btn.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
            btn.Click += new RoutedEventHandler(button_Click);

            Image img = new Image();
            img.Width = 16;
            img.Height = 16;
            img.Stretch = System.Windows.Media.Stretch.None;
            // The split is by position, not by content: indices 0 and 1 use one code, and any
            // entry from index 2 on must carry a second code.
            if (i < 2)
            {
               
               img.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
            }
            else
            {
               img.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value, FList[i].Char2.Value);
            }
            btn.Content = img;

            panel.Children.Add(btn);
         }

         {
            Button btn = new Button();
            btn.Width = 25;
            btn.Height = 25;
            btn.ToolTip = "上下の丸カッコ";
            // These two codes are not drawn, since the picture comes from the file below, but the
            // Tag still hands the CharCode on like the other buttons.
            btn.Tag = new CharCode("上下の丸カッコ", 0x0001, 0x0002);
            btn.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
            btn.Click += new RoutedEventHandler(button_Click);

            Image img = new Image();
            img.Width = 16;
            img.Height = 16;
            img.Stretch = System.Windows.Media.Stretch.None;
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../images/ParenthesisV.png", UriKind.RelativeOrAbsolute));
            btn.Content = img;

            panel.Children.Add(btn);
         }




         // Four buttons need only 4 × 28 = 112 pixels, so they fit in one row.
         Border border = new Border();
         border.BorderBrush = g.PopupBorderBrush;
         border.BorderThickness = new Thickness(1);

         border.Child = panel;
         this.Child = border;

         StaysOpen = false;
      }

      private void SetupList()
      {
         FList = new List<CharCode>();
         // Order matters here: the loop above picks the one- or two-code picture by index.
         FList.Add(new CharCode("直線", 0x29f8));
         FList.Add(new CharCode("矩形", 0x2395));
         FList.Add(new CharCode("左右の丸カッコ", 0x28, 0x29));
      }
   }
}
