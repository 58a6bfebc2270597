/*
 * Builds a dismissable popup of set-theory and logic symbol buttons: SetupList fills FList, and
 * each entry becomes a 25×25 button that holds its CharCode in Tag and sends its click to the
 * shared button_Click handler. The buttons are laid out in a bordered 200-pixel WrapPanel. Unlike
 * the other popups, the pictures come from this class's own GetBitmapImage, which draws the symbol
 * as text into a vector image instead of asking g for one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Ink;
using System.Globalization;


using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
   public class SetPopup : ToolPopupBase
   {
      List<CharCode> FList;


      public SetPopup()
      {
         SetupList();

         var panel = new WrapPanel();
         panel.Orientation = Orientation.Horizontal;
         panel.VerticalAlignment = VerticalAlignment.Top;
         panel.HorizontalAlignment = HorizontalAlignment.Left;
         panel.ItemWidth = 28;
         panel.ItemHeight = 28;
         // The 34 entries, at 7 cells per row (200 / 28), give four full rows and a fifth row of
         // 6.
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
            // Only Char is read, so each entry needs just a first code.
            img.Source = GetBitmapImage(FList[i].Char.Value);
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

      /// <summary>
      /// Draws one character as black 13-point Cambria text at the origin of a DrawingGroup and
      /// wraps the group in a DrawingImage; the image's size follows the drawing's bounds rather
      /// than a fixed 16×16.
      /// </summary>
      private DrawingImage GetBitmapImage(ushort code )
      {
         DrawingGroup drawingGroup = new DrawingGroup();

         DrawingContext context = drawingGroup.Open(); 
         // The cast takes the code as one UTF-16 unit, so a ushort always yields exactly one char.
         string txt = ((char)code).ToString( ) ;
         FormattedText formattedText
            = new FormattedText(txt, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                new Typeface("Cambria"),
                                13.0, Brushes.Black);

         // These limit the text layout box to 16×16, the size of the Image the result is shown in.
         formattedText.MaxTextWidth = 16;
         formattedText.MaxTextHeight = 16;
         formattedText.SetFontWeight(FontWeights.Normal);
         formattedText.SetFontStyle(FontStyles.Normal); 
            
         context.DrawText(formattedText, new System.Windows.Point(0,0 ));
         // Close commits the drawn text to drawingGroup; the group holds nothing until it runs.
         context.Close();

         // Then you can create a DrawingImage (which derives from ImageSource), and use that as the
         // background for a control.
         return new DrawingImage(drawingGroup);
      }


      private void SetupList()
      {
         // Entries are drawn in this order, row by row, seven to a row.
         FList = new List<CharCode>();
         FList.Add(new CharCode("Set C", 0x2102));
         FList.Add(new CharCode("Set H", 0x210d));
         FList.Add(new CharCode("Set N", 0x2115));
         FList.Add(new CharCode("Set P", 0x2119));
         FList.Add(new CharCode("Set Q", 0x211a));
         FList.Add(new CharCode("Set R", 0x211d));
         FList.Add(new CharCode("Set Z", 0x2124));
         FList.Add(new CharCode("Empty Set", 0x2205));
         FList.Add(new CharCode("Element Of", 0x2208));
         FList.Add(new CharCode("Contains As Member", 0x220b));
         FList.Add(new CharCode("Not An Element Of", 0x2209));
         FList.Add(new CharCode("Does Not Contains As Member", 0x220c));
         FList.Add(new CharCode("Subset Of", 0x2282));
         FList.Add(new CharCode("Not A Subset Of", 0x2284));
         FList.Add(new CharCode("Subset Of Or Equal To", 0x2286));
         FList.Add(new CharCode("Subset Of Above Equals", 0x2ac5));
         FList.Add(new CharCode("Subset Of With Not Equal To", 0x228a));
         FList.Add(new CharCode("Superset Of", 0x2283));
         FList.Add(new CharCode("Not A Superset Of", 0x2285));
         FList.Add(new CharCode("Superset Of Or Equal To", 0x2287));
         FList.Add(new CharCode("Superset Of Above Equals", 0x2ac6));
         FList.Add(new CharCode("Superset Of With Not Uqual To", 0x228b));
         FList.Add(new CharCode("Intersection", 0x2229));
         FList.Add(new CharCode("Union", 0x222a));
         FList.Add(new CharCode("N-Ary Summation", 0x2211));
         FList.Add(new CharCode("Set Minus", 0x2216));
         FList.Add(new CharCode("N-Ary Product", 0x220f));
         FList.Add(new CharCode("N-Ary Coproduct", 0x2210));
         FList.Add(new CharCode("Exclude", 0x25b3));
         FList.Add(new CharCode("Logical And", 0x22c0));
         FList.Add(new CharCode("Logical Or", 0x22c1));
         FList.Add(new CharCode("Tilde", 0x0223c));
         FList.Add(new CharCode("Asymptotically Equal To", 0x2243));
         FList.Add(new CharCode("Colon Equals", 0x2254));
      }


   }
}
