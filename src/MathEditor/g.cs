/*
 * Shared constants and static drawing helpers. It holds section and key names for the settings
 * file, frozen popup brushes, text measurement, and rendering of one or two characters into a
 * small bitmap for palette buttons. The brushes are frozen once, when the type is initialised, so
 * the same instances can be shared by many elements and across threads.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace melnolin.Wpf.MathEditor
{
    /// <summary>
    /// 共通の定数と描画ヘルパー
    /// </summary>
    public static class g
    {
        // .xmlini のセクション名とキー名
        public const string GENERAL_SEC = "General";
        public const string DESCRIPTION_KEY = "Description";
        public const string FORM_POS_KEY = "FormPosition";
        public const string SAVEASPICTURE_DIR_KEY = "SaveAsPictureDir";
        public const string XAMLCODE_SEC = "XamlCode";

        // 範囲選択ツールの Name
        public const string SELECTION_TOOL = "SelectionTool";

        public static readonly Brush PopupBackgroundBrush = Frozen(new SolidColorBrush(Colors.WhiteSmoke));
        public static readonly Brush PopupBorderBrush = Frozen(new SolidColorBrush(Colors.Gray));
        // 選択中の MathTool の背景（薄い半透明）
        public static readonly Brush MathToolBackgroundBrush = Frozen(new SolidColorBrush(Color.FromArgb(0x40, 0x1E, 0x90, 0xFF)));

        private static Brush Frozen(Brush brush)
        {
            // After Freeze the brush is read-only, and any later attempt to change it throws.
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// 文字列を FormattedText で描いたときの大きさ
        /// </summary>
        public static Size MeasureString(string text, double fontSize, Typeface typeface)
        {
            // A pixelsPerDip of 1.0 measures the text at 96 DPI, whatever the display scaling.
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                typeface, fontSize, Brushes.Black, 1.0);
            return new Size(ft.Width, ft.Height);
        }

        /// <summary>
        /// パレットのボタン用に、文字を 16x16 のビットマップに描く
        /// </summary>
        public static BitmapSource GetBitmapImageFromCharCode(ushort code)
        {
            // Casting to char keeps a single UTF-16 code unit, so a character above U+FFFF cannot
            // be passed this way.
            return GetBitmapImageFromText(((char)code).ToString());
        }

        /// <summary>
        /// 二つの文字を並べて 16x16 のビットマップに描く
        /// </summary>
        public static BitmapSource GetBitmapImageFromCharCode(ushort code, ushort code2)
        {
            return GetBitmapImageFromText(new string(new char[] { (char)code, (char)code2 }));
        }

        private static BitmapSource GetBitmapImageFromText(string text)
        {
            // Text is drawn from the top-left corner in Cambria at size 13. The target is 16x16,
            // so anything drawn beyond 16 pixels right or down is clipped.
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Cambria"), 13.0, Brushes.Black, 1.0);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawText(ft, new Point(0, 0));
            }
            // A new RenderTargetBitmap starts transparent, and the premultiplied format keeps the
            // antialiased edges over that background.
            RenderTargetBitmap bmp = new RenderTargetBitmap(16, 16, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(visual);
            // Freezing lets the bitmap be shared by the buttons that show it.
            bmp.Freeze();
            return bmp;
        }

        /// <summary>
        /// 指定要素から見たマウスの位置
        /// </summary>
        public static Point GetMousePosition(FrameworkElement element)
        {
            return Mouse.GetPosition(element);
        }
    }
}
