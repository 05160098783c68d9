using System.Windows;

namespace Views
{
    /// <summary>
    /// Percent editor of the printed form; the report binds its value to Percent, as it binds money
    /// to UserSettingEmbeddedTemplate.Money and currency to PrintingEditorResources.Currency.
    /// </summary>
    public sealed class PercentValueTextEditControl : NotifyingUserControl
    {
        public static readonly DependencyProperty PercentProperty =
            DependencyProperty.Register("Percent", typeof(object), typeof(PercentValueTextEditControl));

        public object Percent
        {
            get { return GetValue(PercentProperty); }
            set { SetValue(PercentProperty, value); }
        }
    }

    /// <summary>
    /// Page header of the printed form; its data is the report's AuditInfo.
    /// </summary>
    public sealed class ReportPageHeader : NotifyingUserControl
    {
    }

    /// <summary>
    /// Page footer of the printed form; its data is the report's ProgramInfo.
    /// </summary>
    public sealed class ReportPageFooter : NotifyingUserControl
    {
    }

    /// <summary>
    /// Detail of the printed form: the rows, groups and collections the report lays out for its
    /// data object.
    /// </summary>
    public sealed class ReportDetailTemplate : NotifyingUserControl
    {
    }
}
