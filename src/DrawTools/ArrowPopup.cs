/*
 * Builds a popup grid of arrow-symbol buttons. SetupList fills the character list first, then the
 * constructor turns each entry into a 25-pixel button that shows the glyph as a 16-pixel image,
 * uses the name as tooltip and keeps the entry as Tag. The buttons go into a bordered wrap panel
 * that becomes the popup's content, and all of them share the inherited button_Click handler.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
    public class ArrowPopup : ToolPopupBase
    {
        /// <summary>
        /// Null until SetupList runs, so the constructor must call SetupList before it loops over
        /// the list.
        /// </summary>
        private List<CharCode> FList = null;

        public ArrowPopup()
        {
            SetupList();

            WrapPanel wrapPanel = new WrapPanel();
            wrapPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            wrapPanel.VerticalAlignment = VerticalAlignment.Top;
            wrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
            // Each button sits in a 28-pixel cell, so the 200-pixel panel fits seven per row (7 ×
            // 28 = 196); the 15 arrows here make rows of 7, 7 and 1.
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
                // The entry travels with the button, which is the sender passed to the click
                // handler.
                btn.Tag = FList[i];
                // FindResource throws if the application resources hold no STYLE_ImageButton
                // entry.
                btn.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
                btn.Click += new RoutedEventHandler(button_Click);

                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                image.Width = 16;
                image.Height = 16;
                image.Stretch = System.Windows.Media.Stretch.None;
                image.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
                btn.Content = image;
                wrapPanel.Children.Add(btn);
            }

            Border border = new Border();
            border.BorderBrush = g.PopupBorderBrush;
            border.BorderThickness = new Thickness(1);
            border.Child = wrapPanel;
            Child = border;
            // With StaysOpen false the popup closes when the user clicks outside it.
            StaysOpen = false;
        }

        /// <summary>
        /// List order is button order, left to right and then top to bottom.
        /// </summary>
        private void SetupList()
        {
            FList = new List<CharCode>();
            FList.Add(new CharCode("Left Right White Arrow", 0x2B04));
            FList.Add(new CharCode("Upwards Black Arrow", 0x2B06));
            FList.Add(new CharCode("Downwards Black Arrow", 0x2B07));
            FList.Add(new CharCode("Left Right Black Arrow", 0x2B0C));
            FList.Add(new CharCode("Up Down Black Arrow", 0x2B0D));
            FList.Add(new CharCode("Horizontal Line Extension", 0x23AF));
            FList.Add(new CharCode("Long Leftwards Arrow", 0x27F5));
            FList.Add(new CharCode("Long Rightwards Arrow", 0x27F6));
            FList.Add(new CharCode("Long Left Right Arrow", 0x27F7));
            FList.Add(new CharCode("Long Leftwards Double Arrow", 0x27F8));
            FList.Add(new CharCode("Long Rightwards Double Arrow", 0x27F9));
            FList.Add(new CharCode("Long Left Right Double Arrow", 0x27FA));
            FList.Add(new CharCode("Leftwards Arrow with Stroke", 0x219A));
            FList.Add(new CharCode("Rightwards Arrow with Stroke", 0x219B));
            FList.Add(new CharCode("Left-Right Arrow with Stroke", 0x21AE));
        }
    }
}
