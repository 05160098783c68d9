/*
 * Window for creating a new layout record. The constructor creates a fresh LayoutObject in the
 * repository for the markup to fill. Save validates it, captures the current layout bytes through
 * the supplied callback, commits the session's unit of work and closes. On validation errors
 * nothing is captured or committed, and the errors are shown while the window stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    [ViewName("NewLayout")]
    public sealed partial class NewLayout
    {

        private readonly IObjectRepository<LayoutObject> layoutObjects;
        private readonly ChangeLogWriter<LayoutObject> changeLogWriter;
        private readonly Func<byte[]> saveLayout;
        private readonly LayoutObject layoutObject;

        public NewLayout(
            ViewContext2 context,
            IObjectRepository<LayoutObject> layoutObjects,
            Func<byte[]> saveLayout)
            : base(
                  context,
                  layoutObjects.GetUnitOfWorkProvider())
        {
            this.layoutObjects = layoutObjects;
            this.saveLayout = saveLayout;
            this.changeLogWriter = LayoutStore.CreateChangeLogWriter(Session.UserObject, layoutObjects);
            // Created once per window, so each NewLayout window yields at most one layout record.
            this.layoutObject = layoutObjects.CreateObject<LayoutObject>();

            InitializeComponent();
        }

        public LayoutObject LayoutObject => this.layoutObject;

        private void ExitButton_Click(Object s, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SaveButton_Click(Object sender, RoutedEventArgs e)
        {
            var layoutObjectValidator = new LayoutObjectValidator(this.LayoutObject, true);
            if (!layoutObjectValidator.Errors.HasErrors)
            {
                // LayoutData is filled only after validation passes and just before commit, so the
                // validator runs before the bytes are set.
                this.LayoutObject.LayoutData = this.saveLayout();
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, layoutObjectValidator.Errors);
            }
        }
    }
}
