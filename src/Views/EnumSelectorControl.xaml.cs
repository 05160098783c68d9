/*
 * A user control that lists the members of a bindable enum type and exposes a two-way list of
 * selected items. Assigning EnumType triggers a static callback that fetches display entries from
 * EnumDisplayCache and stores them in EnumMembers, which is set through SetProperty so the XAML
 * can bind to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Views
{
    public sealed partial class EnumSelectorControl : NotifyingUserControl
    {
        public EnumSelectorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds two-way by default, so a XAML binding with no Mode still writes selection changes
        /// back to its source.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList<object>), typeof(EnumSelectorControl), new FrameworkPropertyMetadata(Enumerable.Empty<object>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// OnEnumTypePropertyChanged runs each time EnumType receives a new value; the default is
        /// null.
        /// </summary>
        public static readonly DependencyProperty EnumTypeProperty = DependencyProperty.Register("EnumType", typeof(Type), typeof(EnumSelectorControl), new FrameworkPropertyMetadata(default(Type), OnEnumTypePropertyChanged));

        public IList<object> SelectedItems
        {
            get => (IList<object>)GetValue(SelectedItemsProperty);

            set => SetValue(SelectedItemsProperty, value);
        }

        public Type EnumType
        {
            get => (Type)GetValue(EnumTypeProperty);

            set => SetValue(EnumTypeProperty, value);
        }

        private IReadOnlyList<EnumDisplayInfo> _enumMembers;
        public IReadOnlyList<EnumDisplayInfo> EnumMembers
        {
            get => _enumMembers;

            // The setter is private, so the EnumType change callback is the only thing that
            // assigns it.
            private set => SetProperty(ref _enumMembers, value, () => GetPropertyName(() => EnumMembers), new { EnumMembers });
        }

        private static void OnEnumTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var enumSelector = (EnumSelectorControl)d;

            // When EnumType is set back to null, the previous EnumMembers list stays in place.
            if (enumSelector.EnumType != null)
                enumSelector.EnumMembers = EnumDisplayCache.GetTypeDisplays(enumSelector.EnumType);
        }
    }
}
