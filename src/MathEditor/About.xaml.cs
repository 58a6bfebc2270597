/*
 * An about window that fills in the program's file version and a fixed block of information text
 * when it loads, and closes on OK.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Diagnostics;

namespace melnolin.Wpf.MathEditor
{
	/// <summary>
	/// About.xaml の相互作用ロジック
	/// </summary>
	public partial class About : Window
	{
		public About()
		{
			InitializeComponent();
		}

		//=============================================================
		//OD:バージョン情報と表示
		//=============================================================
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			//OD:ダイアログを終了
			this.Close();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
	        // The version comes from the file version resource of the assembly that started the
	        // process, shown after the prefix "ver.".
	        FileVersionInfo ver = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
	        txtVersion.Text = "ver." + ver.FileVersion;

			// The fixed lines are joined with CRLF so each appears on its own line.
			txtInfo.Text =
				"2012/05/05" + "\r\n" +
				"sample-author" + "\r\n" +
				"author@mail.example" + "\r\n" +
				"http://www.author.example/index.html";
		}
	}
}
