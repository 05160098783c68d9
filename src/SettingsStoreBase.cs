/// <summary>
/// An abstract key-value store. The create flag of GetObject and the overwrite flag of SetObject
/// control whether missing keys are added and existing keys replaced.
/// </summary>
internal abstract class SettingsStoreBase : ScriptObject {
	protected SettingsStoreBase(FormulaEngine engine) : base(engine) {
	}

	public abstract bool ContainsKey(string key);

	public abstract void CreateBinding(string key, bool deletable);

	public abstract void SetObject(string key, FormulaValue value, bool overwrite);

	public abstract FormulaValue GetObject(string key, bool create);

	public abstract bool RemoveKey(string key);

	public abstract FormulaValue GetRootObject();

	public abstract string[] GetKeys();
}
