/*
 * Builds DevExpress bar menus at run time. Callers first register bars by id, then add buttons,
 * separators and bound editors; each item is linked both to its named bar and to a drop-down group
 * on MainBar. Items and bars are kept in string-keyed maps so callers can find them later through
 * BarItems and Bars. Each editor's value is bound to a property of a given object, with the
 * property named by a lambda. Status messages collect in a dispatched list, and three dependency
 * properties carry the hosted content, a messages toggle and the panel state.
 */
using PortfolioManager.Core;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Views
{
    public sealed partial class MainBarView : NotifyingUserControl
    {
        /// <summary>
        /// Drop-down groups keyed by their caption text; each group is created on first use and
        /// reused by later items that give the same group name.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, DevExpress.Xpf.Bars.BarSubItem> BarGroups;
        /// <summary>
        /// Items keyed by the caller's item name; adding a second item under a name already present
        /// throws ArgumentException from Dictionary.Add.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, DevExpress.Xpf.Bars.BarItem> BarItemsMap;
        /// <summary>
        /// Bars keyed by id; AddBar ignores ids already present, and links aimed at an id not in
        /// this map are dropped without error.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, DevExpress.Xpf.Bars.Bar> BarsMap;
        readonly DispatchedList<OperationOutcome> StatusMessagesList;

        /// <summary>
        /// Exposes the maps as read-only dictionaries, so adding and removing stays with the Add
        /// methods.
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, DevExpress.Xpf.Bars.BarItem> BarItems { get { return BarItemsMap; } }
        public System.Collections.Generic.IReadOnlyDictionary<string, DevExpress.Xpf.Bars.Bar> Bars { get { return BarsMap; } }

        public DispatchedList<OperationOutcome> StatusMessages { get { return StatusMessagesList; } }

        public MainBarView()
        {
            BarGroups = new System.Collections.Generic.Dictionary<string, DevExpress.Xpf.Bars.BarSubItem>();
            BarItemsMap = new System.Collections.Generic.Dictionary<string, DevExpress.Xpf.Bars.BarItem>();
            BarsMap = new System.Collections.Generic.Dictionary<string, DevExpress.Xpf.Bars.Bar>();
            StatusMessagesList = new DispatchedList<OperationOutcome>();
            this.InitializeComponent();
        }

        /// <summary>
        /// These three are registered with default metadata, so ViewContent starts null,
        /// IsShowMessagesToggled starts false and ViewPanelStateType starts at the default value of
        /// its type.
        /// </summary>
        public static readonly DependencyProperty ViewContentProperty =
            DependencyProperty.Register(StringResolver.GetString(-997568272), typeof(System.Windows.UIElement), typeof(MainBarView));

        public static readonly DependencyProperty IsShowMessagesToggledProperty =
            DependencyProperty.Register(StringResolver.GetString(-997568286), typeof(System.Boolean), typeof(MainBarView));

        public static readonly DependencyProperty ViewPanelStateProperty =
            DependencyProperty.Register(StringResolver.GetString(-997568306), typeof(ViewState), typeof(MainBarView));

        public System.Windows.UIElement ViewContent
        {
            get { return (System.Windows.UIElement)GetValue(ViewContentProperty); }
            set { SetValue(ViewContentProperty, value); }
        }

        public bool IsShowMessagesToggled
        {
            get { return (bool)GetValue(IsShowMessagesToggledProperty); }
            set { SetValue(IsShowMessagesToggledProperty, value); }
        }

        public ViewState ViewPanelStateType
        {
            get { return (ViewState)GetValue(ViewPanelStateProperty); }
            set { SetValue(ViewPanelStateProperty, value); }
        }

        public void AddStatusMessage(PortfolioManager.Core.MessageType messageType, string message)
        {
            OperationOutcome statusMessage = new OperationOutcome(messageType, message);
            StatusMessages.Add(statusMessage);
        }

        /// <summary>
        /// Stores exception.ToString(), so the message holds the exception type, its text and the
        /// stack trace, always as an error.
        /// </summary>
        public void AddStatusMessage(Exception exception)
        {
            AddStatusMessage(MessageType.Error, exception.ToString());
        }

        /// <summary>
        /// Adding an id that is already present does nothing, so the first caption and row stay in
        /// effect.
        /// </summary>
        public void AddBar(string barId, string barCaption, int row)
        {
            if (!Bars.ContainsKey(barId))
            {
                DevExpress.Xpf.Bars.Bar bar = CreateBar(barCaption, row);
                BarsMap.Add(barId, bar);
                Manager.Bars.Add(bar);
            }
        }

        /// <summary>
        /// A separator goes only onto a bar, never into a group, and an unknown bar id discards it.
        /// </summary>
        public void AddSeparator(string targetBarId)
        {
            DevExpress.Xpf.Bars.BarItemLinkSeparator separator = new DevExpress.Xpf.Bars.BarItemLinkSeparator();
            AddItemLinkToBar(targetBarId, separator);
        }

        /// <summary>
        /// The button appears in two places: on the bar named barName and in the drop-down named
        /// groupName. itemName becomes its lookup key in BarItems.
        /// </summary>
        public void AddButton(string barName, string itemName, string displayName, string groupName, string imageUri, System.Windows.IWeakEventListener eventHandler)
        {
            System.Windows.Media.ImageSourceConverter sourceConvertor = new System.Windows.Media.ImageSourceConverter();

            DevExpress.Xpf.Bars.BarButtonItem item = new DevExpress.Xpf.Bars.BarButtonItem();
            item.Content = displayName;
            // The glyph path is imageUri appended to a fixed resource prefix and parsed by
            // ImageSourceConverter; an unparsable path throws here, before the button is
            // registered anywhere.
            item.Glyph = (System.Windows.Media.ImageSource)sourceConvertor.ConvertFromString(StringResolver.GetString(-997529056) + imageUri);
            // Clicks reach eventHandler through TypedWeakEventManager rather than through a direct
            // event subscription.
            TypedWeakEventManager<ClickEventBinding, DevExpress.Xpf.Bars.BarButtonItem>.RegisterListener(item, eventHandler);
            Manager.Items.Add(item);

            AddItemLinkToBar(barName, item);
            AddItemLinkToBarGroup(groupName, item);

            BarItemsMap.Add(itemName, item);
        }

        /// <summary>
        /// The list entries come from the display entries cached for menuItemListType, and the
        /// selected entry's value member is bound to the property that bindingExpression names.
        /// </summary>
        public void AddComboBox<T>(string barName, string itemName, string displayName, System.Type menuItemListType, T binding, Expression<Func<T, object>> bindingExpression, string groupName)
        {
            System.Collections.Generic.IReadOnlyList<EnumDisplayInfo> menuItemList = EnumDisplayCache.GetTypeDisplays(menuItemListType);

            // Text cannot be typed in. The closed look and the item rows use templates looked up
            // by key in this control's Resources, and a missing key leaves the template null.
            DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings settings = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings()
            {
                IsTextEditable = false,
                ItemsSource = menuItemList,
                DisplayMember = StringResolver.GetString(-997568343),
                ValueMember = StringResolver.GetString(-997520395),
                EditNonEditableTemplate = (ControlTemplate)this.Resources[StringResolver.GetString(-997568345)],
                ItemTemplate = (DataTemplate)this.Resources[StringResolver.GetString(-997568144)]
            };

            this.CreateEditBarItem<T, object>(barName, itemName, displayName, binding, bindingExpression, groupName, settings);
        }

        /// <summary>
        /// Lists arbitrary items and shows the property named by itemsDisplayMemberExpression. With
        /// no ValueMember set, the selected item itself is bound to the property named by
        /// bindingObjectPropertyExpression.
        /// </summary>
        public void AddComboBox<ItemsT, BindingObjectT>(string barName, string itemName, string displayName, IEnumerable<ItemsT> items, Expression<Func<ItemsT, object>> itemsDisplayMemberExpression, BindingObjectT bindingObject, Expression<Func<BindingObjectT, ItemsT>> bindingObjectPropertyExpression, string groupName)
        {
            DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings settings = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings()
            {
                ItemsSource = items,
                DisplayMember = ReflectionHelper.GetPropertyName(itemsDisplayMemberExpression)
            };

            this.CreateEditBarItem<BindingObjectT, ItemsT>(barName, itemName, displayName, bindingObject, bindingObjectPropertyExpression, groupName, settings);
        }

        public void AddCheckBox<T>(string barName, string itemName, string displayName, T bindingObject, Expression<System.Func<T, object>> bindingExpression, string groupName)
        {
            DevExpress.Xpf.Editors.Settings.CheckEditSettings settings = new DevExpress.Xpf.Editors.Settings.CheckEditSettings();
            this.CreateEditBarItem<T, object>(barName, itemName, displayName, bindingObject, bindingExpression, groupName, settings);
        }

        /// <summary>
        /// Because MaskUseAsDisplayFormat is set, dateMask governs both input and the displayed
        /// text.
        /// </summary>
        public void AddDateEdit<T>(string barName, string itemName, string displayName, string dateMask, T bindingObject, Expression<Func<T, object>> bindingExpression, string groupName)
        {
            DevExpress.Xpf.Editors.Settings.DateEditSettings settings = new DevExpress.Xpf.Editors.Settings.DateEditSettings()
            {
                Mask = dateMask,
                MaskUseAsDisplayFormat = true
            };

            this.CreateEditBarItem<T, object>(barName, itemName, displayName, bindingObject, bindingExpression, groupName, settings);
        }

        /// <summary>
        /// Shared by every editor helper. It takes the property name from the lambda, sets the
        /// binding object as the item's DataContext and binds EditValue to that property by name.
        /// It then registers the item, links it into its bar and group, and stores it under
        /// itemName.
        /// </summary>
        void CreateEditBarItem<BindingObjectT, BindingObjectPropertyT>(string barName, string itemName, string displayName, BindingObjectT bindingObject, Expression<Func<BindingObjectT, BindingObjectPropertyT>> bindingExpression, string groupName, DevExpress.Xpf.Editors.Settings.BaseEditSettings settings)
        {
            DevExpress.Xpf.Bars.BarEditItem item = new DevExpress.Xpf.Bars.BarEditItem();

            string propertyName = ReflectionHelper.GetPropertyName(bindingExpression);

            item.Content = displayName;
            item.DataContext = bindingObject;
            item.EditSettings = settings;

            // A string path binds relative to the DataContext set above; for a bindingExpression
            // of x => x.Date the path is "Date".
            item.SetBinding(DevExpress.Xpf.Bars.BarEditItem.EditValueProperty, propertyName);

            Manager.Items.Add(item);

            AddItemLinkToBar(barName, item);
            AddItemLinkToBarGroup(groupName, item);

            BarItemsMap.Add(itemName, item);
        }

        /// <summary>
        /// The first item for a group name creates a sub-menu captioned with that name and appends
        /// it to MainBar, and later items with the same name join that sub-menu. For example,
        /// groups "File", "File", "View" create two sub-menus, the first holding two links.
        /// </summary>
        void AddItemLinkToBarGroup(string groupName, DevExpress.Xpf.Bars.BarItem item)
        {
            DevExpress.Xpf.Bars.BarSubItem itemGroup;

            if (!BarGroups.TryGetValue(groupName, out itemGroup))
            {
                itemGroup = new DevExpress.Xpf.Bars.BarSubItem();
                itemGroup.Content = groupName;
                Manager.Items.Add(itemGroup);

                // Group sub-menus always go on MainBar, whichever bar the item itself was placed
                // on.
                MainBar.ItemLinks.Add(itemGroup.CreateLink());
                BarGroups.Add(groupName, itemGroup);
            }

            itemGroup.ItemLinks.Add(item.CreateLink());
        }

        /// <summary>
        /// Each bar docks at the top and takes a whole row of its own; row orders the bars
        /// vertically among the top-docked bars.
        /// </summary>
        DevExpress.Xpf.Bars.Bar CreateBar(string caption, int row)
        {
            return new DevExpress.Xpf.Bars.Bar()
            {
                Caption = caption,
                UseWholeRow = DevExpress.Utils.DefaultBoolean.True,
                DockInfo = new DevExpress.Xpf.Bars.BarDockInfo()
                {
                    ContainerType = DevExpress.Xpf.Bars.BarContainerType.Top,
                    Row = row
                }
            };
        }

        void AddItemLinkToBar(string barName, DevExpress.Xpf.Bars.BarItem item)
        {
            // Each call creates a new link, which lets one item appear both on a bar and in a
            // group.
            DevExpress.Xpf.Bars.BarItemLink menuItem = item.CreateLink();
            AddItemLinkToBar(barName, menuItem);
        }

        void AddItemLinkToBar(string barName, DevExpress.Xpf.Bars.BarItemLinkBase itemLinkBase)
        {
            DevExpress.Xpf.Bars.Bar bar;

            // An unknown bar name is ignored without error, so AddBar must be called first for the
            // link to show.
            if (BarsMap.TryGetValue(barName, out bar))
            {
                bar.ItemLinks.Add(itemLinkBase);
            }
        }
    }
}
