// Stand-in for DevExpress.Xpf.Core (DevExpress WPF core: DXWindow, DXMessageBox, DXSplashScreen,
// ApplicationThemeHelper, BestFitMode) and the namespace DevExpress.Xpf.Core.Native.
// Written from the program's callers only.
using System;
using System.Windows;

namespace DevExpress.Xpf.Core
{
    /// <summary>A window of the DevExpress look; here a plain WPF window.</summary>
    public class DXWindow : Window
    {
    }

    /// <summary>Message box. No box is shown here: each call answers as a box closed unanswered.</summary>
    public static class DXMessageBox
    {
        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return MessageBoxResult.None;
        }
    }

    /// <summary>What a splash window shown by <see cref="DXSplashScreen"/> implements.</summary>
    public interface ISplashScreen
    {
        void Progress(double value);
        void CloseSplashScreen();
        void SetProgressState(bool isIndeterminate);
    }

    /// <summary>Shows one splash window of a given type and closes it.</summary>
    public static class DXSplashScreen
    {
        static Window splash;

        public static bool IsActive
        {
            get { return splash != null; }
        }

        public static void Show<T>(WindowStartupLocation startupLocation) where T : Window, new()
        {
            T window = new T();
            window.WindowStartupLocation = startupLocation;
            splash = window;
            window.Show();
        }

        public static void Close()
        {
            Window window = splash;
            splash = null;
            if (window != null)
                window.Close();
        }
    }

    /// <summary>Holds the name of the application's theme.</summary>
    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }

        public static void UpdateApplicationThemeName()
        {
        }
    }

    public enum BestFitMode
    {
        Smart
    }
}

namespace DevExpress.Xpf.Core.Native
{
    /// <summary>The program imports this namespace but takes nothing from it.</summary>
    public static class NativeNamespace
    {
    }
}
