/*
 * Builds a popup of operator-symbol buttons with the same layout as the geometry popup. SetupList
 * fills FList, the constructor makes one image button per entry in a 200-wide wrap panel inside a
 * border, and each button keeps its CharCode in Tag for the shared button_Click handler from the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using melnolin.Wpf.MathEditor;

namespace melnolin.Wpf.DrawTools
{
	/// <summary>
	/// 演算子記号を選択するポップアップ
	/// </summary>
	public class OperatorPopup : ToolPopupBase
	{
		private List<CharCode> FList;

		//-------------------------------------------------------------
		public OperatorPopup()
		{
			// FList must be filled before the loop below reads it.
			SetupList();

			WrapPanel panel = new WrapPanel();
			panel.Orientation = Orientation.Horizontal;
			panel.VerticalAlignment = VerticalAlignment.Top;
			panel.HorizontalAlignment = HorizontalAlignment.Left;
			// With 28-wide cells in a 200-wide panel, 7 buttons fit per row, so the 20 operators
			// take rows of 7, 7 and 6.
			panel.ItemWidth = 28;
			panel.ItemHeight = 28;
			panel.Width = 200;
			panel.Background = g.PopupBackgroundBrush;

			for (int i = 0; i < FList.Count; i++)
			{
				Button button = new Button();
				button.Width = 25;
				button.Height = 25;
				button.ToolTip = FList[i].Name;
				// The Tag is how the shared click handler learns which operator was picked.
				button.Tag = FList[i];
				button.Style = Application.Current.FindResource("STYLE_ImageButton") as Style;
				button.Click += new RoutedEventHandler(button_Click);
				Image ima = new Image();
				ima.Width = 16;
				ima.Height = 16;
				ima.Stretch = System.Windows.Media.Stretch.None;
				ima.Source = g.GetBitmapImageFromCharCode(FList[i].Char.Value);
				button.Content = ima;
				panel.Children.Add(button);
			}

			Border border = new Border();
			border.BorderBrush = g.PopupBorderBrush;
			border.BorderThickness = new Thickness(1);
			border.Child = panel;
			this.Child = border;
			// StaysOpen false closes the popup on a click outside it.
			this.StaysOpen = false;
		}
		//-------------------------------------------------------------
		private void SetupList()
		{
			// Entries appear in this order, and each name is shown as the button's tooltip exactly
			// as written, including the Japanese ones.
			this.FList = new List<CharCode>();
			this.FList.Add(new CharCode("Plus", 0x002b));
			this.FList.Add(new CharCode("Minus", 0x2212));
			this.FList.Add(new CharCode("Multiple", 0x2a2f));
			this.FList.Add(new CharCode("Asterisk", 0x002a));
			this.FList.Add(new CharCode("Division Slash", 0x2215));
			this.FList.Add(new CharCode("Divide", 0x00f7));
			this.FList.Add(new CharCode("Plus-Minus", 0x00b1));
			this.FList.Add(new CharCode("Minus-Plus", 0x2213));
			this.FList.Add(new CharCode("Equals", 0x003d));
			this.FList.Add(new CharCode("Not Equal To", 0x2260));
			this.FList.Add(new CharCode("Approximately Equal To", 0x2252));
			this.FList.Add(new CharCode("Almost Equal To", 0x2248));
			this.FList.Add(new CharCode("Square Root", 0x221a));
			this.FList.Add(new CharCode("Dot Operator", 0x22c5));
			this.FList.Add(new CharCode("Does Not Devide", 0x2224));
			this.FList.Add(new CharCode("Broken Bar", 0x00a6));
			this.FList.Add(new CharCode("左斜め線", 0x002f));
			this.FList.Add(new CharCode("右斜め線", 0x005c));
			this.FList.Add(new CharCode("縦線", 0x007c));
			this.FList.Add(new CharCode("横線", 0x2014));
		}
	}
}
