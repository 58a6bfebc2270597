/*
 * Builds a dismissable popup with one button per entry in its Greek letter list: SetupList fills
 * FList in display order, and the constructor makes a 25×25 image button for each entry. Each
 * button stores its CharCode in Tag and routes its click to the shared button_Click handler. The
 * buttons sit in a fixed-width WrapPanel inside a one-pixel border that becomes the popup's
 * content. Unlike the bracket popup, each picture is made from a single code.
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
   public class GreekSmallPopup : ToolPopupBase
   {
      List<CharCode> FList;
      
      public GreekSmallPopup()
      {
         SetupList();

         var panel = new WrapPanel();
         panel.Orientation = Orientation.Horizontal;
         panel.VerticalAlignment = VerticalAlignment.Top;
         panel.HorizontalAlignment = HorizontalAlignment.Left;
         panel.ItemWidth = 28;
         panel.ItemHeight = 28;
         // Seven 28-pixel cells fit across 200 pixels, so the 25 letters wrap into rows of 7, 7, 7
         // and 4.
         panel.Width = 200;
         panel.Background = g.PopupBackgroundBrush;

         for (int i = 0; i < FList.Count; i++)
         {
            Button btn = new Button();
            btn.Width = 25;
            btn.Height = 25;
            btn.ToolTip = FList[i].Name;
            btn.Tag = FList[i];
            // FindResource throws if the STYLE_ImageButton key is missing, and the as-cast gives a
            // null Style if the resource is of another type.
            btn.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
            btn.Click += new RoutedEventHandler(button_Click);
            
            Image img = new Image();
            img.Width = 16;
            img.Height = 16;
            // Stretch.None draws the picture at its own size inside the 16×16 box rather than
            // scaling it to fit.
            img.Stretch = System.Windows.Media.Stretch.None;
            img.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
            btn.Content = img;

            panel.Children.Add(btn);
         }


         Border border = new Border();
         border.BorderBrush = g.PopupBorderBrush;
         border.BorderThickness = new Thickness(1);

         border.Child = panel;
         this.Child = border;

         // With StaysOpen false, a click outside the popup closes it.
         StaysOpen = false;
      }

      private void SetupList()
      {
         FList = new List<CharCode>();
         FList.Add(new CharCode("Alpha", 0x3b1));
         FList.Add(new CharCode("Beta", 0x3b2));
         FList.Add(new CharCode("Gamma", 0x3b3));
         FList.Add(new CharCode("Delta", 0x3b4));
         FList.Add(new CharCode("Epsilon", 0x3b5));
         FList.Add(new CharCode("Zeta", 0x3b6));
         FList.Add(new CharCode("Eta", 0x3b7));
         FList.Add(new CharCode("Theta", 0x3b8));
         FList.Add(new CharCode("Iota", 0x3b9));
         FList.Add(new CharCode("Kappa", 0x3ba));
         FList.Add(new CharCode("Lamda", 0x3bb));
         FList.Add(new CharCode("Mu", 0x3bc));
         FList.Add(new CharCode("Nu", 0x3bd));
         FList.Add(new CharCode("Xi", 0x3be));
         FList.Add(new CharCode("Omicron", 0x3bf));
         FList.Add(new CharCode("Pi", 0x3c0));
         FList.Add(new CharCode("Rho", 0x3c1));
         FList.Add(new CharCode("Final Sigma", 0x3c2));
         FList.Add(new CharCode("Sigma", 0x3c3));
         FList.Add(new CharCode("Tau", 0x3c4));
         FList.Add(new CharCode("Upsilon", 0x3c5));
         FList.Add(new CharCode("Phi", 0x3c6));
         FList.Add(new CharCode("Chi", 0x3c7));
         FList.Add(new CharCode("Psi", 0x3c8));
         FList.Add(new CharCode("Omega", 0x3c9));
      }

   }


}
