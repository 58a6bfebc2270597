/*
 * Builds a popup of integral and differential operator buttons in the same way as the other symbol
 * popups. SetupList supplies named character entries, and the constructor renders each one as an
 * image button with the entry as Tag and the shared button_Click handler, inside a bordered wrap
 * panel 200 pixels wide.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
    public class IntegralPopup : ToolPopupBase
    {
        /// <summary>
        /// Stays null until SetupList, which the constructor runs before anything reads the list.
        /// </summary>
        private List<CharCode> FList = null;

        public IntegralPopup()
        {
            SetupList();

            WrapPanel wrapPanel = new WrapPanel();
            wrapPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            wrapPanel.VerticalAlignment = VerticalAlignment.Top;
            wrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
            // 28-pixel cells in a 200-pixel panel give seven buttons per row, so the eleven
            // entries here fill one row of 7 and one of 4.
            wrapPanel.ItemWidth = 28;
            wrapPanel.ItemHeight = 28;
            wrapPanel.Width = 200;
            wrapPanel.Background = g.PopupBackgroundBrush;

            for (int i = 0; i < FList.Count; i++)
            {
                Button btn = new Button();
                btn.Width = 25;
                btn.Height = 25;
                btn.ToolTip = FList[i].Name;
                btn.Tag = FList[i];
                btn.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
                btn.Click += new RoutedEventHandler(button_Click);

                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                image.Width = 16;
                image.Height = 16;
                image.Stretch = System.Windows.Media.Stretch.None;
                // Stretch None draws the glyph bitmap at its own pixel size inside the 16-pixel
                // box instead of scaling it.
                image.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
                btn.Content = image;
                wrapPanel.Children.Add(btn);
            }

            Border border = new Border();
            border.BorderBrush = g.PopupBorderBrush;
            border.BorderThickness = new Thickness(1);
            border.Child = wrapPanel;
            Child = border;
            // With StaysOpen false the popup closes when the user clicks elsewhere.
            StaysOpen = false;
        }

        /// <summary>
        /// Each Add yields one button, in the order written.
        /// </summary>
        private void SetupList()
        {
            FList = new List<CharCode>();
            FList.Add(new CharCode("Partial Differential", 0x2202));
            FList.Add(new CharCode("Integral", 0x222B));
            FList.Add(new CharCode("Double Integral", 0x222C));
            FList.Add(new CharCode("Triple Integral", 0x222D));
            FList.Add(new CharCode("Contour Integral", 0x222E));

            FList.Add(new CharCode("Surface Integral", 0x222F));
            FList.Add(new CharCode("Volumn Integral", 0x2230));
            FList.Add(new CharCode("Nabra", 0x2207));
            FList.Add(new CharCode("Increment", 0x2206));
            FList.Add(new CharCode("Contour Integral", 0x222E));
            FList.Add(new CharCode("Contour Integral", 0x222E));
        }
    }
}
