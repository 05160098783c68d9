/*
 * A user control for picking a time zone from the machine's list. The list comes from
 * TimeZoneInfo.GetSystemTimeZones, through a factory handed to a DeferredValue and read via its
 * Value. The chosen zone is held in a dependency property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed partial class TimeZonePicker : NotifyingUserControl
    {
        private readonly DeferredValue<IReadOnlyCollection<TimeZoneInfo>> _timeZoneInfos =
            new DeferredValue<IReadOnlyCollection<TimeZoneInfo>>(() => TimeZoneInfo.GetSystemTimeZones());

        /// <summary>
        /// The default is null, so no zone is selected until a caller or binding sets one. Two-way
        /// is the default, so bindings write picks back to their source without stating
        /// Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeZoneInfoProperty =
            DependencyProperty.Register("SelectedTimeZoneInfo", typeof (TimeZoneInfo),
                typeof (TimeZonePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public TimeZonePicker()
        {
            InitializeComponent();
        }

        public IReadOnlyCollection<TimeZoneInfo> TimeZoneInfos
        {
            get { return _timeZoneInfos.Value; }
        }

        public TimeZoneInfo SelectedTimeZoneInfo
        {
            get { return (TimeZoneInfo) GetValue(SelectedTimeZoneInfoProperty); }
            set { SetValue(SelectedTimeZoneInfoProperty, value); }
        }
    }
}
