internal interface IStringPairSink {
	void WriteEntry(string key, string value);
}
