using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// View model for editing the application settings
/// </summary>
public sealed class AppSettingsViewModel : ModelHolderBase<SettingsDialogModel>
{
    private readonly System.Windows.Input.ICommand _saveCommand;
    private readonly System.Windows.Input.ICommand _cancelCommand;
    private readonly PortfolioManager.AppSetting.UserGeneralSettings _userGeneralSettings;
    private readonly PortfolioManager.AppSetting.UserTickerDataSettings _userTickerDataSettings;
    private readonly PortfolioManager.AppSetting.UserDataFeedSettings _userDataFeedSettings;
    private readonly PortfolioManager.AppSetting.UserPortfolioManagementSettings _userPortfolioManagementSettings;
    public AppSettingsViewModel(SettingsDialogModel item) : base(item)
    {
        // The dialog edits copies, so changes reach the store only on a successful save, and
        // Cancel discards them just by closing.
        _userGeneralSettings = AppSettingsStore.Instance.UserGeneralSettings.Copy();
        _userTickerDataSettings = AppSettingsStore.Instance.UserTickerDataSettings.Copy();
        _userDataFeedSettings = AppSettingsStore.Instance.UserDataFeedSettings.Copy();
        _userPortfolioManagementSettings = AppSettingsStore.Instance.UserPortfolioManagementSettings.Copy();
        _saveCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(OnSave);
        _cancelCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() => GetModel().Close());
    }
    public System.Windows.Input.ICommand SaveCommand { get { return _saveCommand; } }
    public System.Windows.Input.ICommand CancelCommand { get { return _cancelCommand; } }

    public PortfolioManager.AppSetting.UserGeneralSettings UserGeneralSettings { get { return _userGeneralSettings; } }
    public PortfolioManager.AppSetting.UserTickerDataSettings UserTickerDataSettings { get { return _userTickerDataSettings; } }
    public PortfolioManager.AppSetting.UserDataFeedSettings UserDataFeedSettings { get { return _userDataFeedSettings; } }
    public PortfolioManager.AppSetting.UserPortfolioManagementSettings UserPortfolioManagementSettings { get { return _userPortfolioManagementSettings; } }

    private void OnSave()
    {
        var userGeneralSettingsValidator = new PortfolioManager.Validation.Validator.AppSetting.UserGeneralSettingsValidator(UserGeneralSettings);
        var userTickerDataSettingsValidator = new PortfolioManager.Validation.Validator.AppSetting.UserTickerDataSettingsValidator(UserTickerDataSettings);
        var userDataFeedSettingsValidator = new PortfolioManager.Validation.Validator.AppSetting.UserDataFeedSettingsValidator(UserDataFeedSettings);
        var userPortfolioManagementSettingsValidator = new PortfolioManager.Validation.Validator.AppSetting.UserPortfolioManagementSettingsValidator(UserPortfolioManagementSettings);

        // All four validators run before any check, so the error dialog lists every problem at
        // once rather than only the first group that fails.
        var errors = PortfolioManager.Util.Errors.Merge(
                                                        userGeneralSettingsValidator.Errors, 
                                                        userTickerDataSettingsValidator.Errors, 
                                                        userDataFeedSettingsValidator.Errors, 
                                                        userPortfolioManagementSettingsValidator.Errors
                                                      );

        if (!errors.HasErrors)
        {
            // The store is updated only when there are no errors, so a failed save leaves the
            // stored settings unchanged. All four groups are assigned before SaveSettings so the
            // edited values are what gets persisted.
            AppSettingsStore.Instance.UserGeneralSettings = UserGeneralSettings;
            AppSettingsStore.Instance.UserTickerDataSettings = UserTickerDataSettings;
            AppSettingsStore.Instance.UserDataFeedSettings = UserDataFeedSettings;
            AppSettingsStore.Instance.UserPortfolioManagementSettings = UserPortfolioManagementSettings;

            AppSettingsStore.Instance.SaveSettings();

            // Close the window
            GetModel().Close();
        }
        else
        {
            // If the validation was not successfull display the error dialog
            ValidationHelper.ShowErrors(GetModel().GetSelectionState(), errors);
        }
    }
}
/// <summary>Represents a security record read from a binary data file</summary>
public sealed class SecurityRecord : ITickerSymbolInfo, IComparable<ITickerSymbolInfo>
{
    private readonly string _name;
    private readonly string _fullSymbol;
    private readonly DateTime _startDate;
    private readonly DateTime _endDate;
    private readonly int _reserved;
    public SecurityRecord(BinaryFileReader reader)
    {
        // Each read and skip has to follow the on-disk record layout exactly. Reordering them or
        // changing a width shifts every later field, and the reader is left at the start of the
        // next record.
        this._reserved = reader.ReadByte();

        // The layout read here is 1 byte, 6 skipped, a 16-byte symbol, 2 skipped, two dates, 3
        // skipped, a 14-byte name and 3 skipped.
        reader.Seek(6, System.IO.SeekOrigin.Current); // Skip 6 bytes

        this._fullSymbol = reader.ReadFixedString(16);
        reader.Seek(2, System.IO.SeekOrigin.Current); // Skip 2 bytes

        this._startDate = reader.ReadDateFromSingle();
        this._endDate = reader.ReadDateFromSingle();

        reader.Seek(3, System.IO.SeekOrigin.Current); // Skip 3 bytes
        this._name = reader.ReadTrimmedString(14);
        reader.Seek(3, System.IO.SeekOrigin.Current); // Skip 3 bytes

    }

