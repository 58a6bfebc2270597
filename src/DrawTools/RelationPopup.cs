/*
 * Builds a dismissable popup of relation and logic symbol buttons: SetupList fills FList, and each
 * entry becomes a 25×25 image button with its CharCode in Tag and its click sent to the shared
 * button_Click handler. The buttons are laid out in a bordered 200-pixel WrapPanel. Each picture
 * is made from the entry's single code.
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
   public class RelationPopup : ToolPopupBase
   {
      List<CharCode> FList;

      public RelationPopup()
      {
         SetupList();

         var panel = new WrapPanel();
         panel.Orientation = Orientation.Horizontal;
         panel.VerticalAlignment = VerticalAlignment.Top;
         panel.HorizontalAlignment = HorizontalAlignment.Left;
         panel.ItemWidth = 28;
         panel.ItemHeight = 28;
         // The ten symbols wrap as 7 then 3, since 200 / 28 allows 7 cells per row.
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
            // Only Char is read here, so entries need no second code, but Char must hold a value
            // for every entry.
            img.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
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
         // List order is the button order, left to right and then row by row.
         FList = new List<CharCode>();
         FList.Add(new CharCode("Less Than", 0x3c)); 
         FList.Add(new CharCode("Less Than Over Equal To", 0x2266)); 
         FList.Add(new CharCode("Much Less Than", 0x226a)); 
         FList.Add(new CharCode("Greater Than", 0x3e)); 
         FList.Add(new CharCode("Greater Than Over Equal To", 0x2267)); 
         FList.Add(new CharCode("Much Greater Than", 0x226b)); 
         FList.Add(new CharCode("For All", 0x2200)); 
         FList.Add(new CharCode("There Exists", 0x2203)); 
         FList.Add(new CharCode("Therefore", 0x2234)); 
         FList.Add(new CharCode("Because", 0x2235)); 
       }
   }
}
