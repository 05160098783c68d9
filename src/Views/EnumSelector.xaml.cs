/*
 * User control offering the members of an enum type for selection. Setting EnumType fills
 * EnumMembers from a shared display cache and raises change notification for the markup.
 * SelectedItem binds two-way by default, so a choice made in the control flows back to the bound
 * source without extra binding settings.
 */
namespace Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    public sealed partial class EnumSelector : NotifyingUserControl
    {
        /// <summary>
        /// Backing field for EnumMembers; it stays null until a non-null EnumType is assigned.
        /// </summary>
        private IReadOnlyList<EnumDisplayInfo> enumMembers;

        public EnumSelector()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(StringResolver.GetString(-997534566), typeof(object), typeof(EnumSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The callback runs whenever EnumType takes a new value and rebuilds the member list from
        /// it.
        /// </summary>
        public static readonly DependencyProperty EnumTypeProperty = DependencyProperty.Register(StringResolver.GetString(-997534467), typeof(Type), typeof(EnumSelector), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnEnumTypeChanged)));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public Type EnumType
        {
            get { return (Type)GetValue(EnumTypeProperty); }
            set { SetValue(EnumTypeProperty, value); }
        }

        public IReadOnlyList<EnumDisplayInfo> EnumMembers
        {
            get { return enumMembers; }
            // The setter is private, so the list changes only through the EnumType callback; the
            // holder is built from the value before assignment.
            private set { SetProperty(ref enumMembers, value, new Func<string>(GetEnumMembersPropertyName), new ValueHolder<IReadOnlyList<EnumDisplayInfo>>(EnumMembers)); }
        }

        private static void OnEnumTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (EnumSelector)d;
            // Setting EnumType back to null leaves the previous member list in place.
            if (selector.EnumType != null)
            {
                selector.EnumMembers = EnumDisplayCache.GetTypeDisplays(selector.EnumType);
            }
        }

        private string GetEnumMembersPropertyName()
        {
            return GetPropertyName(() => EnumMembers);
        }
    }
}
