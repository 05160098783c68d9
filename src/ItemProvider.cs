// The sequence interfaces StringResolver walks while deriving its key (an enumerable and its
// enumerator under other names). IItemProvider<T> moved here from ModelSourceInterfaces.cs.

internal interface IObjectSource<T> {
	IItemProvider<T> __nfba70a3bfadfd0e74bef4755();
}

internal interface IValueResolver {
	object CurrentItem();

	bool __n115015097e2e894ba6ec2424();
}

internal interface IRefreshable {
	void __n0765ad695ef017e3057a7e5f();
}

/// <summary>
/// The new keyword hides the CurrentItem of an inherited interface with a typed version.
/// </summary>
internal interface IItemProvider<T> : IValueResolver, IRefreshable {
	new T CurrentItem();
}
