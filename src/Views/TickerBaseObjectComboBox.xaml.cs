using DevExpress.Xpf.Editors;
using PortfolioManager.DatabaseModel;
using System.Collections.Generic;
using System.Windows;


namespace Views
{
    /// <summary>
    /// Interaction logic for TickerBaseObjectComboBox.xaml
    /// </summary>
    public partial class TickerLookUpEditor : NotifyingUserControl
    {
        #region Variables

        /// <summary>
        /// The dependency property for the <see cref="TickerLookUpEditor.TickerBaseObjects"/>.
        /// </summary>
        public static readonly DependencyProperty TickerBaseObjectsProperty = DependencyProperty.Register(nameof(TickerBaseObjects), typeof(IEnumerable<TickerBaseObject>), typeof(TickerLookUpEditor));

        /// <summary>
        /// The dependency property for the <see cref="TickerLookUpEditor.SelectedTickerBaseObject"/>.
        /// </summary>
        public static readonly DependencyProperty SelectedTickerBaseObjectProperty = DependencyProperty.Register(nameof(SelectedTickerBaseObject), typeof(TickerBaseObject), typeof(TickerLookUpEditor), new System.Windows.FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The dependency property of the <see cref="TickerLookUpEditor.IsMarketColumnVisible"/>.
        /// </summary>
        public static readonly DependencyProperty IsMarketColumnVisibleProperty = DependencyProperty.Register(nameof(IsMarketColumnVisible), typeof(bool), typeof(TickerLookUpEditor), new System.Windows.FrameworkPropertyMetadata(false));

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets all ticker that will be available for selection.
        /// </summary>
        public IEnumerable<TickerBaseObject> TickerBaseObjects
        {
            // The value is whatever the binding supplies and may be null when nothing is bound.
            get { return (IEnumerable<TickerBaseObject>)this.GetValue(TickerBaseObjectsProperty); }
            set { this.SetValue(TickerBaseObjectsProperty, value); }
        }


        /// <summary>
        /// Gets or sets the currently selected ticker.
        /// </summary>
        public TickerBaseObject SelectedTickerBaseObject
        {
            // Registered as two-way by default, so a plain XAML binding writes the user's pick
            // back to the source.
            get { return (TickerBaseObject)this.GetValue(SelectedTickerBaseObjectProperty); }
            set { this.SetValue(SelectedTickerBaseObjectProperty, value); }
        }


        /// <summary>
        /// Gets or sets a flag indicating whether the market column of the editor's popup view should be visible.
        /// </summary>
        public bool IsMarketColumnVisible
        {
            // Defaults to false, so the market column stays hidden unless a consumer sets this.
            get { return (bool)this.GetValue(IsMarketColumnVisibleProperty); }
            set { this.SetValue(IsMarketColumnVisibleProperty, value); }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TickerLookUpEditor"/> class.
        /// </summary>
        public TickerLookUpEditor()
        {
            // Must run before the dependency properties are read by the XAML bindings.
            this.InitializeComponent();
        }

        #endregion
    }
}
