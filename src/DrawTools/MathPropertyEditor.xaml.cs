/*
 * Edits the text, colour, font, scale and rotation of a MathTool held in TargetTool. The Math*
 * dependency properties act as the go-between: control handlers set them, and OnPropertyChanged
 * copies each new value onto the tool. Scale and rotation skip the properties and write straight
 * to the tool, and a pick in the font combo box does the same. InitializeControl loads the tool's
 * values into the controls, and those assignments raise the controls' change handlers, which push
 * values back. TargetTool must be set to a MathTool before InitializeControl runs, because that
 * method reads the tool without a null check.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using melnolin.Wpf.Controls;
using melnolin.Wpf.MathEditor;
using System.Windows.Threading;

namespace melnolin.Wpf.DrawTools
{
    /// <summary>
    /// MathPropertyEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class MathPropertyEditor : UserControl
    {
        private MathPropertyEditor FPropEditor;

        #region   プロパティ
        /// <summary>
        /// 親のプロパティドロアワーを参照する
        /// </summary>
        public MathPropertyEditor PropertyEditor
        {
            get { return FPropEditor; }
            set { FPropEditor = value; }
        }

        /// <summary>
        /// 編集対象のツールを参照する
        /// </summary>
        public FrameworkElement TargetTool
        {
            // Assigning the target passes through OnPropertyChanged, but no branch there matches
            // it, so nothing is copied to the new tool until a Math* property changes or
            // InitializeControl runs.
            get { return (FrameworkElement)GetValue(TargetToolProperty); }
            set { SetValue(TargetToolProperty, value); }
        }

        /// <summary>
        /// 数式表示文字列
        /// </summary>
        public string MathText
        {
            get { return (string)GetValue(MathTextProperty); }
            set { SetValue(MathTextProperty, value); }
        }

        /// <summary>
        /// ペン色
        /// </summary>
        public SolidColorBrush MathForeground
        {
            get { return (SolidColorBrush)GetValue(MathForegroundProperty); }
            set { SetValue(MathForegroundProperty, value); }
        }

        /// <summary>
        /// フォントファミリ
        /// </summary>
        public FontFamily MathFontFamily
        {
            get { return (FontFamily)GetValue(MathFontFamilyProperty); }
            set { SetValue(MathFontFamilyProperty, value); }
        }

        /// <summary>
        /// フォントサイズ
        /// </summary>
        public double MathFontSize
        {
            get { return (double)GetValue(MathFontSizeProperty); }
            set { SetValue(MathFontSizeProperty, value); }
        }

        /// <summary>
        /// フォントスタイル
        /// </summary>
        public FontStyle MathFontStyle
        {
            get { return (FontStyle)GetValue(MathFontStyleProperty); }
            set { SetValue(MathFontStyleProperty, value); }
        }

        /// <summary>
        /// フォントウェイト
        /// </summary>
        public FontWeight MathFontWeight
        {
            get { return (FontWeight)GetValue(MathFontWeightProperty); }
            set { SetValue(MathFontWeightProperty, value); }
        }
        #endregion

        // 編集対象のツール
        public static readonly DependencyProperty TargetToolProperty;

        // 数式表示用文字列
        public static readonly DependencyProperty MathTextProperty;

        //ペン色
        public static readonly DependencyProperty MathForegroundProperty;

        //フォントファミリー名
        public static readonly DependencyProperty MathFontFamilyProperty;

        //フォントサイズ
        public static readonly DependencyProperty MathFontSizeProperty;

        //フォントスタイル
        public static readonly DependencyProperty MathFontStyleProperty;

        //フォントの太さ
        public static readonly DependencyProperty MathFontWeightProperty;        

        static MathPropertyEditor()
        {
            // Each property is registered once for the type. Its default is never pushed to a
            // tool, because OnPropertyChanged runs only when a value actually changes.
            TargetToolProperty = DependencyProperty.Register("TargetTool", typeof(FrameworkElement), typeof(MathPropertyEditor),
                new FrameworkPropertyMetadata(null));

            MathTextProperty = DependencyProperty.Register("MathText", typeof(string), typeof(MathPropertyEditor),
                new FrameworkPropertyMetadata(string.Empty));

            MathForegroundProperty = DependencyProperty.Register("MathForeground", typeof(SolidColorBrush), typeof(MathPropertyEditor),
                new FrameworkPropertyMetadata(Brushes.Black));

            // The default name "Cambria" matches the first combo entry, so SetFontFamilyComboBox
            // selects index 0 on the first Loaded.
            MathFontFamilyProperty = DependencyProperty.Register("MathFontFamily", typeof(FontFamily), typeof(MathPropertyEditor),
                new FrameworkPropertyMetadata(new FontFamily("Cambria")));

            // The default must be written as the double 13.0. WPF rejects a default whose type
            // differs from the registered type, so an int 13 would fail at registration.
            MathFontSizeProperty = DependencyProperty.Register("MathFontSize", typeof(double), typeof(MathPropertyEditor),
                new FrameworkPropertyMetadata(13.0));

            MathFontStyleProperty = DependencyProperty.Register("MathFontStyle", typeof(FontStyle), typeof(MathPropertyEditor),
                 new FrameworkPropertyMetadata(FontStyles.Normal));

            MathFontWeightProperty = DependencyProperty.Register("MathFontWeight", typeof(FontWeight), typeof(MathPropertyEditor),
                 new FrameworkPropertyMetadata(FontWeights.Normal));

        }

        //フォントファミリプルダウン用の内部クラス
        private class ToolFont
        {
            // フォント名称
            private string FFontName;
            // フォントファミリ名
            private FontFamily FFontFamily;

            #region プロパティ
            /// <summary>
            /// フォント名称を取得または設定します
            /// </summary>
            public string FontName
            {
                get { return FFontName; }
                set { FFontName = value; }
            }
            /// <summary>
            /// フォントファミリ名を取得または設定します
            /// </summary>
            public FontFamily FontFamily
            {
                get { return FFontFamily; }
                set { FFontFamily = value; }
            }
            #endregion

            /// <summary>
            /// 初期化
            /// </summary>
            /// <param name="name">フォント名称</param>
            /// <param name="family">フォントファミリ名</param>
            public ToolFont(string name, FontFamily family)
            {
                FFontName = name;
                FFontFamily = family;
            }

            /// <summary>
            /// フォント名を文字列で返す
            /// </summary>
            /// <returns></returns>
            public override string  ToString()
            {
                // Returning the display name lets the combo box show each entry by name when it
                // falls back to ToString for an item.
                return FFontName;
            }
        }
        // 編集対象のフォントファミリを格納するリスト
        private List<ToolFont> FFontList;


        // フォントのポイントサイズ配列         
        double[] FFontSizeArray = new Double[]{8,9,10,11,12,13,14,15,16,18,20,22,24,26,28,30,32,36,48,64,72,100,128};

        /// <summary>
        /// プロパティエディタコントロールのコンストラクタ
        /// </summary>
        public MathPropertyEditor()
        {
            // Builds the named child controls from the XAML. The handlers below depend on them, so
            // it must run before anything else touches the controls.
            InitializeComponent();
        }

        /// <summary>
        /// ロードイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //コンボボックス項目の作成
            FFontList = new List<ToolFont>();
            // The list is rebuilt on every Loaded event, and Loaded fires again each time the
            // page is shown anew, so the selection is taken from MathFontFamily.
            ToolFont tf = new ToolFont("Cambria",new FontFamily("Cambria"));
            FFontList.Add(tf);
            tf = new ToolFont("Cambria Math",new FontFamily("Cambria Math"));
            FFontList.Add(tf);
            tf = new ToolFont("Palatino Linotype",new FontFamily("Palatino Linotype"));
            FFontList.Add(tf);
            tf = new ToolFont("Times New Roman",new FontFamily("Times New Roman"));
            FFontList.Add(tf);
            // A new list replaces ItemsSource each time, which clears the previous selection until
            // SetFontFamilyComboBox sets it again.
            cmbFontFamily.ItemsSource = FFontList;
            // Setting the index raises SelectionChanged, which writes the selected font to the
            // current target tool if one is already set.
            SetFontFamilyComboBox();
        }

        /// <summary>
        /// プロパティ変更時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base call runs first so that WPF's own handling of every property goes ahead.
            // Properties that are not listed below fall through all the checks unchanged.
            base.OnPropertyChanged(e);
            //対象ツールとの同期
            if (TargetTool == null) return;
            //対象となるツール
            MathTool tool = null;
            if (TargetTool is MathTool)
            {
                tool = (MathTool)TargetTool;
            }

            if (e.Property == MathTextProperty)
            {
                tool.Text = MathText;
                return;
            }
            if (e.Property == MathForegroundProperty)
            {
                tool.Foreground = MathForeground;
                return;
            }
            if (e.Property == MathFontFamilyProperty)
            {
                tool.FontFamily = MathFontFamily;
                // Re-selecting the combo entry raises SelectionChanged, which writes the same
                // family to the tool again. A family that is not in the list leaves the combo with
                // no selection.
                SetFontFamilyComboBox();
                return;
            }

            if (e.Property == MathFontSizeProperty)
            {
                tool.FontSize = MathFontSize;
                return;
            }
            if (e.Property == MathFontStyleProperty)
            {
                tool.FontStyle = MathFontStyle;
                return;
            }
            if (e.Property == MathFontWeightProperty)
            {
                tool.FontWeight = MathFontWeight;
                return;
            }

        }

        #region   イベントハンドラ
        /// <summary>
        /// 「文字コードマップ」ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCharMap_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start returns null when it does not start a new process, and only that case
            // reaches the warning.
            System.Diagnostics.Process p = System.Diagnostics.Process.Start("CharMap.exe");
            if (p == null)
            {
                MessageBox.Show("CharMap の起動に失敗しました。\nシステム内にあるかどうかをチェックしてください。", "警告");
            }
        }

        /// <summary>
        /// 「文字色」ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnForeground_Click(object sender, RoutedEventArgs e)
        {
            WpfColorDialogEx dlg = new WpfColorDialogEx();
            // The dialog opens on MathForeground's colour, which InitializeControl does not load
            // from the tool.
            dlg.SelectedColor = MathForeground.Color;
            var ret = dlg.ShowDialog();
            // ShowDialog returns a nullable bool, so a cancel (false) or a null result leaves the
            // colour unchanged.
            if (ret == true)
            {
                // Setting the property copies the brush to the tool through OnPropertyChanged, and
                // the next line updates the swatch to match.
                MathForeground = new SolidColorBrush(dlg.SelectedColor);
                rectForeground.Fill = MathForeground;
            }
        }

        /// <summary>
        /// フォントサイズテキストが変更された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upFontSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Resizes the tool from the tool's own font size, so MathFontSize must reach the tool
            // first through OnPropertyChanged.
            MathFontSize = udFontSize.Value;

            // 対象となるツールが存在すれば処理する
            if (TargetTool != null)
            {
                MathTool mt = TargetTool as MathTool;
                Typeface ftype = new Typeface(mt.FontFamily, mt.FontStyle, mt.FontWeight, mt.FontStretch);
                // Measures the tool's current Text. Unlike txtText_TextChanged, this path has no
                // 2-pixel minimum width.
                Size sz = g.MeasureString(mt.Text, mt.FontSize, ftype);
                TargetTool.Width = sz.Width;
                TargetTool.Height = sz.Height;
            }
        }

        // 字体太さチェック状態が変更された時
        private void chkFontWeight_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so both an unchecked and an indeterminate box give
            // Normal.
            if (chkFontWeight.IsChecked == true)
            {
                MathFontWeight = FontWeights.Bold;
            }
            else
            {
                MathFontWeight = FontWeights.Normal;
            }
        }

        /// <summary>
        /// 字体イタリックチェック状態が変更された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkFontStyle_Checked(object sender, RoutedEventArgs e)
        {
            // As with the weight box, anything other than true, null included, maps to Normal.
            if (chkFontStyle.IsChecked == true)
            {
                MathFontStyle = FontStyles.Italic;
            }
            else
            {
                MathFontStyle = FontStyles.Normal;
            }
        }

        /// <summary>
        /// 文字列変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged fires whenever txtText.Text is assigned, including from InitializeControl.
            // Without a MathTool target there is nothing to resize.
            MathTool mt = TargetTool as MathTool;
            if (mt == null) return;
            Typeface ftype = new Typeface(mt.FontFamily, mt.FontStyle, mt.FontWeight, mt.FontStretch);
            Size sz = g.MeasureString(txtText.Text, mt.FontSize, ftype);
            // Text that measures under 2 pixels wide, such as an empty string, still leaves the
            // tool a 2 by 13 box instead of a zero size.
            if (sz.Width < 2)
            {
                mt.Width = 2;
                mt.Height = 13;
            }
            else
            {
                mt.Width = sz.Width;
                mt.Height = sz.Height;
            }
            // The size comes from txtText.Text because the tool's Text is not yet updated. Setting
            // MathText afterwards copies the text onto the tool through OnPropertyChanged.
            MathText = txtText.Text;
        }

        /// <summary>
        /// 拡大率変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void udScale_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TargetTool == null) return;
            //対象となるツール
            MathTool tool = null;
            if (TargetTool is MathTool)
            {
                tool = (MathTool)TargetTool;
            }

            // The X and Y up-downs share this handler and are told apart by their control names.
            // Scale has no dependency property, so the value goes straight to the tool.
            NumericUpDownDouble nud = sender as NumericUpDownDouble;
            if (nud.Name == "udScaleX")
            {
                tool.ScaleX = udScaleX.Value;
            }
            else if (nud.Name == "udScaleY")
            {
                tool.ScaleY = udScaleY.Value;
            }
        }

        /// <summary>
        /// 回転角度変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void udRotate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            if (TargetTool == null) return;
            //対象となるツール
            MathTool tool = null;
            if (TargetTool is MathTool)
            {
                tool = (MathTool)TargetTool;
            }

            // The rotation is written straight to the tool. Only a sender named "udRotate" has any
            // effect.
            NumericUpDownInt nud = sender as NumericUpDownInt;
            if (nud.Name == "udRotate")
            {
                tool.Angle = udRotate.Value;
            }
        }
            
        /// <summary>
        /// フォントファミリ変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TargetTool == null) return;
            //対象となるツール
            MathTool tool = null;
            if (TargetTool is MathTool)
            {
                tool = (MathTool)TargetTool;
            }
            else
            {
                return;
            }

            //選択項目取得
            ToolFont tf = (ToolFont)cmbFontFamily.SelectedItem;
            if (tf != null)
            {
                // The tool is updated directly, and MathFontFamily keeps its earlier value after a
                // user pick.
                tool.FontFamily = tf.FontFamily;
            }
        }

        //フォントファミリコンボボックスに現在のフォント名を設定する
        private void SetFontFamilyComboBox()
        {
            // Starts at -1 so an empty combo box or a name with no match ends with no selection,
            // and SelectionChanged leaves the tool's font as it is.
            int ind = -1;
            for (int i = 0; i < cmbFontFamily.Items.Count; i++)
            {
                ToolFont tf = (ToolFont)cmbFontFamily.Items[i];
                // Matching is by the family name as a string. A family not in the list selects
                // nothing.
                if (tf.FontName.Equals(MathFontFamily.ToString()))
                {
                    ind = i;
                    break;
                }
                
            }
            // Assigning the index raises SelectionChanged when the index differs, and that handler
            // then applies the family to the tool.
            cmbFontFamily.SelectedIndex = ind;
        }

        /// <summary>
        /// コントロールの初期化
        /// </summary>
        public void InitializeControl()
        {
            MathTool mt = TargetTool as MathTool;

            // The text is assigned first, so TextChanged resizes the tool using its current font
            // before the size, scale and angle controls are set.
            txtText.Text = mt.Text;
            // Only the swatch is filled here; MathForeground is not set from the tool's colour.
            rectForeground.Fill = mt.Foreground;
            // If this assignment raises ValueChanged, upFontSize_ValueChanged sets MathFontSize
            // and resizes the tool from its text.
            udFontSize.Value = mt.FontSize;
            udScaleX.Value = mt.ScaleX;
            udScaleY.Value = mt.ScaleY;
            // The cast drops any fraction, so an angle of 45.7 shows as 45.
            udRotate.Value = (int)mt.Angle;
            // Only Italic checks the box. Oblique or any other style leaves it unchecked.
            if (mt.FontStyle == FontStyles.Italic)
            {
                chkFontStyle.IsChecked = true;
            }
            else
            {
                chkFontStyle.IsChecked = false;
            }
            // Only Bold checks the box. Any other weight, such as SemiBold, leaves it unchecked.
            if (mt.FontWeight == FontWeights.Bold)
            {
                chkFontWeight.IsChecked = true;
            }
            else
            {
                chkFontWeight.IsChecked = false;
            }

        }
        #endregion
    }
}
