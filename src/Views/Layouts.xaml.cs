/*
 * Shows a WPF window listing the layouts held by a LayoutStore, where the user can pick, delete,
 * edit or set as default the selected layout. The XAML loaded by InitializeComponent calls Connect
 * once per named button with its id. Connect stores each button in a field and attaches its click
 * handler. Each handler that changes data first checks the selection with ValidationHelpers, then
 * acts through the store, then commits the unit of work. That unit of work comes from the same
 * provider the store passed to the base window. The select button only sets Open and closes,
 * leaving the choice in SelectedLayoutObject.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PortfolioManager.DatabaseModel;

namespace Views
{

    [ViewName("Layouts")]
    public sealed class LayoutSelectionWindow : SessionWindowBase, IComponentConnector
    {
        private readonly LayoutStore layoutStore;
        private LayoutObject selectedLayoutObject;
        private bool open;
        internal Button selectButton;
        internal Button deleteButton;
        internal Button editButton;
        internal Button unmarkButton;
        private bool contentLoaded;

        public LayoutSelectionWindow(ViewContext2 viewContext, LayoutStore store) : base(viewContext, store.GetUnitOfWorkProvider())
        {
            layoutStore = store;
            InitializeComponent();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Short-circuit order matters here: the selection is validated before the yes/no
            // prompt is shown, and a layout already marked for deletion is skipped, so nothing is
            // marked or committed again.
            if (ValidationHelpers.ValidateLayout(this, SelectedLayoutObject) && ValidationHelpers.ConfirmYesNo(this) && !SelectedLayoutObject.MarkedForDeletion)
            {
                // A change log writer is created over the whole layout collection for the current
                // user before the mark is applied.
                LayoutStore.CreateChangeLogWriter(Session.UserObject, layoutStore.GetLayoutCollection());
                layoutStore.MarkLayoutForDeletion(SelectedLayoutObject);
                // Marking only changes the context; nothing is persisted until the commit below runs.
                layoutStore.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
            }
        }

        /// <summary>
        /// Returns the store's live collection each time rather than a copy held by the window.
        /// </summary>
        public SortableBindingList<LayoutObject> LayoutObjects
        {
            get { return layoutStore.GetLayoutCollection().DatabaseModelObjectCollection; }
        }

        public LayoutObject SelectedLayoutObject
        {
            get { return selectedLayoutObject; }
            set
            {
                // SetProperty gets the property name and the previous value, wrapped in a
                // ValueHolder that is read before the field is assigned.
                this.SetProperty(ref selectedLayoutObject, value, () => this.GetPropertyName(() => SelectedLayoutObject), new ValueHolder<LayoutObject>(SelectedLayoutObject));
            }
        }

        public bool Open
        {
            get { return open; }
            // Only the select button's handler sets this to true, so closing the window any other
            // way leaves it false.
            private set { open = value; }
        }

        /// <summary>
        /// contentLoaded makes a second call return early, so the XAML is loaded only once.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Uri resourceLocator = new Uri(StringResolver.GetString(-997621671), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate CreateHandler(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    selectButton = (Button)target;
                    // Commits nothing; it only records the choice and closes.
                    selectButton.Click += (sender, e) =>
                    {
                        Open = true;
                        Close();
                    };
                    return;
                case 2:
                    deleteButton = (Button)target;
                    deleteButton.Click += DeleteButton_Click;
                    return;
                case 3:
                    editButton = (Button)target;
                    editButton.Click += (sender, e) =>
                    {
                        if (ValidationHelpers.ValidateLayout(this, SelectedLayoutObject) && !SelectedLayoutObject.MarkedForDeletion)
                        {
                            // The edit dialog works on the nested collection for the selected
                            // layout, and the commit after the dialog call persists whatever it
                            // changed.
                            IObjectCollection<LayoutObject, LayoutObject> layoutLink = layoutStore.GetNestedLayoutCollection(SelectedLayoutObject);
                            DialogHelper.ShowOwnedDialog(() => new EditLayoutWindow(PortfolioManagerState, layoutLink), this);
                            layoutStore.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
                        }
                    };
                    return;
                case 4:
                    unmarkButton = (Button)target;
                    unmarkButton.Click += (sender, e) =>
                    {
                        // Uses the same checks as edit: a valid selection that is not marked for
                        // deletion becomes the store's default layout and is committed at once.
                        if (ValidationHelpers.ValidateLayout(this, SelectedLayoutObject) && !SelectedLayoutObject.MarkedForDeletion)
                        {
                            LayoutStore.CreateChangeLogWriter(Session.UserObject, layoutStore.GetLayoutCollection());
                            layoutStore.SetDefaultLayout(SelectedLayoutObject);
                            layoutStore.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
                        }
                    };
                    return;
                default:
                    // An unknown id sets contentLoaded instead of throwing.
                    this.contentLoaded = true;
                    return;
            }
        }
    }

}
