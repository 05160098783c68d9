/*
 * Singleton holding four service objects, whose behaviour is carried out almost entirely by an
 * engine from ManifestResourceProvider. The static setup, construction, loading, disposal, flag
 * queries and value lookups each run an entry of the manifest resource stream, chosen by a string
 * key. Most of these pass the instance as their argument. Each service getter, and the setter,
 * first calls EnsureLoaded, so loading is left to that entry.
 */
using System;

public sealed class ModuleHost : IDisposable {
	private static readonly ModuleHost s_ModuleHost;

	private bool m_IsLoaded;
	private bool m_IsDisposed;
	private ResourceLicenseProvider m_PrimaryService;
	private ResolverBase m_SecondaryService;
	private LicenseBase m_TertiaryService;
	private ActivationLicense m_QuaternaryService;

	/// <summary>
	/// Runs once, before the type is first used, and passes no arguments.
	/// </summary>
	static ModuleHost() {
		ManifestResourceProvider.GetEngine().Execute( ManifestResourceProvider.GetResourceStream(), ".q\"X.OcYci", null );
	}

	/// <summary>
	/// The constructor is private, so outside code goes through GetInstance. All setup is delegated
	/// to Initialize.
	/// </summary>
	private ModuleHost() {
		Initialize();
	}

	public static ModuleHost GetInstance() {
		return s_ModuleHost;
	}

	public ResourceLicenseProvider GetPrimaryService() {
		EnsureLoaded();
		return m_PrimaryService;
	}

	public ResolverBase GetSecondaryService() {
		EnsureLoaded();
		return m_SecondaryService;
	}

	public LicenseBase GetTertiaryService() {
		EnsureLoaded();
		return m_TertiaryService;
	}

	public ActivationLicense GetQuaternaryService() {
		EnsureLoaded();
		return m_QuaternaryService;
	}

	/// <summary>
	/// The old service is disposed only when a different reference is assigned. Passing the current
	/// instance changes nothing, and passing null disposes and clears the old one.
	/// </summary>
	public void SetQuaternaryService( ActivationLicense service ) {
		EnsureLoaded();
		if( !ReferenceEquals( m_QuaternaryService, service ) ) {
			m_QuaternaryService?.Dispose();
			m_QuaternaryService = service;
		}
	}

	/// <summary>
	/// The engine's result is cast, so a result of any other type throws InvalidCastException. The
	/// static lookups pass null instead of this instance.
	/// </summary>
	private static ValueNode3 LoadValueNode() {
		return (ValueNode3)ManifestResourceProvider.GetEngine().Evaluate( ManifestResourceProvider.GetResourceStream(), ")K(h+OcYci", null );
	}

	public static LicenseData ResolveWeHandle() {
		return (LicenseData)ManifestResourceProvider.GetEngine().Evaluate( ManifestResourceProvider.GetResourceStream(), "Qt_hOOcYci", null );
	}

	public LicenseData ResolveWeInstance() {
		return (LicenseData)ManifestResourceProvider.GetEngine().Evaluate( ManifestResourceProvider.GetResourceStream(), "%;D)nOcYci", new object[] { this } );
	}

	public SecondaryBootstrapper ResolveBhqInstance() {
		return (SecondaryBootstrapper)ManifestResourceProvider.GetEngine().Evaluate( ManifestResourceProvider.GetResourceStream(), "\"_s<gOcYci", new object[] { this } );
	}

	/// <summary>
	/// The result is unboxed to bool, so a null or non-bool result throws.
	/// </summary>
	public bool QueryFlagA() {
		return (bool)ManifestResourceProvider.GetEngine().Evaluate( ManifestResourceProvider.GetResourceStream(), "`bUj*OcYci", new object[] { this } );
	}

	public bool QueryFlagB() {
		return (bool)ManifestResourceProvider.GetEngine().Evaluate( ManifestResourceProvider.GetResourceStream(), "a-;gSOcYci", new object[] { this } );
	}

	public bool QueryFlagC() {
		return (bool)ManifestResourceProvider.GetEngine().Evaluate( ManifestResourceProvider.GetResourceStream(), "Q^*f$OcYci", new object[] { this } );
	}

	protected void EnsureLoaded() {
		ManifestResourceProvider.GetEngine().Execute( ManifestResourceProvider.GetResourceStream(), ":Mc;^OcYci", new object[] { this } );
	}

	public void Dispose() {
		ManifestResourceProvider.GetEngine().Execute( ManifestResourceProvider.GetResourceStream(), "&8d\\uOcYci", new object[] { this } );
	}

	/// <summary>
	/// Unlike Dispose, this passes the disposing flag to the engine as a second argument.
	/// </summary>
	protected void OnDispose( bool disposing ) {
		ManifestResourceProvider.GetEngine().Execute( ManifestResourceProvider.GetResourceStream(), "=I#,:OcYci", new object[] { this, disposing } );
	}

	private void Initialize() {
		ManifestResourceProvider.GetEngine().Execute( ManifestResourceProvider.GetResourceStream(), "*FkA#OcYci", new object[] { this } );
	}
}
