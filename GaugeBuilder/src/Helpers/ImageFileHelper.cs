/*
 * Checks image files by extension, prompts the user for one or several image paths, and loads
 * bitmaps fresh from disk to read their pixel size.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Core.Service;
using Core.Utils;

namespace GaugeBuilder.Helpers
{
    public static class ImageFileHelper
    {
        /// <summary>
        /// Stored in upper case; IsImage upper-cases its input, so "logo.png" gives ".PNG" and
        /// matches, while "a.jpeg" does not.
        /// </summary>
        public static readonly List<string> ImageExtensions = new List<string>{ ".JPG", ".BMP", ".PNG" };
        public static string Filters = "All files (*.*)|*.*|Png files (*.png)|*.png|Jpg files (*.jpg)|*.jpg|Bmp files (*.bmp)|*.bmp";
        public static int FilterIndex = 2;
        public static bool IsImage(string absoluteFilePath)
        {
            return ImageExtensions.Contains(Path.GetExtension(absoluteFilePath).ToUpperInvariant());
        }

        /// <summary>
        /// The dialog's return value is ignored; the caller only gets whatever path the service
        /// leaves in result, which starts out empty.
        /// </summary>
        public static string PromptForImagePath(string customCaption = "")
        {
            string result = "";
            string caption = string.IsNullOrEmpty(customCaption) ? "Select Image" : customCaption;

            ServiceLocator.UIService.OpenDialog(
                caption,
                "",
                ref result,
                ".png",
                true,
                ImageFilters,
                1);

            return result;
        }

        /// <summary>
        /// Several images at once; null when the prompt is cancelled.
        /// </summary>
        public static string[] PromptForImagePaths(string caption)
        {
            string[] result;
            ServiceLocator.UIService.OpenDialog(caption, "", "", out result, ".png", true, ImageFilters, 1);
            return result;
        }

        /// <summary>
        /// The filter list shared by both prompts.
        /// </summary>
        private static readonly Filter[] ImageFilters =
        {
            new Filter("All files", "*.*"),
            new Filter("Png files", "*.png"),
            new Filter("Jpg files", "*.jpg"),
            new Filter("Bmp files", "*.bmp")
        };
        
        /// <summary>
        /// OnLoad reads the whole image during EndInit, and IgnoreImageCache makes WPF re-read the
        /// file even if the same URI was loaded before, so edits on disk show up. EndInit sits in
        /// finally so it still runs if setting a property throws. A missing file throws
        /// FileNotFoundException.
        /// </summary>
        public static BitmapImage GetNewNoncachedBitmapImageFrom(string absoluteFilePath)
        {
            if (File.Exists(absoluteFilePath))
            {
                var uriSource = new System.Uri(absoluteFilePath, System.UriKind.RelativeOrAbsolute);
                var image = new BitmapImage();
                try
                {
                    image.BeginInit();
                    image.UriSource = uriSource;
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    
                }
                finally
                {
                    image.EndInit();
                }

                return image;
            }

            throw new FileNotFoundException("File not found", absoluteFilePath);
        }

        /// <summary>
        /// Returns a Rect at (0,0) whose Width and Height are the image's pixel dimensions; a
        /// missing file throws FileNotFoundException.
        /// </summary>
        public static Rect GetWidthHeightFromImage(string absoluteImagePath)
        {
            var result = new Rect(0,0,0,0);
            if(File.Exists(absoluteImagePath))
            {
                var image = GetNewNoncachedBitmapImageFrom(absoluteImagePath);
                result.Width = image.PixelWidth;
                result.Height = image.PixelHeight;
            }
            else
            {
                throw new FileNotFoundException("File not found", absoluteImagePath);
            }
            return result;
        }
    }
}
