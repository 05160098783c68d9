internal interface IMigrationRunner<T> {
	void RunMigration(ValueBinding<T> binding);
}
