using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace melnolin.Wpf.DrawTools
{
   /// <summary>
   /// Image whose picture switches to a grey copy while disabled and back to the stored source when
   /// enabled again.
   /// </summary>
   public class MenuItemImage : Image
   {
      static MenuItemImage()
      {
         // Overriding the metadata hooks IsEnabled changes for this type only, so plain Image
         // controls keep their behaviour.
         IsEnabledProperty.OverrideMetadata(
             typeof(MenuItemImage),
             new FrameworkPropertyMetadata(true, OnIsEnabledChanged));

      }

      public MenuItemImage()
      {
      }

      private static void OnIsEnabledChanged(DependencyObject obj,
          DependencyPropertyChangedEventArgs args)
      {
         var img = obj as MenuItemImage;
         bool isEnabled = Convert.ToBoolean(args.NewValue);

         // Nothing happens when no source is set yet, so an image disabled before its Source is
         // assigned stays in colour.
         if (img != null && img.Source != null)
         {
            // The clone keeps the colour pixels, used for the grey copy and as the opacity mask.
            var src = img.Source.Clone();
            if (!isEnabled)
            {
               // グレースケール化する
               img.Source = new FormatConvertedBitmap((BitmapSource)src,
                   PixelFormats.Gray32Float, null, 0);

               // 白くぼやかす
               img.OpacityMask = new ImageBrush(src);
            }
            else
            {
               // Re-enabling restores the colour bitmap that the grey copy was made from and
               // drops the opacity mask.
               FormatConvertedBitmap grey = img.Source as FormatConvertedBitmap;
               if (grey != null) img.Source = grey.Source;
               img.OpacityMask = null;
            }
         }
      }
   }
}
