using DevExpress.Xpf.Editors;
using PortfolioManager.DatabaseModel;
using System.Windows;


namespace Views
{
    public partial class TickerLookUpEditor
    {
        /// <summary>
        /// Occurs when the lookup editor processes a newly entered value.
        /// </summary>
        public event ProcessNewValueEventHandler NewValueProcessing;

        /// <summary>
        /// Raises the <see cref="NewValueProcessing"/> event for the lookup editor's <see cref="LookUpEditBase.ProcessNewValue"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void RaiseNewValueProcessing(DependencyObject sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot cause a null invocation.
            ProcessNewValueEventHandler handler = this.NewValueProcessing;
            if (handler != null)
            {
                // The control is disabled only when someone listens; with no handler the value
                // passes through and the enabled state is untouched.
                this.OnProcessingStarted(sender, e);
                handler(sender, e);
                // Not reached if a handler throws, in which case the control stays disabled.
                this.OnProcessingCompleted(sender, e);
            }
        }

        /// <summary>
        /// Disables the control before the new value is processed.
        /// </summary>
        protected virtual void OnProcessingStarted(DependencyObject sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
            // Keeps the user from typing or choosing again while a handler is still processing the
            // previous value.
            this.IsEnabled = false;
        }

        /// <summary>
        /// Enables the control after the new value has been processed.
        /// </summary>
        protected virtual void OnProcessingCompleted(DependencyObject sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
            this.IsEnabled = true;
        }
   }
}
