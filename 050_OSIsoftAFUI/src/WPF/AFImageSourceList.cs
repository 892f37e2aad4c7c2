/*
 * Turns WinForms ImageList images into frozen WPF BitmapImages by encoding each one as PNG into a
 * memory stream and decoding it. The object-based lookups ask AFImageList for a string key and
 * pass it to the key overload. That overload caches results per ImageList and per key. The index
 * overload builds a new image on every call. Cache entries are never removed, so every ImageList
 * looked up by key stays referenced by the static dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

namespace OSIsoft.AF.UI.WPF
{
    public static class AFImageSourceList
    {
        /// <summary>
        /// Outer key is the ImageList instance, by reference; inner key is the image key string.
        /// </summary>
        private static Dictionary<System.Windows.Forms.ImageList, Dictionary<string, BitmapImage>> _cachedImages = new Dictionary<System.Windows.Forms.ImageList, Dictionary<string, BitmapImage>>();
        public static System.Windows.Media.ImageSource GetStateImageSource(System.Windows.Forms.ImageList imageList, object obj)
        {
            string key = AFImageList.GetStateImageKey(imageList, obj);

            return AFImageSourceList.GetImageSource(imageList, key);
        }

        public static System.Windows.Media.ImageSource GetStatelessImageSource(System.Windows.Forms.ImageList imageList, object obj)
        {
            string key = AFImageList.GetStatelessImageKey(imageList, obj);

            return AFImageSourceList.GetImageSource(imageList, key);
        }

        public static System.Windows.Media.ImageSource GetImageSource(System.Windows.Forms.ImageList imageList, int index)
        {
            if (imageList == null)
                throw new ArgumentNullException("imageList");

            BitmapImage returnValue;
            // A bad index makes the ImageList indexer throw rather than return null.
            System.Drawing.Image icon = imageList.Images[index];
            if (icon != null)
            {
                returnValue = new BitmapImage();
                using (MemoryStream stream = new MemoryStream())
                {
                    icon.Save(stream, ImageFormat.Png);
                    // Save leaves the stream positioned at its end, and the decoder reads from the
                    // current position, so it must be rewound.
                    stream.Position = 0;

                    returnValue.BeginInit();
                    returnValue.StreamSource = stream;
                    // OnLoad decodes the whole stream during EndInit, which allows the stream to
                    // be disposed when the using block ends.
                    returnValue.CacheOption = BitmapCacheOption.OnLoad;
                    returnValue.EndInit();
                    // Freezing makes the shared cached image immutable, so it can be used from
                    // other threads.
                    returnValue.Freeze();
                }
            }
            else
            {
                returnValue = null;
            }

            return returnValue;
        }


        //In contrast to the normal GetImageSource(ImageList imageList, int index)
        //the difference is this one caches the bitmap images that we loaded
        public static System.Windows.Media.ImageSource GetImageSource(System.Windows.Forms.ImageList imageList, string key)
        {
            if (imageList == null)
                throw new ArgumentNullException("imageList");

            Dictionary<string, BitmapImage> cacheForImageList;
            if(!_cachedImages.TryGetValue(imageList, out cacheForImageList))
            {
                cacheForImageList = null;
            }

            BitmapImage returnValue;
            // A cache miss is either an ImageList not seen before or a key not yet loaded for it.
            if(cacheForImageList == null || !cacheForImageList.TryGetValue(key, out returnValue))
            {
                // The key indexer yields null for an unknown key. That null is returned and not
                // cached, so the same missing key is looked up again on every call.
                System.Drawing.Image icon = imageList.Images[key];
                if (icon != null)
                {
                    returnValue = new BitmapImage();
                    using (MemoryStream stream = new MemoryStream())
                    {
                        icon.Save(stream, ImageFormat.Png);
                        stream.Position = 0;

                        returnValue.BeginInit();
                        returnValue.StreamSource = stream;
                        returnValue.CacheOption = BitmapCacheOption.OnLoad;
                        returnValue.EndInit();
                        returnValue.Freeze();
                    }

                    if(cacheForImageList == null)
                    {
                        // The inner dictionary is created only once an image loads, so lists whose
                        // keys all fail never enter the cache.
                        cacheForImageList = new Dictionary<string, BitmapImage>();
                        _cachedImages.Add(imageList, cacheForImageList);
                    }
                    cacheForImageList.Add(key, returnValue);
                }
                else
                {
                    returnValue = null;
                }
            }
            
            return returnValue;
        }
    }
}
