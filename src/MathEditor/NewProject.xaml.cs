/*
 * A modal dialog that collects a new project's name and description. Before showing it, the caller
 * sets ProjectFolder, which must not be null, along with OwnerWindow and the initial ProjectName
 * and Description. On load it places itself near the owner, fills the text boxes and collects the
 * names of existing .xmlini files. OK checks the name for invalid characters, asks before reusing
 * an existing name, then stores the entered values and sets DialogResult; Cancel only sets
 * DialogResult false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace melnolin.Wpf.MathEditor
{
	/// <summary>
	/// NewProject.xaml の相互作用ロジック
	/// </summary>
	public partial class NewProject : Window
	{
		/// <summary>
		/// These fields hold the caller's initial values and, after OK, the entered ones for the
		/// caller to read.
		/// </summary>
		private string FProjectName;
		private string FDescription;
		private Window FOwnerWindow;
        private string FProjectFolder;

		public string ProjectName
		{
			get { return (this.FProjectName); }
			set { this.FProjectName = value; }
		}
		public string Description
		{
			get { return (this.FDescription); }
			set { this.FDescription = value; }
		}
        public Window OwnerWindow
        {
            get { return (this.FOwnerWindow); }
            set { this.FOwnerWindow = value; }
        }
        public string ProjectFolder
        {
            get { return FProjectFolder; }
            set { FProjectFolder = value; }
        }

        /// <summary>
        /// Holds existing project names without extension and is filled once, in Window_Loaded.
        /// </summary>
        private List<string> FProjectList = new List<string>();

        public NewProject()
		{
			InitializeComponent();
		}

		//OD:初期値設定
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.FOwnerWindow != null)
			{
				// For example, an owner at (100, 80) places this dialog at (150, 130).
				this.Left = this.FOwnerWindow.Left + 50.0;
				this.Top = this.FOwnerWindow.Top + 50.0;
			}
			this.txtProjectName.Text = this.FProjectName;
			this.txtProjectName.SelectAll();
			this.txtDescription.Text = this.FDescription;
			// Focusing the name box after SelectAll lets the user type over the suggested name at
			// once.
			FocusManager.SetFocusedElement(this.stackPanel, this.txtProjectName);

            //OD:既存のプロジェクト名を取得する。
            IEnumerable<string> pathList = Directory.EnumerateFiles(FProjectFolder, "*.xmlini");
            // Only the base name is kept, so Alpha.xmlini is listed as Alpha.
            foreach (string p in pathList)
            {
                FProjectList.Add(Path.GetFileNameWithoutExtension(p));
            }
        }

		//OD:OKボタンdetermine処理 
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			if (CheckFileNameValidity(this.txtProjectName.Text) == true)
			{
                //OD:同名のプロジェクトがあったら..
                Boolean isExist = false;
                for (int i = 0; i < FProjectList.Count; i++)
                {
                    // The match ignores case, as file names do: "Test" matches "test".
                    if (this.txtProjectName.Text.Equals(FProjectList[i], StringComparison.OrdinalIgnoreCase) == true)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (isExist == true)
                {
                    string message =
                        "同名のプロジェクトがすでに存在します。" + "\n" +
                        "上書きしますか？";
                    // Yes continues and accepts the existing name; No returns with the dialog
                    // still open and the name selected for editing.
                    MessageBoxResult mRet = MessageBox.Show(message,
                                            "警告",
                                            MessageBoxButton.YesNo,
                                            MessageBoxImage.Asterisk);
                    if (mRet == MessageBoxResult.No)
                    {
                        this.txtProjectName.Focus();
                        this.txtProjectName.SelectAll();
                        return;
                    }
                }
                this.FProjectName = this.txtProjectName.Text;
				this.FDescription = this.txtDescription.Text;
				// Setting DialogResult closes the dialog, and the caller reads ProjectName and
				// Description.
				this.DialogResult = true;
			}
			else
			{
				// An invalid name leaves the dialog open so it can be corrected.
				string message =
					"プロジェクト名に不正な文字があります。" + "\n" +
					"再入力してください。";
				MessageBox.Show(message, "警告");
				this.txtProjectName.Focus();
				this.txtProjectName.SelectAll();
			}
        }

		//OD:Cancel処理
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		//OD:入力可能な文字列チェック
		private bool CheckFileNameValidity(string s)
		{
			// An empty name and characters from GetInvalidFileNameChars are rejected. For example,
			// "a/b" fails.
			bool ret = (s.Length > 0);
			// Each invalid character is compared with every character of s; break leaves only the
			// inner loop, but once ret is false nothing sets it back to true.
			char[] invalidName = System.IO.Path.GetInvalidFileNameChars();
			for (int i = 0; i < invalidName.Length; i++)
			{
				for (int j = 0; j < s.Length; j++)
				{
					if (invalidName[i] == s[j])
					{
						ret = false;
						break;
					}
				}
			}
			return (ret);
		}

    }
}
