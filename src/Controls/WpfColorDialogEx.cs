/*
 * Lets a WPF caller pick a colour with the Windows Forms colour dialog. SelectedColor is converted
 * channel by channel to a System.Drawing.Color before the dialog opens, and it is converted back
 * only when the user confirms.
 */
using System.Windows.Media;

namespace melnolin.Wpf.Controls
{
  /// <summary>
  /// WPF の Color で使う色選択ダイアログ（Windows Forms の ColorDialog を使う）
  /// </summary>
  public class WpfColorDialogEx
  {
    public Color SelectedColor { get; set; }

    // 色が選ばれたら true
    public bool? ShowDialog()
    {
      using (System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog())
      {
        dlg.FullOpen = true;
        dlg.Color = System.Drawing.Color.FromArgb(SelectedColor.A, SelectedColor.R, SelectedColor.G, SelectedColor.B);
        // Any result other than OK returns false and leaves SelectedColor as it was. The method
        // never returns null, although its type allows it.
        if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
          return false;
        SelectedColor = Color.FromArgb(dlg.Color.A, dlg.Color.R, dlg.Color.G, dlg.Color.B);
        return true;
      }
    }
  }
}
