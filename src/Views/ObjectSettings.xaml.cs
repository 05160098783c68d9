/*
 * Settings dialog that edits an IObjectSettings inside a BeginEdit transaction. On close the edit
 * is either cancelled or ended.
 */
namespace Views {
    [ViewName("ObjectSettings")]
    public sealed partial class ObjectSettingsDialog : ErrorHandlingWindowBase {
        private readonly PortfolioManager.ObjectSetting.IObjectSettings objectSettings;
        private bool cancelClicked;
        public ObjectSettingsDialog(PortfolioManager.ObjectSetting.IObjectSettings settings) {
            // Starts as true, so any close that is not a validated OK, including the window's own
            // close button, rolls the edits back.
            CancelClicked = true;
            objectSettings = settings;
            // BeginEdit runs before the controls are built, so every change made through bindings
            // belongs to this edit.
            ObjectSettings.BeginEdit();
            InitializeComponent();
        }
        /// <summary>
        /// Every close comes through here, so this is the single place where the edit is finished
        /// one way or the other.
        /// </summary>
        protected override void ExecuteOnClose() {
            base.ExecuteOnClose();
            if (CancelClicked) {
                ObjectSettings.CancelEdit();
                return;
            }
            ObjectSettings.EndEdit();
        }
        private void OnCancelClick(object sender, System.Windows.RoutedEventArgs e) {
            Close();
        }
        private void OnOkClick(object sender, System.Windows.RoutedEventArgs e) {
            PortfolioManager.Validation.Validator.ObjectSetting.ObjectSettingsValidator validator = new PortfolioManager.Validation.Validator.ObjectSetting.ObjectSettingsValidator(StringResolver.GetString(-997521804), ObjectSettings.Settings);
            if (!validator.Errors.HasErrors) {
                // Cleared only after validation passes, just before Close, so the override above
                // calls EndEdit.
                CancelClicked = false;
                Close();
                return;
            }
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }
        public PortfolioManager.ObjectSetting.IObjectSettings ObjectSettings {
            get {
                return objectSettings;
            }
        }
        public bool CancelClicked {
            get {
                return cancelClicked;
            }
            private set {
                cancelClicked = value;
            }
        }
    }
}
