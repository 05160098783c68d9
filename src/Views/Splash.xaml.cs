using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Views
{
    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public sealed partial class SplashWindow2 : Window, DevExpress.Xpf.Core.ISplashScreen
    {
        public SplashWindow2()
        {
            InitializeComponent();
            
            // The window closes only after the fade-out finishes, not when CloseSplashScreen is
            // called.
            this.CloseStoryboard.Completed += new EventHandler(OnCompleted);
        }

        // A storyboard kept in the window's resources gets no generated field, so it is looked up
        // under its key.
        private Storyboard CloseStoryboard => (Storyboard)Resources["CloseStoryboard"];

        public void Progress(double value)
        {
            // LoadProgress runs from 0 to 100, so value is a percentage.
            this.LoadProgress.Value = value;
        }

        // When progress is done, fade out the main grid
        public void CloseSplashScreen()
        {
            this.CloseStoryboard.Begin(this);
        }

        public void SetProgressState(bool indeterminate)
        {
            this.LoadProgress.IsIndeterminate = indeterminate;
        }

        private void OnCompleted(object sender, EventArgs e)
        {
            // Unsubscribing first means a later run of the storyboard cannot call Close a second
            // time.
            this.CloseStoryboard.Completed -= new EventHandler(OnCompleted);
            Close();
        }
    }
}
