using EirLibrary.Tools;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;

namespace Eir.Tools
{
    /// <summary>
    /// Find the shield icon for Windows >= 6 or gets the System.Drawing.SystemIcons.Shield system icon.
    /// </summary>
    /// <example>
    /// // Using Image WPF element to $user_controls/Image
    /// &lt;Image
    ///      x:Name = "UacShieldIcon"
    ///      Width  = "16"
    ///      Height = "16"
    ///      Margin = "0, 3, 5, 5"
    ///      Source = "{Binding RelativeSource="{RelativeSource Self}" , Path=ShieldIconSource}"/&gt;
    /// // ShieldIconSource is a property of $user_controls/Image:
    /// public static readonly DependencyProperty ShieldIconSourceProperty = 
    ///      DependencyProperty.Register("ShieldIconSource", typeof(ImageSource),
    ///      typeof(MyPageCtrl), new UIPropertyMetadata(null));
    /// public ImageSource ShieldIconSource
    /// {
    ///      get { return (ImageSource)GetValue(ShieldIconSourceProperty); }
    ///      set { SetValue(ShieldIconSourceProperty, value); }
    /// }
    /// // And its value is asigned at component loading :
    /// private delegate void FixVistaUACDelegate();
    /// // ... In constructor
    /// this.Loaded += delegate
    /// {
    ///      this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new FixVistaUACDelegate(delegate {
    ///          this.ShieldIconSource = Eir.Tools.ShieldUAC.GetImageSource();
    ///      }));
    /// }
    /// </example>
    /// <example>
    /// <Image  Width="16"
    ///         Height="16"
    ///         Margin="0, 3, 5, 5"
    ///         HorizontalAlignment="Stretch"
    ///         VerticalAlignment="Stretch"
    ///         Source="{Binding RelativeSource={RelativeSource Self}, 
    ///                          Path=ShieldIconSource}">
    /// </example>
    internal static class ShieldUAC
    {
        /// <summary>
        /// Comes from : http://www.pinvoke.net/default.aspx/shell32.SHGetStockIconInfo
        /// </summary>
        /// <returns>The system ImageSource</returns>
        public static ImageSource GetImageSource()
        {
            ImageSource imgSource = null;
            try
            {
                // Major version 6 and above use the shell stock icon; older systems use the
                // System.Drawing shield.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    var sii = new NativeMethods.SHSTOCKICONINFO();
                    // cbSize must hold the struct size or the native call fails.
                    sii.cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.SHSTOCKICONINFO));

                    // A failing HRESULT becomes an exception, caught below, and null is returned.
                    Marshal.ThrowExceptionForHR(NativeMethods.SHGetStockIconInfo(
                        NativeMethods.SHSTOCKICONID.SIID_SHIELD,
                        NativeMethods.SHGSI.SHGSI_ICON | NativeMethods.SHGSI.SHGSI_SMALLICON,
                        ref sii));

                    imgSource = Imaging.CreateBitmapSourceFromHIcon(sii.hIcon, System.Windows.Int32Rect.Empty,
                      System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    // The icon handle belongs to the caller, so it is destroyed once WPF has
                    // copied it into the bitmap.
                    NativeMethods.DestroyIcon(sii.hIcon);
                }
                else
                { // Before Vista
                    imgSource = IconToImageSource(SystemIcons.Shield);
                }
            }
            catch (Exception e)
            {
                Log.Instance.Add("Couldn't retrieve the UAC shield icon.", e);
            }

            // Null when the icon could not be loaded; callers must allow a missing image.
            return imgSource;
        }

        static ImageSource IconToImageSource(System.Drawing.Icon icon)
        {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                      icon.Handle,
                      new System.Windows.Int32Rect(0, 0, icon.Width, icon.Height),
                      System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
