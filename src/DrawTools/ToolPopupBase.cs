using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace melnolin.Wpf.DrawTools
{
   /// <summary>
   /// 各パレットの基底 Popup。選ばれた文字を Char / Char2 に保持する。
   /// </summary>
   public class ToolPopupBase : Popup
   {
      public char? Char { get; set; }
      public char? Char2 { get; set; }

      /// <summary>
      /// ボタンの Tag の CharCode を Char / Char2 に写して閉じる
      /// </summary>
      protected void button_Click(object sender, RoutedEventArgs e)
      {
         CharCode code = (CharCode)((Button)sender).Tag;
         Char = (char?)code.Char;
         Char2 = (char?)code.Char2;
         IsOpen = false;
      }
   }
}
