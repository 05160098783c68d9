/*
 * A user control that offers every specific culture plus the invariant culture for selection. The
 * selected culture is a dependency property that binds two-way by default. The list is produced by
 * a factory handed to DeferredValue and read through its Value.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Views
{
    public sealed partial class CultureInfoSelector : NotifyingUserControl
    {
        private readonly DeferredValue<IList<CultureInfo>> cultureInfos;

        public CultureInfoSelector()
        {
            cultureInfos = new DeferredValue<IList<CultureInfo>>(() =>
            {
                // ToList copies the returned array into a growable list so the Add below can work.
                var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures).ToList();
                // The invariant culture is not a specific culture, so it is appended last by hand.
                cultures.Add(CultureInfo.InvariantCulture);
                return cultures;
            });

            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null, and BindsTwoWayByDefault writes a choice back to the bound source
        /// without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedCultureInfoProperty = DependencyProperty.Register(StringResolver.GetString(-997532062),
            typeof(CultureInfo), typeof(CultureInfoSelector),
            new FrameworkPropertyMetadata(default(CultureInfo), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IList<CultureInfo> CultureInfos => cultureInfos.Value;

        public CultureInfo SelectedCultureInfo
        {
            get => (CultureInfo) GetValue(SelectedCultureInfoProperty);
            set => SetValue(SelectedCultureInfoProperty, value);
        }
    }
}
