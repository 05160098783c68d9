/*
 * Adds a layout toolbar to a grid's main bar view and moves layouts between the grid and a
 * per-user LayoutStore. The grid is reached only through two callbacks: loadLayout applies stored
 * bytes to it, and saveLayout captures its current state as bytes. Four bar buttons, wired through
 * weak handlers, load a chosen layout, overwrite the current one, open the management dialog, or
 * restore the grid's original layout. CurrentLayoutObject records which stored layout is on
 * screen, and a property watch enables the update button only while it is non-null. SaveOriginal
 * keeps the grid's first captured state so the original-layout button can bring it back.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.UI.ViewPanel.Grid {
    public class LayoutModule : ViewPanelBase {
        private readonly ViewContext2 viewContext = null;
        private readonly LayoutStore layoutStore = null;
        /// <summary>
        /// Callback that applies serialized layout bytes to the grid; its counterpart saveLayout
        /// returns the grid's current state as bytes.
        /// </summary>
        private readonly Action<byte[]> loadLayout = null;
        private readonly Func<byte[]> saveLayout = null;
        /// <summary>
        /// The four weak handlers are kept in fields so the same instances built in
        /// CreateClickHandlers are the ones given to the bar buttons.
        /// </summary>
        private WeakEventHandler<ItemClickEventArgs> loadLayoutClickHandler = null;
        private WeakEventHandler<ItemClickEventArgs> updateLayoutClickHandler = null;
        private WeakEventHandler<ItemClickEventArgs> manageLayoutsClickHandler = null;
        private WeakEventHandler<ItemClickEventArgs> defaultLayoutClickHandler = null;
        private LayoutObject currentLayoutObject = null;

        public LayoutModule(System.Windows.Window ownerWindow, 
            Views.MainBarView viewPanel, 
            ViewContext2 portfolioManagerState, 
            LayoutType layoutType, 
            string uniqueIdentifier, 
            Action<byte[]> loadLayoutFunc, 
            Func<byte[]> saveLayoutFunc) 
            : base(ownerWindow, viewPanel, portfolioManagerState.GetUserKey()) {
            this.viewContext = portfolioManagerState;
            this.loadLayout = loadLayoutFunc;
            this.saveLayout = saveLayoutFunc;
            
            // The store is scoped to this user's session and to the given layoutType and
            // uniqueIdentifier, so each grid only sees its own layouts.
            var dataContext = new LazyDataContext(this.GetSessionSource(), false, true);
            this.layoutStore = new LayoutStore(dataContext.GetSessionProvider(), false, dataContext.UserObject, layoutType, uniqueIdentifier);

            // Order matters: the handlers must exist before AddLayoutButtons passes them to the
            // buttons, and the buttons must exist before the watch toggles the update button,
            // which is looked up by name in BarItems.
            this.CreateClickHandlers();
            this.AddLayoutButtons();
            this.WatchCurrentLayoutObject();
        }

        private void CreateClickHandlers() {
            this.loadLayoutClickHandler = new WeakEventHandler<ItemClickEventArgs>(new EventHandler<ItemClickEventArgs>(this.OnLoadLayoutClick));
            this.updateLayoutClickHandler = new WeakEventHandler<ItemClickEventArgs>(new EventHandler<ItemClickEventArgs>(this.OnUpdateLayoutClick));
            this.manageLayoutsClickHandler = new WeakEventHandler<ItemClickEventArgs>(new EventHandler<ItemClickEventArgs>(this.OnManageLayoutsClick));
            this.defaultLayoutClickHandler = new WeakEventHandler<ItemClickEventArgs>(new EventHandler<ItemClickEventArgs>(this.OnDefaultLayoutClick));
        }

        private void WatchCurrentLayoutObject() {
            // Whenever CurrentLayoutObject raises a change, OnCurrentLayoutObjectChanged runs and
            // syncs the update button's enabled state.
            this.GetPropertyChangedLinks().WatchShallow(this, module => module.CurrentLayoutObject, new Action(this.OnCurrentLayoutObjectChanged));
        }

        private void AddLayoutButtons() {
            this.GetMainBarView().AddBar(StringResolver.GetString(-997578338), StringResolver.GetString(-997518028), 0);
            this.GetMainBarView().AddButton(StringResolver.GetString(-997578338), StringResolver.GetString(-997578354), StringResolver.GetString(-997577103), StringResolver.GetString(-997518028), StringResolver.GetString(-997577105), this.loadLayoutClickHandler);
            this.GetMainBarView().AddButton(StringResolver.GetString(-997578338), StringResolver.GetString(-997577145), StringResolver.GetString(-997518240), StringResolver.GetString(-997518028), StringResolver.GetString(-997577173), this.updateLayoutClickHandler);
            this.GetMainBarView().AddButton(StringResolver.GetString(-997578338), StringResolver.GetString(-997577209), StringResolver.GetString(-997576979), StringResolver.GetString(-997518028), StringResolver.GetString(-997576997), this.manageLayoutsClickHandler);
            this.GetMainBarView().AddButton(StringResolver.GetString(-997578338), StringResolver.GetString(-997577034), StringResolver.GetString(-997577059), StringResolver.GetString(-997518028), StringResolver.GetString(-997577079), this.defaultLayoutClickHandler);

            // No layout is selected yet, so the update button starts disabled until
            // CurrentLayoutObject becomes non-null.
            this.DisableUpdateButton();
        }

        private void DisableUpdateButton() {
            this.GetMainBarView().BarItems[StringResolver.GetString(-997577145)].IsEnabled = false;
        }

        private void EnableUpdateButton() {
            this.GetMainBarView().BarItems[StringResolver.GetString(-997577145)].IsEnabled = true;
        }

        public LayoutObject CurrentLayoutObject {
            get => this.currentLayoutObject;
            // The holder wraps the value read before assignment, so SetProperty receives the
            // previous layout object along with the new one.
            set => this.SetProperty(ref this.currentLayoutObject, value, new Func<string>(this.GetCurrentLayoutObjectPropertyName), new ValueHolder<LayoutObject>(this.CurrentLayoutObject));
        }

        private bool HasOriginalLayout() {
            // A null array and a zero-length array both count as having no original layout.
            return this.layoutStore.GetCategory().OriginalLayoutData != null && this.layoutStore.GetCategory().OriginalLayoutData.Length != 0;
        }

        /// <summary>
        /// Only the first call has an effect: once the category holds non-empty original data,
        /// later calls return early and keep the first capture.
        /// </summary>
        public void SaveOriginal() {
            if (this.HasOriginalLayout()) {
                return;
            }

            IObjectCollection<LayoutCategoryObject, LayoutCategoryObject> accessor = this.layoutStore.GetChildCategoryCollection();
            LayoutCategoryObject category = accessor.SelectedItem();
            // Captures the grid as it currently looks, then commits so the original survives
            // beyond this session.
            category.OriginalLayoutData = this.saveLayout();
            accessor.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
        }

        public void LoadDefaultLayout() {
            // If the store reports no default layout, neither the grid nor CurrentLayoutObject
            // changes.
            if (this.layoutStore.TryGetDefaultLayout(out var layoutObject)) {
                this.CurrentLayoutObject = layoutObject;

                this.loadLayout.Invoke(this.CurrentLayoutObject.LayoutData);
            }
        }

        public void SaveOriginalAndLoadDefaultLayout() {
            // Must run before LoadDefaultLayout; reversed, the saved original would be the default
            // layout rather than the grid's starting state.
            this.SaveOriginal();
            this.LoadDefaultLayout();
        }

        private void OnLoadLayoutClick(object sender, RoutedEventArgs e) {
            // The layout is applied only when the dialog was shown, reports Open, and returned a
            // non-null selection; any other outcome leaves the grid unchanged.
            if (DialogHelper.TryShowDialog(() => new Views.LayoutSelectionWindow(this.viewContext, this.layoutStore),
            out var selectionWindow, this.GetOwnerWindow()) && selectionWindow.Open && selectionWindow.SelectedLayoutObject != null) {
                this.CurrentLayoutObject = selectionWindow.SelectedLayoutObject;

                this.loadLayout.Invoke(this.CurrentLayoutObject.LayoutData);
            }
        }

        private void OnManageLayoutsClick(object sender, RoutedEventArgs e) {
            // The dialog receives saveLayout so it can capture the current grid, and the changes
            // it made are committed once it closes, whatever the user did in it.
            DialogHelper.ShowOwnedDialog(() => new Views.NewLayout(this.viewContext, 
                this.layoutStore.GetLayoutObjectSet(),
                this.saveLayout), this.GetOwnerWindow());

            this.layoutStore.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
        }

        private void OnUpdateLayoutClick(object sender, RoutedEventArgs e) {
            // Reached only while the update button is enabled, which happens only when
            // CurrentLayoutObject is non-null; it overwrites that object's stored bytes with the
            // grid's current state.
            this.CurrentLayoutObject.LayoutData = this.saveLayout();
            
            this.layoutStore.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
        }

        private void OnDefaultLayoutClick(object sender, RoutedEventArgs e) {
            // Clearing the selection disables the update button, so restoring the original cannot
            // be saved back over a stored layout.
            this.CurrentLayoutObject = null;

            // If SaveOriginal has never stored data, this passes the category's null or empty
            // value to loadLayout.
            this.loadLayout.Invoke(this.layoutStore.GetCategory().OriginalLayoutData);
        }

        private void OnCurrentLayoutObjectChanged() {
            if (this.CurrentLayoutObject != null) {
                this.EnableUpdateButton();
            }
            else {
                this.DisableUpdateButton();
            }
        }

        /// <summary>
        /// Supplies the property name lazily to SetProperty for change notification, which the
        /// watch registered in WatchCurrentLayoutObject listens for.
        /// </summary>
        private string GetCurrentLayoutObjectPropertyName() => this.GetPropertyName(() => this.CurrentLayoutObject);
    }
}
