/*
 * Builds a popup of logic and identity symbol buttons. SetupList fills the named character list,
 * and the constructor makes each entry an image button with a tooltip, the entry as Tag and the
 * inherited button_Click handler, laid out in a bordered wrap panel.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
    public class LogicalPopup : ToolPopupBase
    {
        /// <summary>
        /// Must be filled by SetupList before the constructor's loop reads it.
        /// </summary>
        private List<CharCode> FList = null;

        public LogicalPopup()
        {
            SetupList();

            WrapPanel wrapPanel = new WrapPanel();
            wrapPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            wrapPanel.VerticalAlignment = VerticalAlignment.Top;
            wrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
            // Seven 28-pixel cells fit the 200-pixel width, so the eight entries here show as a
            // row of 7 and a row of 1.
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
                // Every button shares one handler; the sender's Tag says which entry was clicked.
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
            // StaysOpen false lets a click outside close the popup.
            StaysOpen = false;
        }

        private void SetupList()
        {
            FList = new List<CharCode>();
            FList.Add(new CharCode("Logical And", 0x22C0));
            FList.Add(new CharCode("Logical Or", 0x22C1));
            FList.Add(new CharCode("Logical Not", 0x00AC));
            FList.Add(new CharCode("Reversed Not Sign", 0x2310));
            FList.Add(new CharCode("Logical And Not", 0x27D8));

            FList.Add(new CharCode("Logical Or Not", 0x27D9));
            FList.Add(new CharCode("Identical To", 0x2261));
            FList.Add(new CharCode("Not Identical To", 0x2262));
        }
    }
}
