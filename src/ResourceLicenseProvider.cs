using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Threading;

#region #ResourceLicenseProvider
/// <summary>
/// Licence provider whose behaviour, apart from the licensed flag, the settings getter and handler
/// registration, runs as named entry points in an interpreter reading the program's resource
/// stream.
/// </summary>
public class ResourceLicenseProvider : LicenseProvider {
	private static readonly byte[] licenseData;
	private DocumentSettings settings;
	private string licenseText;
	private Thread waitThread;
	private EventWaitHandle waitHandle;
	private bool licensed;
	private ExceptionHandler changedHandler;

	public ResourceLicenseProvider(DocumentSettings settings, string text, bool allowExceptions) {
		Initialize(settings, text, allowExceptions);
	}
	public ResourceLicenseProvider(string text, string text2, bool allowExceptions) {
		SetText(text, text2, allowExceptions);
	}
	/// <summary>
	/// Runs one interpreter entry point once per type, before any instance or static member is
	/// used; if it throws, the type becomes unusable for the rest of the process.
	/// </summary>
	static ResourceLicenseProvider() {
		IlInterpreter engine = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		engine.ntg(stream, "cHVW?OcYci", null);
	}
	/// <summary>
	/// Returns the stored flag directly; the interpreter is not called here.
	/// </summary>
	public bool IsLicensed() { return this.licensed; }
	public DocumentSettings GetLicenseSource() { return this.settings; }
	public virtual string GetLicenseSegment(string text, int index) {
		return (string)Invoke("p;iMbOcYci", new object[] { this, text, index });
	}
	/// <summary>
	/// Every wrapper of this shape passes this instance first, then its arguments in declared
	/// order, and casts the result to the declared type; a result of another type throws
	/// InvalidCastException.
	/// </summary>
	public virtual ActivationLicense CreateLicense(string productCode) {
		return (ActivationLicense)Invoke("X3-]nOcYci", new object[] { this, productCode });
	}
	public virtual ActivationLicense CreateLicenseFromParts(string productCode, string productVersion, string productRights) {
		return (ActivationLicense)Invoke("A+Z%POcYci", new object[] { this, productCode, productVersion, productRights });
	}
	public virtual ActivationLicense CreateLicenseWithKey(string productCode, string key) {
		return (ActivationLicense)Invoke("M>!4#OcYci", new object[] { this, productCode, key });
	}
	public virtual ActivationLicense FindLicense(string productCode, string productVersion) {
		return (ActivationLicense)Invoke("+81tcOcYci", new object[] { this, productCode, productVersion });
	}
	public virtual ActivationLicense FindLicenseByName(string name) {
		return (ActivationLicense)Invoke("S'.(_OcYci", new object[] { this, name });
	}
	/// <summary>
	/// Marked SecurityCritical, like the other load, apply, store and validity-period members, so
	/// transparent code cannot call it directly.
	/// </summary>
	[SecurityCritical]
	public ActivationLicense LoadLicense(string productCode, string productVersion) {
		return (ActivationLicense)Invoke("\\bDATOcYci", new object[] { this, productCode, productVersion });
	}
	[SecurityCritical]
	public ActivationLicense LoadLicenseByKey(string key) {
		return (ActivationLicense)Invoke("m`Ul]OcYci", new object[] { this, key });
	}
	[SecurityCritical]
	public ActivationLicense ApplyLicense(ActivationLicense license, string productRights, bool allowExceptions) {
		return (ActivationLicense)Invoke("+n1b_OcYci", new object[] { this, license, productRights, allowExceptions });
	}
	[SecurityCritical]
	public ActivationLicense UpdateLicenseState(ActivationLicense license, bool allowExceptions) {
		return (ActivationLicense)Invoke("F8V;hOcYci", new object[] { this, license, allowExceptions });
	}
	[SecurityCritical]
	public ActivationLicense RetrieveLicense(string productCode) {
		return (ActivationLicense)Invoke("C!2d-OcYci", new object[] { this, productCode });
	}
	public ActivationLicense MergeLicense(ActivationLicense license, string productRights, bool allowExceptions) {
		return (ActivationLicense)Invoke("Z1=0GOcYci", new object[] { this, license, productRights, allowExceptions });
	}
	public ActivationLicense RefreshLicense(ActivationLicense license, bool allowExceptions) {
		return (ActivationLicense)Invoke("jo(I1OcYci", new object[] { this, license, allowExceptions });
	}
	public ActivationLicense GetLicenseByKey(string key) {
		return (ActivationLicense)Invoke("m.?R/OcYci", new object[] { this, key });
	}
	public virtual BlockBuffer GetLicenseBlock(ActivationLicense license) {
		return (BlockBuffer)Invoke("ao7QkOcYci", new object[] { this, license });
	}
	public virtual BlockBuffer GetLicenseKeyFromInfo(ActivationLicense license) {
		return (BlockBuffer)Invoke("E;u2hOcYci", new object[] { this, license });
	}
	/// <summary>
	/// Lock-free add: combines with the value last read and stores it only if the field still holds
	/// that value, otherwise retries with the newer value, so concurrent adds and removes are not
	/// lost.
	/// </summary>
	public void AddChangedHandler(ExceptionHandler handler) {
		ExceptionHandler current = changedHandler;
		ExceptionHandler previous;
		do {
			previous = current;
			ExceptionHandler combined = (ExceptionHandler)Delegate.Combine(previous, handler);
			// CompareExchange returns the field's value before the exchange; the loop ends only
			// when that equals what the combination was built from.
			current = Interlocked.CompareExchange(ref changedHandler, combined, previous);
		} while (current != previous);
	}
	/// <summary>
	/// Same compare-and-retry pattern as adding; removing a handler that is not registered leaves
	/// the list unchanged, and removing the last one leaves the field null.
	/// </summary>
	public void RemoveChangedHandler(ExceptionHandler handler) {
		ExceptionHandler current = changedHandler;
		ExceptionHandler previous;
		do {
			previous = current;
			ExceptionHandler removed = (ExceptionHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref changedHandler, removed, previous);
		} while (current != previous);
	}
	/// <summary>
	/// Both spans go to the interpreter unchanged; the values they accept are decided there.
	/// </summary>
	[SecurityCritical]
	public void SetValidityPeriod(TimeSpan wait, TimeSpan timeout) {
		Execute("fB/?aOcYci", new object[] { this, wait, timeout });
	}
	[SecurityCritical]
	public void SaveLicenseState() {
		Execute(".d*(_OcYci", new object[] { this });
	}
	public void SetLicensed(bool value) {
		Execute("UZ%K(OcYci", new object[] { this, value });
	}
	public void ResetLicenseState() {
		Execute("`o*,JOcYci", new object[] { this });
	}
	public virtual ActivationLicense CreateLicenseWithOptions(ActivationLicense license, string productRights, bool allowExceptions) {
		return (ActivationLicense)Invoke("7e;n2OcYci", new object[] { this, license, productRights, allowExceptions });
	}
	public ActivationLicense ResolveLicense(ActivationLicense license, bool allowExceptions) {
		return (ActivationLicense)Invoke("DuGreOcYci", new object[] { this, license, allowExceptions });
	}
	public ActivationLicense ResolveLicenseInfo(ActivationLicense license) {
		return (ActivationLicense)Invoke("G2\\^POcYci", new object[] { this, license });
	}
	public virtual string GetLicenseDigest(string text) {
		return (string)Invoke("e`)j[OcYci", new object[] { this, text });
	}
	public virtual string GetLicenseSignature(string text) {
		return (string)Invoke("GN+mROcYci", new object[] { this, text });
	}
	public virtual ProtectedLicense GetLicenseEdition(string productCode) {
		return (ProtectedLicense)Invoke(";!aI5OcYci", new object[] { this, productCode });
	}
	public virtual Bootstrapper GetLicenseForType(ActivationLicense license, LicenseContext context, Type type) {
		return (Bootstrapper)Invoke("A+,\\KOcYci", new object[] { this, license, context, type });
	}
	public virtual Bootstrapper GetLicenseDetails(ActivationLicense license) {
		return (Bootstrapper)Invoke("Y`P3;OcYci", new object[] { this, license });
	}
	[SecurityCritical]
	public virtual ActivationLicense CreateTrialLicense(bool allowExceptions, bool hard) {
		return (ActivationLicense)Invoke("R=pomOcYci", new object[] { this, allowExceptions, hard });
	}
	[SecurityCritical]
	public virtual ActivationLicense CreateDefaultLicense() {
		return (ActivationLicense)Invoke("`.jVEOcYci", new object[] { this });
	}
	/// <summary>
	/// Framework entry point for LicenseManager; the instance and allowExceptions flag are passed
	/// through unchanged.
	/// </summary>
	public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
		return (License)Invoke(":P5\"\"OcYci", new object[] { this, context, type, instance, allowExceptions });
	}
	public virtual void StoreLicense(ActivationLicense license) {
		Execute("-B\"4VOcYci", new object[] { this, license });
	}
	public virtual void PersistLicense(ActivationLicense license) {
		Execute("0=I45OcYci", new object[] { this, license });
	}
	public virtual void PersistAllLicenses() {
		Execute("3oH9hOcYci", new object[] { this });
	}
	public virtual string GetLicenseText() {
		return (string)Invoke("._(h2OcYci", new object[] { this });
	}
	public virtual BlockBuffer LookupLicenseKey(string key) {
		return (BlockBuffer)Invoke("&uCq\\OcYci", new object[] { this, key });
	}
	public virtual string GetLicenseMessage() {
		return (string)Invoke("C:KUrOcYci", new object[] { this });
	}
	public virtual void NotifyLicenseChanged(ActivationLicense license) {
		Execute("hS#8AOcYci", new object[] { this, license });
	}
	public virtual string GetLicenseName(ActivationLicense license) {
		return (string)Invoke("SY;C9OcYci", new object[] { this, license });
	}
	public virtual LicenseKeyProvider GetLicenseStatus() {
		return (LicenseKeyProvider)Invoke("^TWuiOcYci", new object[] { this });
	}
	protected virtual string GetLastLicensePathUsed() {
		return (string)Invoke("ot$KUOcYci", new object[] { this });
	}
	protected virtual string GetProductNameFor(ActivationLicense license) {
		return (string)Invoke("338I4OcYci", new object[] { this, license });
	}
	protected virtual string GetProductVersion(ActivationLicense license) {
		return (string)Invoke("pTBjKOcYci", new object[] { this, license });
	}
	protected virtual void SetLicenseProperty(string key, string value) {
		Execute("ilm[ROcYci", new object[] { this, key, value });
	}
	protected virtual string GetLicenseProperty(string key) {
		return (string)Invoke("@cN`>OcYci", new object[] { this, key });
	}
	protected virtual bool IsLicenseExpired() {
		return (bool)Invoke("O3X#VOcYci", new object[] { this });
	}
	private void HandleLicenseException(BaseApplicationException exception) {
		Execute("Ggr(GOcYci", new object[] { this, exception });
	}
	[SecurityCritical]
	private TimeSpan WaitUntilUsed(TimeSpan timeout) {
		return (TimeSpan)Invoke("LshWUOcYci", new object[] { this, timeout });
	}
	[SecurityCritical]
	private void ThreadWaitAndStop(object args) {
		Execute("]AJs@OcYci", new object[] { this, args });
	}
	private void Initialize(DocumentSettings settings, string text, bool allowExceptions) {
		Execute("CVZ4$OcYci", new object[] { this, settings, text, allowExceptions });
	}
	/// <summary>
	/// The arguments are copied into an array the interpreter may modify; the first three are
	/// copied back to the ref parameters.
	/// </summary>
	private static void ShowLicenseException(ref DocumentSettings settings, ref string text, ref bool allowExceptions, DocumentSettings fallbackSettings, string message) {
		object[] args = new object[] { settings, text, allowExceptions, fallbackSettings, message };
		IlInterpreter engine = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try {
			engine.ntg(stream, "b/0F0OcYci", args);
		} finally {
			settings = (DocumentSettings)args[0];
			text = (string)args[1];
			// Unboxing throws if the interpreter left a null or a non-bool in this slot.
			allowExceptions = (bool)args[2];
		}
	}
	private void CheckForDisposedState() {
		Execute("EPe!,OcYci", new object[] { this });
	}
	private void SetText(string text, string text2, bool allowExceptions) {
		Execute("U;N7^OcYci", new object[] { this, text, text2, allowExceptions });
	}
	/// <summary>
	/// Overload for the two-string form: same array-in, copy-back-in-finally contract for its first
	/// three arguments.
	/// </summary>
	private static void ShowLicenseException(ref string text, ref string text2, ref bool allowExceptions, string licenseType, string licenseData) {
		object[] args = new object[] { text, text2, allowExceptions, licenseType, licenseData };
		IlInterpreter engine = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try {
			engine.ntg(stream, ">Jl_lOcYci", args);
		} finally {
			text = (string)args[0];
			text2 = (string)args[1];
			allowExceptions = (bool)args[2];
		}
	}
	private void CheckForDisposedState2() {
		Execute("`6=L4OcYci", new object[] { this });
	}
	/// <summary>
	/// Authenticates this computer with the key at the licence server (a stand-in here, which
	/// refuses), then keeps the licence the key describes.
	/// </summary>
	public AuthenticatedLicenseInstallResult InstallAuthenticatedLicense(string authenticationKey) {
		string failureReason;
		if (!LicenseServer.Authenticate(GetLicenseSource().GetTitle(), authenticationKey, out failureReason)) {
			return new AuthenticatedLicenseInstallResult(false, failureReason, GetLicenseByKey(authenticationKey), null);
		}
		ActivationLicense license = GetLicenseByKey(authenticationKey);
		StoreLicense(license);
		return new AuthenticatedLicenseInstallResult(true, null, null, license);
	}
	/// <summary>
	/// Releases this computer at the licence server, then drops the installed licence; returns the
	/// licence installed afterwards (none). A refusal throws with the server's reason.
	/// </summary>
	public ActivationLicense UninstallAuthenticatedLicense() {
		string failureReason;
		if (!LicenseServer.Deauthenticate(GetLicenseSource().GetTitle(), GetLicenseText(), out failureReason)) {
			throw new InvalidOperationException(failureReason);
		}
		ResetLicenseState();
		return null;
	}
	/// <summary>
	/// Writes the licence to the file; false when the file can't be written.
	/// </summary>
	public bool ExportAuthenticatedLicenseToFile(ActivationLicense license, string fileName) {
		try {
			ActivationLicense.WriteToPath(fileName, license);
			return true;
		} catch (IOException) {
			return false;
		} catch (UnauthorizedAccessException) {
			return false;
		}
	}
	public ClipboardCopyResult CopyTextToClipboard(string text) {
		try {
			System.Windows.Clipboard.SetText(text);
			return new ClipboardCopyResult(null);
		} catch (System.Runtime.InteropServices.ExternalException exception) {
			return new ClipboardCopyResult(exception.Message);
		}
	}
	/// <summary>
	/// The licence's text, encrypted by the settings encryptor.
	/// </summary>
	public EncryptedAuthenticatedLicense CreateEncryptedAuthenticatedLicense(ActivationLicense license) {
		var stream = new MemoryStream();
		using (var encryptor = new EncryptedSettingsStore())
		using (var cryptoStream = new System.Security.Cryptography.CryptoStream(stream, encryptor.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write, true)) {
			byte[] text = System.Text.Encoding.UTF8.GetBytes(ActivationLicense.Serialize(license));
			cryptoStream.Write(text, 0, text.Length);
		}
		return new EncryptedAuthenticatedLicense(stream);
	}
	/// <summary>
	/// Fetches the engine and a stream on every call, so each call depends on the resource being
	/// available; the entry-point name picks the routine.
	/// </summary>
	private static object Invoke(string method, object[] args) {
		return ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), method, args);
	}
	/// <summary>
	/// Same as Invoke but discards any result, for routines that only change state.
	/// </summary>
	private static void Execute(string method, object[] args) {
		ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), method, args);
	}
}
#endregion #ResourceLicenseProvider
