using GalaSoft.MvvmLight.CommandWpf;

namespace PortfolioManager.Presenter.License
{
    public partial class EvaluationPresenter
    {
        /// <summary>
        /// The evaluation terms and the licence monitor are read at once; the monitor timer starts
        /// when the view is loaded.
        /// </summary>
        public EvaluationPresenter(EvaluationView view)
            : base(view)
        {
            this.loadedCommand = new RelayCommand(this.OnPresetLoaded);
            this.installLicenseCommand = new RelayCommand<object>(this.OnInstallLicense);
            this.continueCommand = new RelayCommand(this.OnContinue);
            this.exitCommand = new RelayCommand(this.OnExit);
            this.InitializeProperties();
        }
    }
}
