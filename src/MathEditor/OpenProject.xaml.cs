/*
 * A dialog that lists the projects in ProjectFolder, one row per .xmlini file, showing the file's
 * base name and the description read from it. Selecting a row updates ProjectName and Description,
 * which the caller reads after OK; OK and Cancel only set DialogResult. The image button looks for
 * a picture of the selected project next to its file and shows it in a popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Media;
using System.Windows.Shapes;
using melnolin.Wpf.Utility;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;

namespace melnolin.Wpf.MathEditor
{
	/// <summary>
	/// OpenProject.xaml の相互作用ロジック
	/// </summary>
	public partial class OpenProject : Window
	{
		//OD:プロジェクト情報格納クラス
		private class ProjectData
		{
			/// <summary>
			/// ProjectData is the row type bound to the grid, holding one project's name and
			/// description.
			/// </summary>
			private string FProjectName;
			private string FDescription;
			public string ProjectName { get { return FProjectName; } set { FProjectName = value; } }
			public string Description { get { return FDescription; } set { FDescription = value; } }

			public ProjectData(string name, string description)
			{
				FProjectName = name;
				FDescription = description;
			}
		}

		private string FProjectFolder;
		/// <summary>
		/// These start empty, so a dialog that never gets a selection returns empty strings.
		/// </summary>
		private string FProjectName = string.Empty;
		private string FDescription = string.Empty;
		private Window FOwnerWindow;

		#region OD:プロパティ
		//=============================================================
		//OD:プロパティ
		//=============================================================
		public string ProjectFolder
		{
			get { return FProjectFolder; }
			set { FProjectFolder = value; }
		}
		public string ProjectName
		{
			get { return(this.FProjectName); }
			set { this.FProjectName = value; }
		}
		public string Description
		{
			get { return(this.FDescription); }
			set { this.FDescription = value; }
		}
		public Window OwnerWindow
		{
			get { return (this.FOwnerWindow); }
			set { this.FOwnerWindow = value; }
		}
		#endregion

		//=============================================================
		//OD:コンストラクタ
		//=============================================================
		public OpenProject()
		{
			InitializeComponent();
		}

		//=============================================================
		//OD:プロジェクトのリストアップ
		//=============================================================
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.FOwnerWindow != null)
			{
				// The dialog is placed 50 units right of and below the owner's top-left corner.
				this.Left = this.FOwnerWindow.Left + 50.0;
				this.Top = this.FOwnerWindow.Top + 50.0;
			}

			//OD:プロジェクトのリストアップ
			//OD:グリッドにプロジェクト名と概説を表示する。
			//OD:プロジェクトの画像を表示する。
			IEnumerable<string> pathList = Directory.EnumerateFiles(this.FProjectFolder, "*.xmlini");

			List<OpenProject.ProjectData> projectList = new List<OpenProject.ProjectData>();
			foreach (string path in pathList)
			{
				// Each project file is opened to read its description from the general section,
				// cast to string.
				XmlIni ini = new XmlIni(path);
				//OD:拡張子を取り除く
				string projectName = System.IO.Path.GetFileNameWithoutExtension(path);
				string description = (string)ini.ReadValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, "");
				OpenProject.ProjectData pdata = new ProjectData(projectName, description);
				projectList.Add(pdata);
			}
			// The grid shows the collected rows, and index 0 pre-selects the first project when
			// there is one.
			this.dataGrid.ItemsSource = projectList;
			this.dataGrid.SelectedIndex = 0;
		}

		//OD:OKボタン
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
		//OD:キャンセルボタン
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
		//OD:プロジェクトの画像表示 
		private void btnShowImage_Click(object sender, RoutedEventArgs e)
		{
			// Only the first selected cell is used to find the project row.
			IList<DataGridCellInfo> cells = this.dataGrid.SelectedCells;
			string imagePath = string.Empty;
			string imageFileName = string.Empty;

			if (cells.Count < 1)
			{
				return;
			}
			OpenProject.ProjectData item = (OpenProject.ProjectData)cells[0].Item;
			// The extensions are tried in the order png, jpg, bmp, and the first file that exists
			// is shown; if both Alpha.png and Alpha.jpg exist, Alpha.png is used.
			imagePath = System.IO.Path.Combine(this.FProjectFolder, item.ProjectName + ".png");
			if (File.Exists(imagePath) == true)
			{
				imageFileName = item.ProjectName;
			}
			else
			{
				imagePath = System.IO.Path.Combine(this.FProjectFolder, item.ProjectName + ".jpg");
				if (File.Exists(imagePath) == true)
				{
					imageFileName = item.ProjectName;
				}
				else
				{
					imagePath = System.IO.Path.Combine(this.FProjectFolder, item.ProjectName + ".bmp");
					if (File.Exists(imagePath) == true)
					{
						imageFileName = item.ProjectName;
					}
				}
			}
			if (imageFileName != string.Empty)
			{
				// The project whose image is shown also becomes the chosen ProjectName.
				this.FProjectName = imageFileName;
				Image imageDiagram = new Image();
				imageDiagram.Stretch = Stretch.None;
				imageDiagram.Margin = new Thickness(6);
				imageDiagram.Source = new BitmapImage(new Uri(imagePath, UriKind.Absolute));
						
				Border border = new Border();
				border.Background = Brushes.White;
				border.BorderBrush = g.PopupBorderBrush;
				border.BorderThickness = new Thickness(1);
				border.Child = imageDiagram;

				Popup popup = new Popup();
				popup.AllowsTransparency = true;
				popup.PopupAnimation = PopupAnimation.Slide;
				popup.Child = border;
				popup.StaysOpen = false;
				// The popup's rectangle starts 100 units right of and 150 units below the window's
				// top-left corner.
				popup.PlacementRectangle = new Rect(this.Left + 100.0, this.Top + 150.0, imageDiagram.ActualWidth + 20, imageDiagram.ActualHeight + 20);
				popup.IsOpen = true;
			}
			else
			{
				// When none of the three files exists, only a message is shown.
				MessageBox.Show("画像ファイルはありません。", "情報");
			}
		}

		//OD:プロジェクト名を変更する。
		private void dataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			// Only newly added cells are read, so a pure deselection keeps the last chosen values.
			IList<DataGridCellInfo> cells = e.AddedCells;
			if (cells.Count < 1)
			{
				return;
			}
			OpenProject.ProjectData item = (OpenProject.ProjectData)cells[0].Item;
			this.FProjectName = item.ProjectName;
			this.FDescription = item.Description;
		}
    }
}
