/*
 * A WPF equation editor window that places characters, lines, brackets and rectangles on a drawing
 * canvas. The user can nudge, copy, reorder and delete them, and save them as a project file or as
 * a cropped picture. Window_Loaded resolves the executable folder, creates the Projects folder and
 * opens the settings file; Window_Closing writes the window placement back to it. Menu items,
 * toolbar buttons and keyboard shortcuts all go to handlers that switch on the sender's Name, so a
 * shortcut reuses menu logic by passing the menu item itself as sender. A project file holds the
 * description plus one XAML string per canvas child under numbered keys, and loading parses each
 * string back into an element. Picture export needs a selection-tool element on the canvas, whose
 * bounds give the crop rectangle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using melnolin.Wpf.Utility;
using melnolin.Wpf.DrawTools;
using Microsoft.Win32;


namespace melnolin.Wpf.MathEditor
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Folder of the entry assembly, set in Window_Loaded. The Projects folder, the help file
        /// and the settings file are all placed relative to it.
        /// </summary>
        string FExeFolder;
        /// <summary>
        /// Last element reported by the canvas SelectedElementChanged event. The forward and
        /// backward reorder commands act on this field rather than reading the canvas's
        /// SelectedElement.
        /// </summary>
        UIElement FSelectedElement;
        /// <summary>
        /// Settings store opened on INI_FILE in Window_Loaded. It holds window position and size
        /// and the last folder used for picture export, and is null until Loaded has run, which
        /// Window_Closing relies on.
        /// </summary>
        XmlIni FXmlIni;
        /// <summary>
        /// Starts as a bare file name and becomes a full path under FExeFolder in Window_Loaded.
        /// </summary>
        string INI_FILE="MathEditor.xmlini";
        /// <summary>
        /// Made absolute in Window_Loaded; mnuHelp_Click checks that the file exists before opening
        /// it.
        /// </summary>
        string HELP_FILE="MathEditor.chm";
        /// <summary>
        /// Current project file path, rebuilt as FProjectFolder plus ProjectName plus ".xmlini"
        /// whenever New, Open (with a non-empty name) or Save As succeeds, and used by Save. Until
        /// then it points at NonTitle.xmlini inside the Projects folder.
        /// </summary>
        string PROJECT_FILE="NonTitle.xmlini";
        /// <summary>
        /// Projects folder under the executable folder, created on load if absent. It is passed to
        /// the New, Open and Save As dialogs and receives the extra picture copy on export.
        /// </summary>
        string FProjectFolder=string.Empty;
        /// <summary>
        /// Free-text description stored in the project file's general section, edited through the
        /// New and Save As dialogs and replaced on load.
        /// </summary>
        string FProjectDescription=string.Empty;

        /// <summary>
        /// Backed by a dependency property, so changes raise WPF property-change notification. The
        /// value also forms the project file name and the default picture file name.
        /// </summary>
        public string ProjectName
        {
            get { return (string)GetValue(ProjectNameProperty); }
            set { SetValue(ProjectNameProperty, value); }
        }

        /// <summary>
        /// Registered with the default "NonTitle", which matches the initial PROJECT_FILE name.
        /// </summary>
        public static readonly DependencyProperty ProjectNameProperty
            = DependencyProperty.Register("ProjectName", typeof(string), typeof(MainWindow),
                    new FrameworkPropertyMetadata("NonTitle"));

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // プロパティエディタの更新を行うハンドラの追加
            PART_Canvas.PropertyEditor = PART_PropertyEditor;

            // SelectedElement が変更されにイベントハンドラ
            PART_Canvas.SelectedElementChanged += new RoutedPropertyChangedEventHandler<UIElement>(canvas_SelectedElementChanged);

            // フォームの初期化
            System.Reflection.Assembly asm=System.Reflection.Assembly.GetEntryAssembly();
            // The entry assembly's Location is the executable path; GetDirectoryName strips the
            // file name from it.
            FExeFolder=System.IO.Path.GetDirectoryName( asm.Location );
            // The Projects subfolder is created here if missing, so the project dialogs and the
            // later file writes can assume it exists.
            FProjectFolder = FExeFolder + @"\Projects";
            if( !System.IO.Directory.Exists( FProjectFolder ) ) {
                System.IO.Directory.CreateDirectory(FProjectFolder);
            }
            // These paths must be made absolute before FXmlIni is opened below, and each is
            // combined only once because Loaded runs once per window.
            HELP_FILE = System.IO.Path.Combine(FExeFolder, HELP_FILE);
            INI_FILE = System.IO.Path.Combine(FExeFolder, INI_FILE);
            PROJECT_FILE = System.IO.Path.Combine(FProjectFolder, PROJECT_FILE);
            FXmlIni = new XmlIni(INI_FILE);
            // Restores the saved window bounds, falling back to left 100, top 100, width 800,
            // height 610 when nothing is stored yet.
            FXmlIni.SetFormPositionAndSize(this, g.GENERAL_SEC, g.FORM_POS_KEY, 100, 100, 800, 610);
            statusItem3.Text = "";
        }

        /// <summary>
        /// Saves the current window bounds under the same section and key that Window_Loaded reads,
        /// so the next start reopens at this position.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FXmlIni.WriteFormPositionAndSize(this, g.GENERAL_SEC, g.FORM_POS_KEY);
        }

        /// <summary>
        /// Runs in the tunnelling phase, before focused child controls see the key. Modifiers are
        /// tested in the order Shift, Ctrl, Alt, so with Shift and Ctrl both held only the Shift
        /// branch runs. Shift+arrow nudges the selected element, Ctrl+letter triggers menu
        /// commands, and Alt+arrow straightens a LineTool.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {  // Shift + 矢印キー >> １ドット微調整
                UIElement ctrl = this.PART_Canvas.SelectedElement;
                // With nothing selected the key is left unhandled and routes normally.
                if (ctrl == null) return;
                bool isMoved = false;
                // If Left or Top was never set on the element these return NaN, and adding or
                // subtracting 1 keeps NaN.
                double left = Canvas.GetLeft(ctrl);
                double top = Canvas.GetTop(ctrl);
                if (e.Key == Key.Left)
                {
                    Canvas.SetLeft(ctrl, left - 1.0);
                    isMoved = true;
                }
                else if (e.Key == Key.Right)
                {
                    Canvas.SetLeft(ctrl, left + 1.0);
                    isMoved = true;
                }
                else if (e.Key == Key.Up)
                {
                    Canvas.SetTop(ctrl, top - 1.0);
                    isMoved = true;
                }
                else if (e.Key == Key.Down)
                {
                    Canvas.SetTop(ctrl, top + 1.0);
                    isMoved = true;
                }
                // Only the four arrows mark the event handled; any other Shift combination, such
                // as typing a capital letter, continues to normal routing.
                if (isMoved == true)
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {  // Ctrl + key  ショートカットキー
                // Each shortcut passes the menu item as sender so the handler resolves the same
                // Name as a real menu click; a null RoutedEventArgs is accepted because those
                // handlers never read it. The event is not marked handled.
                if (e.Key == Key.N)
                {
                    mnuFile_Click(this.mnuFileNew, null);
                    return;
                }
                else if (e.Key == Key.O)
                {
                    mnuFile_Click(this.mnuFileOpen, null);
                    return;
                }
                else if (e.Key == Key.S)
                {
                    mnuFile_Click(this.mnuFileSave, null);
                    return;
                }
                else if (e.Key == Key.C)
                {
                    // Runs the Copy command, which adds a duplicate element to the canvas rather
                    // than using the clipboard.
                    mnuEdit_Click(this.mnuEditCopy, null);
                    return;
                }
                else if (e.Key == Key.X)
                {
                    // Maps Ctrl+X to the Delete command, which removes the selected element.
                    mnuEdit_Click(this.mnuEditDelete, null);
                    return;
                }

            }
            else if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {  // Alt + 矢印キー >> 垂直・水平移動
                // While Alt is held WPF reports the pressed key in SystemKey instead of Key, so
                // the arrow test reads SystemKey; any other key returns without handling.
                if (e.SystemKey != Key.Left && e.SystemKey != Key.Right && e.SystemKey != Key.Up && e.SystemKey != Key.Down) return;
                UIElement obj = this.PART_Canvas.SelectedElement;
                if (obj == null) return;
                // Only a LineTool is changed. For any other selected element the event is still
                // marked handled below, so Alt+arrow is swallowed with no effect.
                if (obj is LineTool)
                {
                    LineTool line=obj as LineTool;
                    Point p1 = line.Points[0];
                    Point p2 = line.Points[1];
                    // A line whose X or Y difference is under one unit already counts as
                    // horizontal or vertical, so the method returns without changing or handling
                    // anything.
                    if (Math.Abs(p1.X - p2.X) < 1.0 || Math.Abs(p1.Y - p2.Y) < 1.0) return;
                    // Only the first point moves, and the arrow's direction does not matter.
                    // Example: p1=(0,0), p2=(50,10) gives dx 50 > dy 10, so Points[0] becomes
                    // (0,10) and the line is horizontal. With p2=(10,50), Points[0] becomes (10,0)
                    // and the line is vertical.
                    if (Math.Abs(p1.X - p2.X) > Math.Abs(p1.Y - p2.Y))
                    {
                        line.Points[0] = new Point(p1.X, p2.Y);
                    }
                    else
                    {
                        line.Points[0] = new Point(p2.X, p1.Y);
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps FSelectedElement and the property editor's target in step with the canvas. On
        /// deselection NewValue is null, and casting null yields null, so the editor gets a null
        /// target.
        /// </summary>
        void canvas_SelectedElementChanged(object sender, RoutedPropertyChangedEventArgs<UIElement> e)
        {
            // SelectedElement を保持する
            FSelectedElement = e.NewValue;
            PART_PropertyEditor.TargetTool = (FrameworkElement)FSelectedElement;
        }

        /// <summary>
        /// Resolves the command name from a MenuItem, Button or ToggleButton sender and ignores any
        /// other sender type. Menu and toolbar names share each case, so both run identical code.
        /// </summary>
        private void mnuFile_Click(object sender, RoutedEventArgs e)
        {
            string name;
            if (sender is MenuItem)
            {
                name = (sender as MenuItem).Name;
            }
            else
            {
                if (sender is Button)
                {
                    name = (sender as Button).Name;
                }
                else
                {
                    if (sender is ToggleButton)
                    {
                        name = (sender as ToggleButton).Name;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            switch (name)
            {
                // New project: the dialog is seeded with "NonTitle" and the Projects folder. On OK
                // the name, file path and description are adopted and the canvas is emptied; on
                // cancel nothing changes. No file is written until the first Save.
                case "mnuFileNew":
                case "btnFileNew":
                    // プロジェクト名入力フォームを表示
                    NewProject frmNew = new NewProject();
                    frmNew.OwnerWindow=this;
                    frmNew.ProjectName="NonTitle";
                    frmNew.ProjectFolder=FProjectFolder;
                    if (frmNew.ShowDialog() == true)
                    {
                        this.ProjectName = frmNew.ProjectName;
                        this.PROJECT_FILE = System.IO.Path.Combine(FProjectFolder, ProjectName + ".xmlini");
                        FProjectDescription=frmNew.Description;
                        // SelectedElement is cleared together with the children so the canvas no
                        // longer reports an element that has been removed.
                        if (PART_Canvas.Children.Count > 0)
                        {
                            this.PART_Canvas.Children.Clear();
                            this.PART_Canvas.SelectedElement = null;
                        }
                    }
                    break;

                // Open project: on cancel the method returns before any loading. On OK the canvas
                // is emptied first, because LoadFromProjectFile only appends children.
                case "mnuFileOpen":
                case "btnFileOpen":
                    OpenProject frmOpen = new OpenProject();
                    frmOpen.ProjectFolder=FProjectFolder;
                    frmOpen.OwnerWindow=this;
                    if (frmOpen.ShowDialog() == true)
                    {
                        this.ProjectName = frmOpen.ProjectName;
                        FProjectDescription=frmOpen.Description;
                        if (PART_Canvas.Children.Count > 0)
                        {
                            this.PART_Canvas.Children.Clear();
                            this.PART_Canvas.SelectedElement = null;
                        }
                    }
                    else
                    {
                        return;
                    }

                    // An empty name skips loading and leaves PROJECT_FILE unchanged, so the canvas
                    // stays empty.
                    if( ProjectName!=string.Empty )
                    {
                        PROJECT_FILE=System.IO.Path.Combine(FProjectFolder, ProjectName + ".xmlini");
                        // 途中から始める場合は必要
                        if (LoadFromProjectFile(this.PART_Canvas, PROJECT_FILE, g.XAMLCODE_SEC) == false)
                        {
                            // LoadFromProjectFile shows its own message before returning false, so
                            // a failed load shows two message boxes.
                            MessageBox.Show("プロジェクトファイルの読み込み時にエラーが発生しました。", "警告");
                        }
                    }
                    break;

                // Save writes the whole canvas to the current PROJECT_FILE without a dialog,
                // replacing the file's previous contents.
                case "mnuFileSave":
                case "btnFileSave":
                    SaveToProjectFile(this.PART_Canvas, PROJECT_FILE, g.XAMLCODE_SEC);
                    break;

                // Save As: the dialog is prefilled with the current name, folder and description.
                // On OK the path is recomputed and the work is handed to the Save case through a
                // recursive call with the Save menu item as sender.
                case "mnuFileSaveAs":
                case "btnFileSaveAs":
                    NewProject frmSaveAs=new NewProject();
                    frmSaveAs.OwnerWindow=this;
                    frmSaveAs.ProjectName=this.ProjectName;
                    frmSaveAs.ProjectFolder=FProjectFolder;
                    frmSaveAs.Description=FProjectDescription;
                    if( frmSaveAs.ShowDialog()==true )
                    {
                        ProjectName = frmSaveAs.ProjectName;
                        this.PROJECT_FILE = System.IO.Path.Combine(FProjectFolder, ProjectName + ".xmlini");
                        FProjectDescription=frmSaveAs.Description;
                        mnuFile_Click(this.mnuFileSave, null);
                    }
                    break;

                // Picture export requires the selection tool on the canvas, because its bounds
                // define the crop; without it only a warning is shown.
                case "mnuFileSaveAsPicture":
                case "btnFileSaveAsPicture":
                    bool isSelecting = GetIsSelecting();
                    if (isSelecting==false)
                    {
                        MessageBox.Show("範囲選択ツールを使って\n保存する範囲を選択してください。", "警告", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        break;
                    }
                    // The last export folder comes from the settings store; an empty value leaves
                    // the dialog's default initial directory in place.
                    string folder=(string)FXmlIni.ReadValue(g.GENERAL_SEC, g.SAVEASPICTURE_DIR_KEY, "");
                    SaveFileDialog dlg = new SaveFileDialog();
                    // Filter order is JPEG, PNG, BMP. DefaultExt "jpg" is appended when the user
                    // types no extension, and SaveVisualToFile chooses the encoder from the final
                    // extension.
                    dlg.Filter="JPEG ファイル|*.jpg|PNG ファイル|*.png|ビットマップファイル|*.bmp";
                    if (folder != "")
                    {
                        dlg.InitialDirectory = folder;
                    }
                    dlg.AddExtension=true;
                    dlg.DefaultExt="jpg";
                    dlg.FileName = this.ProjectName;
                    if( dlg.ShowDialog()==true )
                    {
                        // The folder is remembered before the export runs, so it is kept even if
                        // encoding fails.
                        FXmlIni.WriteValue(g.GENERAL_SEC, g.SAVEASPICTURE_DIR_KEY, System.IO.Path.GetDirectoryName(dlg.FileName));
                        // SaveVisualToFile removes the selection tool from the canvas, so the
                        // project save that follows does not serialise it into the project file.
                        this.SaveVisualToFile(this.PART_Canvas, dlg.FileName);
                        // 作業途中を保存
                        this.SaveToProjectFile(this.PART_Canvas, PROJECT_FILE, g.XAMLCODE_SEC);
                    }
                    break;

                // Exit exists only as a menu item; there is no button case for it.
                case "mnuFileExit":
                    this.Close();
                    break;
            }
        }
        /// <summary>
        /// Same sender-to-name resolution as mnuFile_Click, with the same three accepted sender
        /// types.
        /// </summary>
        private void mnuEdit_Click(object sender, RoutedEventArgs e)
        {
            string name;
            if (sender is MenuItem)
            {
                name = (sender as MenuItem).Name;
            }
            else
            {
                if (sender is Button)
                {
                    name = (sender as Button).Name;
                }
                else
                {
                    if (sender is ToggleButton)
                    {
                        name = (sender as ToggleButton).Name;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            switch (name)
            {
                case "mnuEditCopy":
                case "btnEditCopy":
                    // Copy builds a duplicate through GetNewObject and places it at the fixed
                    // position 40,40 rather than beside the original. Unsupported element types
                    // return null and nothing is added, and the duplicate is not selected.
                    UIElement obj = PART_Canvas.SelectedElement;
                    if (obj == null) break;
                    UIElement newobj = GetNewObject(obj);
                    if (newobj == null) break;
                    PART_Canvas.Children.Add(newobj);
                    Canvas.SetLeft(newobj, 40);
                    Canvas.SetTop(newobj, 40);
                    break;
                case "mnuEditDelete":
                case "btnEditDelete":
                    // Reuses the obj variable declared in the Copy case, since C# scopes a
                    // variable declared in a switch section to the whole switch block.
                    obj = PART_Canvas.SelectedElement;
                    if (obj == null) break;
                    PART_Canvas.Children.Remove(obj);
                    PART_Canvas.SelectedElement = null;
                    break;
                case "mnuEditForward":
                case "btnEditForward":
                    // Reordering uses FSelectedElement. When it is null no child matches in
                    // SendToForward or SendToBackward, so nothing moves.
                    this.SendToForward(this.PART_Canvas, (FrameworkElement)FSelectedElement);
                    break;
                case "mnuEditBackward":
                case "btnEditBackward":
                    this.SendToBackward(this.PART_Canvas, (FrameworkElement)FSelectedElement);
                    break;
                case "mnuEditSelection":
                case "btnEditSelection":
                    // Toggles selection mode. If a selection tool exists it is removed; otherwise
                    // both the menu item and the toolbar button are checked explicitly so they
                    // agree whichever one was clicked, and a new tool is added at 20,20.
                    bool isSelecting = GetIsSelecting();
                    if (isSelecting == true)
                    {
                        RemoveSelection();
                    }
                    else
                    {
                        this.mnuEditSelection.IsChecked = true;
                        this.btnEditSelection.IsChecked = true;
                        // 範囲選択モード
                        SelectionTool selectionTool = new SelectionTool();
                        // This name is how GetIsSelecting, RemoveSelection and GetSelectionTool
                        // find the tool, and each of them acts only on the first child with this
                        // name.
                        selectionTool.Name = g.SELECTION_TOOL;
                        PART_Canvas.Children.Add(selectionTool);
                        Canvas.SetLeft(selectionTool, 20);
                        Canvas.SetTop(selectionTool, 20);
                    }
                    break;
            }
        }
        /// <summary>
        /// Same sender-to-name resolution as the other menu handlers; any name other than the two
        /// grid names returns.
        /// </summary>
        private void mnuShow_Click(object sender, RoutedEventArgs e)
        {
            string name;
            if (sender is MenuItem)
            {
                name = (sender as MenuItem).Name;
            }
            else
            {
                if (sender is Button)
                {
                    name = (sender as Button).Name;
                }
                else
                {
                    if (sender is ToggleButton)
                    {
                        name = (sender as ToggleButton).Name;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            switch (name)
            {
                // The menu item flips both check states from the button's current state, then
                // re-enters with the button as sender so the button case applies the background.
                // Example: grid on (button checked) → both become unchecked → the recursive call
                // sets the background to Transparent.
                case "mnuShowGrid":
                    if (this.btnShowGrid.IsChecked==true)
                    {
                        this.mnuShowGrid.IsChecked = false;
                        this.btnShowGrid.IsChecked = false;
                    }
                    else
                    {
                        this.mnuShowGrid.IsChecked = true;
                        this.btnShowGrid.IsChecked = true;
                    }
                    mnuShow_Click(btnShowGrid, e);
                    break;
                // A ToggleButton flips IsChecked before raising Click, so here the check state
                // already shows the requested state. FindResource throws if the application has no
                // "BRUSH_Grid" resource.
                case "btnShowGrid":
                    if (this.btnShowGrid.IsChecked == true)
                    {
                        this.PART_Canvas.Background=Application.Current.FindResource("BRUSH_Grid") as DrawingBrush;
                        this.mnuShowGrid.IsChecked = true;
                    }
                    else
                    {
                        this.PART_Canvas.Background=Brushes.Transparent;
                        this.mnuShowGrid.IsChecked = false;
                    }
                    break;
                default:
                    return;
            }
        }
        private void mnuHelp_Click(object sender, RoutedEventArgs e)
        {
            string name;
            if (sender is MenuItem)
            {
                name = (sender as MenuItem).Name;
            }
            else
            {
                if (sender is Button)
                {
                    name = (sender as Button).Name;
                }
                else
                {
                    if (sender is ToggleButton)
                    {
                        name = (sender as ToggleButton).Name;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            switch (name)
            {
                case "mnuHelpHelp":
                    // The existence check lets a missing help file show a message instead of
                    // calling Windows Forms help, which is given no parent control.
                    if (File.Exists(HELP_FILE))
                    {
                        System.Windows.Forms.Help.ShowHelp(null, HELP_FILE);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("MathEditor.chm がありません。", "警告");
                    }
                    break;
                // The About box is modal and owned by this window.
                case "mnuHelpVersion":
                    About dlg = new About();
                    dlg.Owner = this;
                    dlg.ShowDialog();
                    break;
                default:
                    return;
            }
        }


        /// <summary>
        /// The general button adds five "a" characters. Each other button clears its popup's Char
        /// before opening it, so toolPopup_Closed can tell a chosen character from a popup closed
        /// without a choice.
        /// </summary>
        private void ToolLabel_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;
            switch (btn.Name)
            {
                case "btnGeneral":
                    // dy is the horizontal spacing, so the five characters land at left 20, 40,
                    // 60, 80, 100 and top 20. A temporary TextBlock, never added to the canvas,
                    // supplies the default style, weight and stretch for the typeface; the size is
                    // measured once and reused for all five.
                    double dy = 20;
                    TextBlock txtBlk = new TextBlock();
                    txtBlk.FontFamily = new FontFamily("Cambria");
                    txtBlk.FontSize = 13;
                    Typeface typeface = new Typeface(txtBlk.FontFamily, txtBlk.FontStyle, txtBlk.FontWeight, txtBlk.FontStretch);
                    Size size = g.MeasureString("a", txtBlk.FontSize, typeface);
                    for (int i = 0; i < 5; i++)
                    {
                        MathTool tool = new MathTool();
                        tool.FontFamily = new FontFamily("Cambria");
                        tool.FontSize = 13;
                        tool.Text = "a";
                        tool.Width = size.Width;
                        tool.Height = size.Height;
                        PART_Canvas.Children.Add(tool);
                        Canvas.SetLeft(tool, 20 + dy * i);
                        Canvas.SetTop(tool, 20);
                    }
                    break;
                case "btnGreekSmall":
                    // Resetting Char to null before opening makes a dismissed popup leave nothing
                    // behind when it closes.
                    popGreekSmall.Char = null;
                    popGreekSmall.IsOpen = true;
                    break;
                case "btnGreekLarge":
                    popGreekLarge.Char = null;
                    popGreekLarge.IsOpen = true;
                    break;
                case "btnSet":
                    popSet.Char = null;
                    popSet.IsOpen = true;
                    break;
                case "btnOperator":
                    popOperator.Char = null;
                    popOperator.IsOpen = true;
                    break;
                case "btnLogical":
                    popLogical.Char = null;
                    popLogical.IsOpen = true;
                    break;
                case "btnRelation":
                    popRelation.Char = null;
                    popRelation.IsOpen = true;
                    break;
                case "btnGeometry":
                    popGeometry.Char = null;
                    popGeometry.IsOpen = true;
                    break;
                case "btnIntegral":
                    popIntegral.Char = null;
                    popIntegral.IsOpen = true;
                    break;
                case "btnBracket":
                    popBracket.Char = null;
                    popBracket.IsOpen = true;
                    break;
                case "btnArrow":
                    popArrow.Char = null;
                    popArrow.IsOpen = true;
                    break;
                case "btnShape":
                    popShape.Char = null;
                    popShape.IsOpen = true;
                    break;
                case "btnNonMath":
                    popNonMath.Char = null;
                    popNonMath.IsOpen = true;
                    break;
            }
        }
        /// <summary>
        /// Turns the character chosen in a closed popup into canvas elements. A null Char means no
        /// choice was made and nothing is added. The shape popup, the bracket popup and every other
        /// popup each take their own branch, chosen by the popup's Name.
        /// </summary>
        private void toolPopup_Closed(object sender, EventArgs e)
        {
            System.Windows.Controls.Primitives.Popup pop = sender as System.Windows.Controls.Primitives.Popup;
            if (pop.Name == "popShape")
            {
                if (((ToolPopupBase)pop).Char == null) return;
                char c2 = ((ToolPopupBase )pop).Char.Value;
                // One specific shape character creates a LineTool at 20,20 and returns at once.
                if (c2 == '\u29F8')
                {
                    LineTool tool = new LineTool();
                    PART_Canvas.Children.Add(tool);
                    Canvas.SetLeft(tool, 20);
                    Canvas.SetTop(tool, 20);
                    return;
                }
                // '(' creates a left and a right ParenthesisTool on the same row at left 20 and
                // 50.
                if( c2=='(' )
                {
                    ParenthesisTool tool1 = new ParenthesisTool();
                    tool1.Position = ParenthesisPosition.Left;
                    PART_Canvas.Children.Add(tool1);
                    Canvas.SetLeft(tool1, 20);
                    Canvas.SetTop(tool1, 20);

                    ParenthesisTool tool2 = new ParenthesisTool();
                    tool2.Position = ParenthesisPosition.Right;
                    PART_Canvas.Children.Add(tool2);
                    Canvas.SetLeft(tool2, 50);
                    Canvas.SetTop(tool2, 20);
                }
                else if( c2=='\x01' )
                {
                    // This other special value creates a top and a bottom ParenthesisTool in the
                    // same column at top 20 and 50.
                    ParenthesisTool tool1 = new ParenthesisTool();
                    tool1.Position = ParenthesisPosition.Top;
                    PART_Canvas.Children.Add(tool1);
                    Canvas.SetLeft(tool1, 20);
                    Canvas.SetTop(tool1, 20);
                    ParenthesisTool tool2 = new ParenthesisTool();
                    tool2.Position = ParenthesisPosition.Bottom;
                    PART_Canvas.Children.Add(tool2);
                    Canvas.SetLeft(tool2, 20);
                    Canvas.SetTop(tool2, 50);

                }
                else{
                    // Any other shape character gives a 100×60 black-outlined rectangle. Its
                    // Transparent fill, unlike a null fill, lets clicks inside the rectangle hit
                    // it.
                    Rectangle rect = new Rectangle();
                    rect.Width = 100.0;
                    rect.Height = 60.0;
                    rect.Stroke = System.Windows.Media.Brushes.Black;
                    rect.StrokeThickness = 1.0;
                    rect.Fill = System.Windows.Media.Brushes.Transparent;
                    PART_Canvas.Children.Add(rect);
                    Canvas.SetLeft(rect, 20);
                    Canvas.SetTop(rect, 20);
                }
            }
            else if (pop.Name == "popBracket")
            {
                // Char holds the opening bracket and Char2 the closing one. Char2 must have a
                // value whenever Char does, because .Value on an empty nullable throws
                // InvalidOperationException.
                if (((ToolPopupBase)pop).Char == null) return;
                char c1 = ((ToolPopupBase)pop).Char.Value;
                char c2 = ((ToolPopupBase)pop).Char2.Value;
                MathTool tool1 = new MathTool();
                tool1.FontFamily = new System.Windows.Media.FontFamily("Cambria");
                tool1.FontSize = 13;
                // Char.ToString() on a nullable char gives the one-character string. Each bracket
                // is sized to its own measured text, and the pair is placed at left 20 and 40 on
                // top 20.
                tool1.Text = ((ToolPopupBase)pop).Char.ToString();
                Typeface typeface = new Typeface(tool1.FontFamily, tool1.FontStyle, tool1.FontWeight, tool1.FontStretch);
                Size size = g.MeasureString(tool1.Text, tool1.FontSize, typeface);
                tool1.Width = size.Width;
                tool1.Height = size.Height;
                PART_Canvas.Children.Add(tool1);
                Canvas.SetLeft(tool1, 20);
                Canvas.SetTop(tool1, 20);

                MathTool tool2 = new MathTool();
                tool2.FontFamily = new System.Windows.Media.FontFamily("Cambria");
                tool2.FontSize = 13;
                tool2.Text = ((ToolPopupBase)pop).Char2.ToString();
                typeface = new Typeface(tool2.FontFamily, tool2.FontStyle, tool2.FontWeight, tool2.FontStretch);
                size = g.MeasureString(tool2.Text, tool2.FontSize, typeface);
                tool2.Width = size.Width;
                tool2.Height = size.Height;
                PART_Canvas.Children.Add(tool2);
                Canvas.SetLeft(tool2, 40);
                Canvas.SetTop(tool2, 20);
            }
            else
            {
                // All remaining popups produce one MathTool holding the chosen character, sized to
                // its measured text and placed at 20,20.
                if (((ToolPopupBase)pop).Char == null) return;
                MathTool tool = new MathTool();
                tool.FontFamily = new System.Windows.Media.FontFamily("Cambria");
                tool.FontSize=13;
                tool.Text = ((ToolPopupBase)pop).Char.ToString();
                Typeface typeface = new Typeface(tool.FontFamily, tool.FontStyle, tool.FontWeight, tool.FontStretch);
                Size size = g.MeasureString(tool.Text, tool.FontSize, typeface);
                tool.Width=size.Width;
                tool.Height=size.Height;
                PART_Canvas.Children.Add(tool);
                Canvas.SetLeft(tool, 20);
                Canvas.SetTop(tool, 20);
            }
        }
        /// <summary>
        /// Each mouse move renders the whole canvas at 96 DPI and crops a 40×40 square centred on
        /// the pointer into the zoom image, while the status bar shows the coordinates. The crop is
        /// taken only when the pointer is more than 20 units from every edge, so the square stays
        /// inside the bitmap. Near an edge the zoom image keeps its last crop. Example: pointer
        /// (100,50) gives crop (80,30,40,40).
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            RenderTargetBitmap render = new RenderTargetBitmap((int)PART_Canvas.ActualWidth, (int)PART_Canvas.ActualHeight, 96d, 96d, PixelFormats.Pbgra32);
            render.Render(PART_Canvas);
            int w = 20;
            Int32Rect rect = Int32Rect.Empty;
            Point p = Mouse.GetPosition(this.PART_Canvas);
            statusItem2.Text = string.Format("X={0}, Y={1}", p.X, p.Y);
            if (p.X > w && p.Y > w && p.X < PART_Canvas.ActualWidth-w && p.Y < PART_Canvas.ActualHeight-w)
            {
                rect = new Int32Rect((int)(p.X - w), (int)(p.Y - w), w * 2, w * 2);
                CroppedBitmap crop = new CroppedBitmap(render, rect);
                PART_ZoomImage.Source = crop;
            }
        }

        //---------------------------------------------------------------------
        private void SaveVisualToFile(Panel canvas, string fileName)
        {
            // Lower-casing lets ".JPG" match the same cases as ".jpg".
            string extension=System.IO.Path.GetExtension(fileName).ToLower();
            // 描画領域
            FrameworkElement selectionTool = GetSelectionTool();
            // The crop rectangle is captured before RemoveSelection, because afterwards
            // GetSelectionTool would find nothing. The int casts truncate fractional positions and
            // sizes.
            Int32Rect rect=new Int32Rect((int)Canvas.GetLeft(selectionTool),(int)Canvas.GetTop(selectionTool)
                ,(int)selectionTool.ActualWidth,(int)selectionTool.ActualHeight);

            // Removing the tool keeps its own outline out of the picture and also unchecks the
            // selection buttons. The grid background is saved and cleared: PNG keeps a transparent
            // background, while JPEG and BMP get white.
            RemoveSelection();
            Brush b=canvas.Background ;
            canvas.Background=null;
            switch(extension)
            {
                case ".jpg":
                case ".bmp":
                    canvas.Background=Brushes.White;
                    break;
            }
            // スクリーンの描画が終わるのを待つ
            DoEvents();
            // 指定要素をレンダリングする
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)canvas.ActualWidth, (int)canvas.ActualHeight, 96d, 96d, PixelFormats.Pbgra32);
            // The render is repeated here, after DoEvents, so it reflects the removed tool and the
            // changed background.
            bmp.Render(canvas);
            CroppedBitmap crop = new CroppedBitmap(bmp, rect);
            BitmapFrame frame = BitmapFrame.Create(crop);
            // The same frozen frame is added to both encoders below.
            frame.Freeze();
            // ファイルを作る
            FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Write);
            BitmapEncoder encoder=null;
            switch (extension)
            {
                case ".png": encoder=new PngBitmapEncoder(); break;
                case ".jpg": encoder=new JpegBitmapEncoder();break;
                case ".bmp": encoder=new BmpBitmapEncoder(); break;
            }
            // An extension outside the three formats closes and deletes the empty file, restores
            // the background and returns. The selection tool stays removed.
            if( encoder==null )
            {
                fileStream.Close();
                File.Delete(fileName);
                canvas.Background = b;
                return;
            }
            encoder.Frames.Add(frame);
            // An encoding error is shown in a message box and the stream is always closed.
            // Execution then continues to the second copy even after a failure.
            try
            {
                // エンコードしてファイルに書き出し
                encoder.Save(fileStream);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                fileStream.Close();
            }
            // プロジェクトフォルダに画像を出力
            string fileName2=System.IO.Path.Combine(FProjectFolder,ProjectName+extension);
            // A second copy goes to the Projects folder named after the project. Example:
            // ProjectName "Test" with ".png" writes Projects\Test.png, overwriting the previous
            // export.
            fileStream = new FileStream(fileName2, FileMode.Create, FileAccess.Write, FileShare.Write);
            encoder = null;
            switch (extension)
            {
                case ".png":
                    encoder = new PngBitmapEncoder(); break;
                case ".jpg":
                    encoder = new JpegBitmapEncoder(); break;
                case ".bmp":
                    encoder = new BmpBitmapEncoder(); break;
            }
            if (encoder == null) return;
            encoder.Frames.Add(frame);
            try
            {
                // エンコードしてファイルに書き出し
                encoder.Save(fileStream);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                fileStream.Close();
            }
            // The original background, such as the grid brush, is put back only after both files
            // are written.
            canvas.Background = b;
        }

        /// <summary>
        /// Returns true when any canvas child carries the selection tool's name. The foreach casts
        /// every child to FrameworkElement.
        /// </summary>
        private bool GetIsSelecting()
        {
            bool bret = false;
            foreach (FrameworkElement ctrl in PART_Canvas.Children)
            {
                if (ctrl.Name == g.SELECTION_TOOL)
                {
                    bret = true; break;
                }
            }
            return bret;
        }


        /// <summary>
        /// Removes only the first matching child. Breaking straight after Remove matters, because
        /// changing Children during the foreach would make the next enumeration step throw. Both
        /// check states are cleared even when no tool was found.
        /// </summary>
        private void RemoveSelection()
        {
            foreach (FrameworkElement ctrl in PART_Canvas.Children)
            {
                if (ctrl.Name == g.SELECTION_TOOL)
                {
                    PART_Canvas.Children.Remove(ctrl);
                    break;
                }
            }
            this.mnuEditSelection.IsChecked = false;
            this.btnEditSelection.IsChecked = false;
        }
        /// <summary>
        /// Returns the first matching child or null. SaveVisualToFile calls it only after
        /// mnuFile_Click has confirmed through GetIsSelecting that the tool exists.
        /// </summary>
        private FrameworkElement GetSelectionTool()
        {
            FrameworkElement bret = null;
            foreach (FrameworkElement ctrl in PART_Canvas.Children)
            {
                if (ctrl.Name == g.SELECTION_TOOL)
                {
                    bret = ctrl;
                    break;
                }
            }
            return bret;
        }

        /// <summary>
        /// Brings the element to the front by moving it to the end of Children, since a panel draws
        /// later children above earlier ones with equal ZIndex. The index is counted during the
        /// loop and the removal happens after it ends, so the collection is not changed while being
        /// enumerated. Example: [A,B,C] with A gives [B,C,A]. A null or absent element changes
        /// nothing.
        /// </summary>
        private void SendToForward(Panel panel, FrameworkElement element)
        {
            int i = 0;
            FrameworkElement ctrl2 = null;
            foreach (FrameworkElement ctrl in panel.Children)
            {
                if (ctrl.Equals(element))
                {
                    ctrl2 = ctrl;
                    break;
                }
                i++;
            }
            if (ctrl2 != null)
            {
                panel.Children.RemoveAt(i);
                panel.Children.Add(ctrl2);
            }
        }

        /// <summary>
        /// Sends the element to the back by moving it to index 0, below every other child. Example:
        /// [A,B,C] with C gives [C,A,B]. A null or absent element changes nothing.
        /// </summary>
        private void SendToBackward(Panel panel, FrameworkElement element)
        {
            int i = 0;
            FrameworkElement ctrl2 = null;
            foreach (FrameworkElement ctrl in panel.Children)
            {
                if (ctrl.Equals(element))
                {
                    ctrl2 = ctrl;
                    break;
                }
                i++;
            }
            if (ctrl2 != null)
            {
                panel.Children.RemoveAt(i);
                panel.Children.Insert(0, ctrl2);
            }
        }

        /// <summary>
        /// Builds a new instance of the same type and copies a fixed set of properties for each
        /// supported type. Position, Name and any property not listed keep their defaults. Types
        /// other than the four handled return null.
        /// </summary>
        private UIElement GetNewObject(UIElement obj)
        {
            UIElement res=null;
            if( obj is MathTool)
            {
                MathTool tool=new MathTool();
                MathTool copy=(MathTool)obj;
                tool.FontFamily=copy.FontFamily;
                tool.FontSize = copy.FontSize;
                tool.FontStyle = copy.FontStyle;
                tool.FontWeight = copy.FontWeight;
                tool.Width = copy.Width;
                tool.Height =copy.Height;
                tool.Background = copy.Background;
                tool.Foreground = copy.Foreground;
                tool.ScaleX = copy.ScaleX;
                tool.ScaleY = copy.ScaleY;
                tool.Angle = copy.Angle;
                tool.Text = copy.Text;
                return tool;
            }
            else if (obj is LineTool)
            {
                LineTool line = new LineTool();
                LineTool copy=(LineTool)obj;
                line.Width = copy.Width;
                line.Height = copy.Height;
                line.Stroke = copy.Stroke;
                line.StrokeThickness = copy.StrokeThickness;
                line.Fill = copy.Fill;
                // Points is cloned so that editing one line's points does not move the other
                // line's.
                line.Points = copy.Points.Clone();
                return line;
            }
            else if (obj is System.Windows.Shapes.Rectangle)
            {
                Rectangle rect = new Rectangle();
                Rectangle copy = (Rectangle)obj;
                rect.Width = copy.Width;
                rect.Height = copy.Height;
                rect.Stroke = copy.Stroke;
                rect.StrokeThickness = copy.StrokeThickness;
                rect.Fill = copy.Fill;
                return rect;
            }
            else if (obj is ParenthesisTool)
            {
                ParenthesisTool tool=new ParenthesisTool();
                ParenthesisTool copy=(ParenthesisTool)obj;
                tool.Length = copy.Length;
                tool.Radius = copy.Radius;
                tool.InnerRadius = copy.InnerRadius;
                tool.Position = copy.Position;
                tool.LineBrush = copy.LineBrush;
                return tool;
            }                        
            return res;
        }

        /// <summary>
        /// Posts ExitFrames at Background priority and pushes a nested dispatcher frame. The
        /// dispatcher then processes all higher-priority queued work, including layout and
        /// rendering, until the callback sets Continue to false and PushFrame returns.
        /// </summary>
        private void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperation dispatch = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
            Dispatcher.PushFrame(frame);


            // DispatcherFrame の終了を待つ
            if (dispatch.Status != DispatcherOperationStatus.Completed)
            {
                dispatch.Abort();
            }
        }
        /// <summary>
        /// Ending the frame is what lets Dispatcher.PushFrame in DoEvents return; the null return
        /// value is not used.
        /// </summary>
        private object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }


        /// <summary>
        /// Deletes any existing file first, so stale Item keys from an earlier, larger canvas
        /// cannot remain. The description is written, then each child is serialised with XamlWriter
        /// under Item-1, Item-2 and so on in Children order, which records the stacking order. An
        /// empty canvas writes only the description.
        /// </summary>
        private void SaveToProjectFile(Canvas canvas, string iniFileName, string sectionName)
        {
            if (File.Exists(iniFileName))
            {
                File.Delete(iniFileName);
            }
            int i = 1;
            XmlIni xmlini = new XmlIni(iniFileName);
            xmlini.WriteValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, FProjectDescription);
            foreach (var child in canvas.Children)
            {
                string xaml = System.Windows.Markup.XamlWriter.Save(child);
                xmlini.WriteValue(sectionName, string.Format("Item-{0}", i), xaml);
                i++;
            }
        }

        /// <summary>
        /// A missing file shows a message and returns false without touching the canvas. Otherwise
        /// the description is replaced and each key's XAML is parsed and appended in the order
        /// ReadKeys returns. The canvas is not cleared here, which is why callers clear it first.
        /// </summary>
        private bool LoadFromProjectFile(Canvas canvas, string iniFileName, string sectionName)
        {
            bool bret = true;
            if (!File.Exists(iniFileName))
            {
                MessageBox.Show("指定のファイルは存在しません。", "警告");
                return false;
            }
            try
            {
                XmlIni xmlini = new XmlIni(iniFileName);
                FProjectDescription=(string)xmlini.ReadValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, "");
                List<string> keys = xmlini.ReadKeys(sectionName);
                for (int i = 0; i < keys.Count; i++)
                {
                    string xaml = (string)xmlini.ReadValue(sectionName, keys[i], "");
                    // A string whose root is not a UIElement makes this cast throw, which the
                    // catch below reports. Children parsed before the failure stay on the canvas.
                    System.Windows.UIElement child = (System.Windows.UIElement)System.Xaml.XamlServices.Parse(xaml);
                    canvas.Children.Add(child);
                }
            }
            catch (Exception ex)
            {
                // Any read or parse error is shown with the method name as caption and turned into
                // a false return.
                MessageBox.Show(ex.Message, "LoadFromProjectFile");
                bret = false;
            }
            return bret;
        }

    }
}
