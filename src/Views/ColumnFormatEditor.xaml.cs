namespace Views
{
    #region Using Directives
    using System.Windows;
    using System.Windows.Controls;

    using PortfolioManager.DatabaseModel;
    #endregion
    
    /// <summary>
    /// Interaction logic for ColumnFormatEditor.xaml
    /// </summary>
    public partial class ColumnFormatEditor
    {
        #region Constructors
        public ColumnFormatEditor()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Properties
        #region #SelectedColumnFormatType
        /// <summary>
        /// Two-way by default, so bindings push the chosen format back to their source without
        /// specifying Mode=TwoWay. The default is the enum's own default value: a null default
        /// for this enum property makes the registration throw.
        /// </summary>
        public static readonly DependencyProperty SelectedColumnFormatTypeProperty = DependencyProperty.Register
         (
            "SelectedColumnFormatType",
            typeof(ColumnFormatType),
            typeof(ColumnFormatEditor),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
            }
         );

        /// <summary>
        /// WPF bindings and styles set the value through the dependency property directly, so logic
        /// added to this wrapper would not run for them.
        /// </summary>
        public ColumnFormatType SelectedColumnFormatType
        {
            get
            {
                return (ColumnFormatType)this.GetValue(SelectedColumnFormatTypeProperty);
            }
            set
            {
                this.SetValue(SelectedColumnFormatTypeProperty, value);
            }
        }
        #endregion
        #endregion
    }
}
