/*
 * Wraps an image file in an ImageBrush for navigation bindings. The converter parameter is a
 * folder path and the bound value's text is the file name; both are appended to the current
 * working directory. A missing file is replaced by a default image under Resources\Images. Null
 * input or any exception during loading gives null, and conversion back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media;

namespace Selrevan.Client.Plat.Converter
{
    public class MainNavImageConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    string resourceURLPath = parameter as string;//从配置文件中获取的路径信息
                    // No separator is added before the parameter, so it must start with one:
                    // parameter "\Nav" and value "Home.png" give CurrentDirectory +
                    // "\Nav\Home.png".
                    string realPath = System.Environment.CurrentDirectory + resourceURLPath + "\\" + value.ToString();//拼接路径信息
                    if (!File.Exists(realPath))
                    {
                        realPath = System.Environment.CurrentDirectory + "\\Resources\\Images\\NavDefaultEnable.png";//找不到指定的资源的时候使用默认

                    }
                    ImageBrush ib = new ImageBrush();
                    var bitImage = new BitmapImage();
                    bitImage.BeginInit();
                    bitImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    bitImage.UriSource = new Uri(realPath, UriKind.RelativeOrAbsolute);
                    bitImage.EndInit();
                    ib.ImageSource = bitImage;
                    return ib;
                }
                catch
                {
                    // Failures return null to the binding instead of throwing.
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
