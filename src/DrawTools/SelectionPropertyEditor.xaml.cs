/*
 * A user control with no logic of its own; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace melnolin.Wpf.DrawTools
{
    /// <summary>
    /// 図形選択ユーザーコントロール
    /// </summary>
    public partial class SelectionPropertyEditor : UserControl
    {
        #region OD:コンストラクタ
        //=============================================================
        //OD:コンストラクタ
        //=============================================================
        public SelectionPropertyEditor()
        {
            InitializeComponent();
        }
        #endregion
    }
}
