/*
 * Holds one palette entry: a display name, one UTF-16 code unit and, for paired entries, a second
 * code. The values can be set only through the constructors.
 */
namespace melnolin.Wpf.DrawTools
{
   /// <summary>
   /// パレットの一項目：名前と文字コード（括弧などは二つ目の文字も）
   /// </summary>
   public class CharCode
   {
      public string Name { get; private set; }
      public ushort? Char { get; private set; }
      // 一文字の項目では null
      public ushort? Char2 { get; private set; }

      public CharCode(string name, ushort code)
      {
         Name = name;
         // Both constructors set Char, so a reader such as NonMathPopup can use Char.Value without
         // checking for null.
         Char = code;
      }

      public CharCode(string name, ushort code, ushort code2)
         : this(name, code)
      {
         Char2 = code2;
      }
   }
}
