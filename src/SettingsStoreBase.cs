/// <summary>
/// An abstract key-value store. The throwIfMissing flag of GetObject and the throwOnError flag of
/// SetObject control whether a missing key and a refused write throw.
/// </summary>
internal abstract class SettingsStoreBase : ScriptObject {
	protected SettingsStoreBase(FormulaEngine engine) : base(engine) {
	}

	public abstract bool ContainsKey(string key);

	public abstract void CreateBinding(string key, bool deletable);

	public abstract void SetObject(string key, FormulaValue value, bool throwOnError);

	public abstract FormulaValue GetObject(string key, bool throwIfMissing);

	public abstract bool RemoveKey(string key);

	public abstract FormulaValue GetRootObject();

	public abstract string[] GetKeys();
}
