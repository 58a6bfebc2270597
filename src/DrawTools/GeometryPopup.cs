/*
 * Builds a popup of geometry-symbol buttons. SetupList fills FList, then the constructor makes one
 * image button per entry in a 200-wide wrap panel and wraps it in a border. Each button carries
 * its CharCode in Tag, and all buttons share the button_Click handler from the base class.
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
	/// 幾何記号を選択するポップアップ
	/// </summary>
	public class GeometryPopup : ToolPopupBase
	{
		private List<CharCode> FList;

		//-------------------------------------------------------------
		public GeometryPopup()
		{
			// SetupList must run first, because FList is null until it does.
			SetupList();

			WrapPanel panel = new WrapPanel();
			panel.Orientation = Orientation.Horizontal;
			panel.VerticalAlignment = VerticalAlignment.Top;
			panel.HorizontalAlignment = HorizontalAlignment.Left;
			// 28-wide cells in a 200-wide panel fit 7 per row, so the 9 symbols take two rows of 7
			// and 2.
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
				// The Tag lets the shared click handler tell which symbol was chosen.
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
			// With StaysOpen false the popup closes when the user clicks outside it.
			this.StaysOpen = false;
		}
		//-------------------------------------------------------------
		private void SetupList()
		{
			// The order of these entries is the order of the buttons, and each name becomes its
			// tooltip.
			this.FList = new List<CharCode>();
			this.FList.Add(new CharCode("Identical To", 0x2261));
			this.FList.Add(new CharCode("Angle", 0x2220));
			this.FList.Add(new CharCode("Right Angle", 0x221f));
			this.FList.Add(new CharCode("Vertical", 0x23ca));
			this.FList.Add(new CharCode("Parallel To", 0x2225));
			this.FList.Add(new CharCode("Arc", 0x2312));
			this.FList.Add(new CharCode("Triangle", 0x25b3));
			this.FList.Add(new CharCode("Degree", 0x00b0));
			this.FList.Add(new CharCode("Inverted Lazy S", 0x223e));
		}
	}
}
