public interface IStringCallback {
	void Notify(System.Action<string> callback);
}
