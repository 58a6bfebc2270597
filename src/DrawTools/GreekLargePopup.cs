/*
 * Shows a popup grid of buttons for the 24 uppercase Greek letters, each drawn as an image of its
 * character. The constructor first fills FList through SetupList, then makes one button per entry.
 * Each button carries its letter's name as a tooltip and wires its Click to button_Click. The
 * buttons sit in a wrapping panel inside a thin border, and that border becomes the popup's child.
 * StaysOpen is set to false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using melnolin.Wpf.Controls;
using melnolin.Wpf.MathEditor;


namespace melnolin.Wpf.DrawTools
{
    /// <summary>
    /// ギリシャ文字一覧ポップアップ
    /// </summary>
    public class GreekLargePopup : ToolPopupBase
    {
        // ギリシャ文字リスト
        private List<CharCode> FList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GreekLargePopup()
        {
            // ギリシャ文字コードをリストに格納する
            SetupList();
            // ラップパネルを生成する
            WrapPanel panel = new WrapPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.VerticalAlignment = VerticalAlignment.Top;
            panel.HorizontalAlignment = HorizontalAlignment.Left;
            // Cells are 28 by 28 in a 200-wide panel, so 7 fit per row (200 / 28 is about 7.1),
            // and the 24 letters fill rows of 7, 7, 7 and 3.
            panel.ItemWidth = 28;
            panel.ItemHeight = 28;
            panel.Width = 200;
            panel.Background = g.PopupBackgroundBrush;

            // ボタンを追加する
            for (int i = 0; i < FList.Count; i++)
            {
                var button = new System.Windows.Controls.Button();
                // The 25-pixel button sits in a 28-pixel cell, which leaves a 3-pixel gap between
                // neighbours.
                button.Width = 25;
                button.Height = 25;
                button.ToolTip = FList[i].Name;
                // The Tag carries the whole CharCode entry, so the one shared Click handler can
                // tell which letter was pressed.
                button.Tag = FList[i];
                button.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
                button.Click += button_Click;
                // イメージを生成しボタンの内容にする
                var image = new Image();
                image.Width = 16;
                image.Height = 16;
                // Stretch.None draws the bitmap at its own size within the 16 by 16 box instead of
                // scaling it to fit.
                image.Stretch = Stretch.None;
                image.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
                button.Content = image;
                panel.Children.Add(button);
            }
            // 周りを囲むボーダーを作る
            Border border = new Border();
            border.BorderBrush = g.PopupBorderBrush;
            border.BorderThickness = new Thickness(1);
            border.Child = panel;
            // ポップアップに設定
            this.Child = border;
            // 生存フラグ
            this.StaysOpen = false;

        }

        // ギリシャ文字をリストに格納する
        private void SetupList()
        {
            // A new list is made on each call, so calling it again replaces the entries rather
            // than appending to them.
            FList = new List<CharCode>();

            FList.Add(new CharCode("Alpha", 0x0391));
            FList.Add(new CharCode("Beta", 0x0392));
            FList.Add(new CharCode("Gamma", 0x0393));
            FList.Add(new CharCode("Delta", 0x0394));
            FList.Add(new CharCode("Epsilon", 0x0395));
            FList.Add(new CharCode("Zeta", 0x0396));
            FList.Add(new CharCode("Eta", 0x0397));
            FList.Add(new CharCode("Theta", 0x0398));
            FList.Add(new CharCode("Iota", 0x0399));
            FList.Add(new CharCode("Kappa", 0x039A));
            FList.Add(new CharCode("Lamda", 0x039B));
            FList.Add(new CharCode("Mu", 0x039C));
            FList.Add(new CharCode("Nu", 0x039D));
            FList.Add(new CharCode("Xi", 0x039E));
            FList.Add(new CharCode("Omicron", 0x039F));
            FList.Add(new CharCode("Pi", 0x03A0));
            FList.Add(new CharCode("Rho", 0x03A1));
            // The codes run consecutively from 0x0391 except for 0x03A2, which Unicode leaves
            // unassigned, so Sigma is 0x03A3.
            FList.Add(new CharCode("Sigma", 0x03A3));
            FList.Add(new CharCode("Tau", 0x03A4));
            FList.Add(new CharCode("Upsilon", 0x03A5));
            FList.Add(new CharCode("Phi", 0x03A6));
            FList.Add(new CharCode("Chi", 0x03A7));
            FList.Add(new CharCode("Psi", 0x03A8));
            FList.Add(new CharCode("Omega", 0x03A9));
           
        }
    }
}
