internal interface IIndexedSource {
	FunctionSignature GetItemAt();

	int Count {
		get;
	}
}
