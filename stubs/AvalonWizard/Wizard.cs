// Stand-in for the AvalonWizard library (Wizard, WizardPage, WizardPageConfirmEventArgs), written
// from the program's callers and .xaml files only. The page flow is kept: moving on commits the
// current page, moving back rolls it back, either can be cancelled by a handler; moving on from the
// last page finishes the wizard.
using System;
using System.Windows;
using System.Windows.Controls;

namespace AvalonWizard
{
    public class WizardPageConfirmEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>One page of a <see cref="Wizard"/>.</summary>
    public class WizardPage : ContentControl
    {
        /// <summary>Raised when the wizard moves on from this page; a handler may cancel the move.</summary>
        public event EventHandler<WizardPageConfirmEventArgs> Commit;

        /// <summary>Raised when the wizard moves back from this page; a handler may cancel the move.</summary>
        public event EventHandler<WizardPageConfirmEventArgs> Rollback;

        internal bool RaiseCommit()
        {
            return Raise(Commit);
        }

        internal bool RaiseRollback()
        {
            return Raise(Rollback);
        }

        bool Raise(EventHandler<WizardPageConfirmEventArgs> handler)
        {
            WizardPageConfirmEventArgs e = new WizardPageConfirmEventArgs();
            if (handler != null)
                handler(this, e);
            return !e.Cancel;
        }
    }

    /// <summary>Pages shown one at a time, moved through in order.</summary>
    public class Wizard : ItemsControl
    {
        public static readonly RoutedEvent FinishedEvent =
            EventManager.RegisterRoutedEvent("Finished", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));
        public static readonly RoutedEvent CancelledEvent =
            EventManager.RegisterRoutedEvent("Cancelled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));

        int currentIndex;

        public event RoutedEventHandler Finished
        {
            add { AddHandler(FinishedEvent, value); }
            remove { RemoveHandler(FinishedEvent, value); }
        }

        public event RoutedEventHandler Cancelled
        {
            add { AddHandler(CancelledEvent, value); }
            remove { RemoveHandler(CancelledEvent, value); }
        }

        public WizardPage CurrentPage
        {
            get { return currentIndex < Items.Count ? Items[currentIndex] as WizardPage : null; }
        }

        /// <summary>Commits the current page and shows the next one; after the last page the wizard finishes.</summary>
        public void Next()
        {
            WizardPage page = CurrentPage;
            if (page != null && !page.RaiseCommit())
                return;
            if (currentIndex + 1 < Items.Count)
                currentIndex++;
            else
                RaiseEvent(new RoutedEventArgs(FinishedEvent, this));
        }

        /// <summary>Rolls the current page back and shows the one before it.</summary>
        public void Back()
        {
            WizardPage page = CurrentPage;
            if (currentIndex == 0 || (page != null && !page.RaiseRollback()))
                return;
            currentIndex--;
        }

        public void Cancel()
        {
            RaiseEvent(new RoutedEventArgs(CancelledEvent, this));
        }
    }
}
