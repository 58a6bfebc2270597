/*
 * Builds a popup palette of non-mathematical symbols. SetupList fills FList, and it must run first
 * because the constructor loops over that list. Each entry becomes a 25x25 button that shows the
 * character rendered by g as a 16x16 bitmap and carries its CharCode in Tag. A click goes to the
 * inherited button_Click, which copies the codes into Char and Char2 and closes the popup. With
 * StaysOpen false, a click outside the popup also closes it.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
    /// <summary>
    /// 数学以外の記号（その他）のパレット
    /// </summary>
    public class NonMathPopup : ToolPopupBase
    {
        private List<CharCode> FList = null;

        public NonMathPopup()
        {
            SetupList();

            WrapPanel wrapPanel = new WrapPanel();
            wrapPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            wrapPanel.VerticalAlignment = VerticalAlignment.Top;
            wrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
            // Items are 28x28, which leaves a 3-pixel gap around each 25-pixel button. At Width
            // 200 a row holds 7 items (200 / 28 ≈ 7.1), so the 21 entries make 3 rows.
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
                // FindResource throws if the application defines no resource with this key.
                btn.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
                btn.Click += new RoutedEventHandler(button_Click);

                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                image.Width = 16;
                image.Height = 16;
                image.Stretch = System.Windows.Media.Stretch.None;
                // Every entry in FList is built with a code, so Char has a value. Char2 is not
                // drawn on the button.
                image.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
                btn.Content = image;
                wrapPanel.Children.Add(btn);
            }

            Border border = new Border();
            border.BorderBrush = g.PopupBorderBrush;
            border.BorderThickness = new Thickness(1);
            border.Child = wrapPanel;
            Child = border;
            StaysOpen = false;
        }

        private void SetupList()
        {
            // Every entry uses the one-code constructor, so a click leaves Char2 null.
            FList = new List<CharCode>();
            FList.Add(new CharCode("Reference Mark", 0x203B));
            FList.Add(new CharCode("Section Sign", 0x00A7));
            FList.Add(new CharCode("Pilcrow Sign", 0x00B6));
            FList.Add(new CharCode("Dagger", 0x2020));
            FList.Add(new CharCode("Double Dagger", 0x2021));
            FList.Add(new CharCode("Bullet", 0x2022));
            FList.Add(new CharCode("White Circle", 0x25CB));
            FList.Add(new CharCode("Black Circle", 0x25CF));
            FList.Add(new CharCode("Bullseye", 0x25CE));
            FList.Add(new CharCode("White Square", 0x25A1));
            FList.Add(new CharCode("Black Square", 0x25A0));
            FList.Add(new CharCode("White Up-Pointing Triangle", 0x25B3));
            FList.Add(new CharCode("Black Up-Pointing Triangle", 0x25B2));
            FList.Add(new CharCode("White Star", 0x2606));
            FList.Add(new CharCode("Black Star", 0x2605));
            FList.Add(new CharCode("Diamond", 0x25C7));
            FList.Add(new CharCode("Black Diamond", 0x25C6));
            FList.Add(new CharCode("Postal Mark", 0x3012));
            FList.Add(new CharCode("Ditto Mark", 0x3003));
            FList.Add(new CharCode("Numero Sign", 0x2116));
            FList.Add(new CharCode("Telephone Sign", 0x2121));
        }
    }
}
