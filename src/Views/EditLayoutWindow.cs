/*
 * A window that edits the LayoutObject currently selected in a model object source, sharing that
 * source's unit-of-work provider with the base session window. Save runs LayoutObjectValidator on
 * the layout. With no errors it commits the session's unit of work, sets Saved and closes. With
 * errors it shows them and stays open. Cancel closes without committing, so Saved stays false.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    [ViewName("EditLayout")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public sealed partial class EditLayoutWindow
        : SessionWindowBase
    {
        private readonly IModelObjectSource<LayoutObject> layoutObjectSource;
        private readonly ChangeLogWriter<LayoutObject> changeLogWriter;

        public
            EditLayoutWindow(ViewContext2 parent,
                IModelObjectSource<LayoutObject> layoutObject)
            : base(parent, layoutObject.GetUnitOfWorkProvider())
        {
            layoutObjectSource = layoutObject;
            changeLogWriter = LayoutStore.CreateChangeLogWriter(Session.UserObject, layoutObject);
            // Saved starts false, so after Close a caller can tell a cancel from a successful
            // save.
            Saved = false;

            InitializeComponent();
        }

        /// <summary>
        /// Re-reads the source's selection on every access rather than caching it.
        /// </summary>
        public LayoutObject LayoutObject => layoutObjectSource.SelectedItem();

        public bool Saved
        {
            get => saved;
            // SetProperty stores the value in the backing field and raises the change notification
            // under the name Saved.
            set => this.SetProperty(ref saved, value, () => this.GetPropertyName(() => Saved), new { Saved });
        }

        private bool saved;

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new LayoutObjectValidator(LayoutObject, true);
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                // Saved is set before Close, so handlers reacting to the close already see true.
                Saved = true;
                Close();
            }
            else
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }
    }
}
