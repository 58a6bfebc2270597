/*
 * Builds a dismissable popup of bracket-pair buttons: SetupList fills FList, then the constructor
 * turns each entry into a 25×25 image button whose picture comes from both of its codes and whose
 * Tag holds the entry. It lays the buttons out in a WrapPanel, wraps that in a one-pixel border
 * and makes the border the popup's content. Clicks from every button go to the one shared
 * button_Click handler.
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
   public class BracketPopup : ToolPopupBase
   {
      List<CharCode> FList;


      public BracketPopup()
      {
         // FList must be filled before the loop below reads it, so this call has to stay first.
         SetupList();

         var panel = new WrapPanel();
         panel.Orientation = Orientation.Horizontal;
         panel.VerticalAlignment = VerticalAlignment.Top;
         panel.HorizontalAlignment = HorizontalAlignment.Left;
         panel.ItemWidth = 28;
         panel.ItemHeight = 28;
         // With 28-pixel cells in a 200-pixel width, a row holds 7 buttons (200 / 28 = 7.1), so
         // the 13 brackets fill two rows of 7 and 6.
         panel.Width = 200;
         panel.Background = g.PopupBackgroundBrush;

         for (int i = 0; i < FList.Count; i++)
         {
            Button btn = new Button();
            btn.Width = 25;
            btn.Height = 25;
            btn.ToolTip = FList[i].Name;
            // The Tag keeps the whole CharCode, so code that gets hold of the button, such as a
            // click handler through its sender, can read which pair it stands for.
            btn.Tag = FList[i];
            btn.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
            btn.Click += new RoutedEventHandler(button_Click);

            Image img = new Image();
            img.Width = 16;
            img.Height = 16;
            img.Stretch = System.Windows.Media.Stretch.None;
            // Both Char and Char2 are read with .Value, so every entry in this list is built with
            // an opening and a closing code.
            img.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value, FList[i].Char2.Value);
            btn.Content = img;

            panel.Children.Add(btn);
         }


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
         FList.Add(new CharCode("Parenthesis", 0x28, 0x29));
         FList.Add(new CharCode("Square", 0x5b, 0x5d));
         FList.Add(new CharCode("Curly", 0x7b, 0x7d));
         FList.Add(new CharCode("Tortoise Shell", 0x3014, 0x3015));
         FList.Add(new CharCode("Angle", 0x27e8, 0x27e9));
         FList.Add(new CharCode("Double Angle", 0x27ea, 0x27eb));
         FList.Add(new CharCode("White Parenthesis", 0x2985, 0x2986));
         FList.Add(new CharCode("White Square", 0x27e6, 0x27e7));
         FList.Add(new CharCode("White Curly Bracket", 0x2983, 0x2984));
         FList.Add(new CharCode("Black Tortoise Shell", 0x2997, 0x2998));
         FList.Add(new CharCode("White Lenticular", 0x3016, 0x3017));

         FList.Add(new CharCode("Z Notation Image Bracket", 0x2987, 0x2988));
         FList.Add(new CharCode("Z Notation Binding Bracket", 0x2989, 0x298a));
      }

   }
}