    /// <summary>Gets the ticker symbol info</summary>
    public string TickerSymbol { get { return _name; } }

    /// <summary>Gets the full symbol</summary>
    public string GetFullSymbol() { return _fullSymbol; }

    /// <summary>Gets the first date of the data</summary>
    public DateTime GetStartDate() { return _startDate; }
    /// <summary>Gets the last date of the data</summary>
    public DateTime GetEndDate() { return _endDate; }

    public int CompareTo(ITickerSymbolInfo other)
    {
        // This compares by ticker symbol, ignoring case. A null other dereferences null and
        // throws.
        return String.Compare(this.TickerSymbol, other.TickerSymbol, true);
    }

    /// <summary>Gets the full path of the data file</summary>
    /// <param name="directory">The directory that holds the data file</param>
    /// <returns>the full path info</returns>
    public string GetFilePath(DirectoryInfo directory)
    {
        // The leading byte read in the constructor is what selects the data file name.
        var filename = String.Format(StringResolver.GetString(-997555102), this._reserved);
        return Path.Combine(directory.FullName, filename);
    }

    /// <summary>Overrides the ToString method</summary>
    /// <returns>The ticker symbol and the full symbol</returns>
    public override string ToString()
    {
        return String.Format(StringResolver.GetString(-997513350), this.TickerSymbol, this.GetFullSymbol());
    }
}
/// <summary>Describes a set of label/value items that can be bound to an object of a target type</summary>
public abstract class BindingDescriptor
{
    private readonly System.Type _targetType;
    private readonly string _descriptorName;
    private readonly ILabelValue[] _items;
    protected BindingDescriptor(System.Type targetType, string descriptorName, ILabelValue[] items)
    {
        _targetType = targetType;
        _descriptorName = descriptorName;
        _items = items;
    }
    /// <summary>Set the property on a specific object</summary>
    /// <param name="target">The object where the property should be set</param>
    public abstract void Bind(object target);
    /// <summary>Gets the target type info</summary>
    public System.Type TargetType { get { return _targetType; } }
    /// <summary>Gets the name of the item</summary>
    public string Name { get { return _descriptorName; } }
    /// <summary>Gets all the pair items</summary>
    public ILabelValue[] Items { get { return _items; } }
}
public sealed class TaskRunner
{
    /// <summary>Run a new anonymous action on a specified thread with an STA apartment state set.</summary>
    /// <typeparam name="T">The return type of the function, which represents either a data type, or the unit type.</typeparam>
    /// <param name="func">The function that represents the async operation.</param>
    /// <returns></returns>
    public static System.Threading.Tasks.Task<T> RunOnStaThread<T>(Func<T> func)
    {
        // The result and any exception both travel through this source, so the returned task
        // completes however func ends.
        TaskCompletionSource<T> taskCompletionSource = new TaskCompletionSource<T>();

        Thread thread = new Thread(() =>
        {
            try
            {
                // If func throws, SetResult is never reached and the exception goes to the task
                // instead of crashing the thread.
                taskCompletionSource.SetResult(func());
            }
            catch (Exception e)
            {
                taskCompletionSource.SetException(e);
            }
        });
        // The apartment state must be set before Start, because it cannot be changed once the
        // thread runs. STA is required for COM and WPF objects created inside func.
        thread.SetApartmentState(ApartmentState.STA);
        // A new thread is used for each call, and it is a foreground thread, so the process stays
        // alive until func returns.
        thread.Start();

        return taskCompletionSource.Task;
    }

