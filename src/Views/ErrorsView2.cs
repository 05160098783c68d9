using PortfolioManager.Util;

namespace Views
{
    /// <summary>
    /// Window that lists the given errors (import and validation errors) in an ErrorsView.
    /// </summary>
    public sealed class ErrorsView2 : LoggingWindowBase
    {
        private readonly Errors errors;

        public ErrorsView2(Errors errors)
        {
            this.errors = errors;
            Content = new ErrorsView { Errors = errors };
        }

        public Errors Errors => errors;
    }
}