    /// <summary>Run a new anonymous action as a task on the default scheduler.</summary>
    /// <typeparam name="T">The return type of the function, which represents either a data type, or the unit type.</typeparam>
    /// <param name="func">The function that represents the async operation.</param>
    /// <returns></returns>
    public static System.Threading.Tasks.Task<T> RunOnThreadPool<T>(Func<T> func)
    {
        var task = new System.Threading.Tasks.Task<T>(func);
        // The task is started here, so the returned task is already running and calling Start on
        // it again throws. Task.Start queues it on TaskScheduler.Current.
        task.Start();
        return task;
    }
}
/// <summary>Cryptography can be used to encrypt and decrypt data.</summary>
internal sealed class EncryptedSettingsStore : ISettingsEncryptor, IDisposable
{
    private bool _disposed;
    private TripleDESCryptoServiceProvider _tripleDES;

    /// <summary>Class Constructor.</summary>
    public EncryptedSettingsStore()
    {
        // Initialization runs in the constructor, so the other members are called on an
        // initialized instance.
        this.Initialize();
    }

    public void Clear()
    {
        ManifestResourceProvider.GetEngine().Run(ManifestResourceProvider.GetResourceStream(), "\\/CNsOcYci", new object[] { this });
    }

    public ICryptoTransform CreateEncryptor()
    {
        return (ICryptoTransform)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "`ugY6OcYci", new object[] { this });
    }

    public ICryptoTransform CreateDecryptor()
    {
        return (ICryptoTransform)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "6m%b]OcYci", new object[] { this });
    }

    public string ReadSetting(IRsaCipher cipher)
    {
        return (string)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "jVX>MOcYci", new object[] { this, cipher });
    }

    private static string ReadSettingCore(IRsaCipher cipher, SymmetricAlgorithm symmetricAlgorithm)
    {
        return (string)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "[i1U!OcYci", new object[] { cipher, symmetricAlgorithm });
    }

    public void WriteSetting(IRsaCipher cipher, string value)
    {
        ManifestResourceProvider.GetEngine().Run(ManifestResourceProvider.GetResourceStream(), "4WB`ROcYci", new object[] { this, cipher, value });
    }

    private static void WriteSettingCore(IRsaCipher cipher, SymmetricAlgorithm symmetricAlgorithm, string value)
    {
        ManifestResourceProvider.GetEngine().Run(ManifestResourceProvider.GetResourceStream(), "0*IW-OcYci", new object[] { cipher, symmetricAlgorithm, value });
    }

    public byte[] SerializeTable(Hashtable value)
    {
        return (byte[])ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "bm'N#OcYci", new object[] { this, value });
    }

    private static byte[] SerializeTableCore(SymmetricAlgorithm symmetricAlgorithm, Hashtable value)
    {
        return (byte[])ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "+Tn'sOcYci", new object[] { symmetricAlgorithm, value });
    }

    public Hashtable DeserializeTable(byte[] value)
    {
        return (Hashtable)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "5Rj'GOcYci", new object[] { this, value });
    }

    private static Hashtable DeserializeTableCore(SymmetricAlgorithm symmetricAlgorithm, byte[] value)
    {
        return (Hashtable)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "h[c'>OcYci", new object[] { symmetricAlgorithm, value });
    }

    public byte[] ToBytes(string value)
    {
        return (byte[])ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), ">6pR]OcYci", new object[] { this, value });
    }

    private static byte[] ToBytesCore(SymmetricAlgorithm symmetricAlgorithm, string value)
    {
        return (byte[])ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "q[&UTOcYci", new object[] { symmetricAlgorithm, value });
    }

    public string FromBytes(byte[] value)
    {
        return (string)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "H3oq(OcYci", new object[] { this, value });
    }

    private static string FromBytesCore(SymmetricAlgorithm symmetricAlgorithm, byte[] value)
    {
        return (string)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "oEpqNOcYci", new object[] { symmetricAlgorithm, value });
    }

    protected void ReleaseResources()
    {
        ManifestResourceProvider.GetEngine().Run(ManifestResourceProvider.GetResourceStream(), "(`AR(OcYci", new object[] { this });
    }

    public void Dispose()
    {
        ManifestResourceProvider.GetEngine().Run(ManifestResourceProvider.GetResourceStream(), "?6,AuOcYci", new object[] { this });
    }

    protected void Dispose2(bool disposing)
    {
        ManifestResourceProvider.GetEngine().Run(ManifestResourceProvider.GetResourceStream(), "M$oZ9OcYci", new object[] { this, disposing });
    }

    private void Initialize()
    {
        ManifestResourceProvider.GetEngine().Run(ManifestResourceProvider.GetResourceStream(), "4W'ELOcYci", new object[] { this });
    }

}
