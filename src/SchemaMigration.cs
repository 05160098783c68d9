/*
 * Applies one schema migration step: two commands run through ExecuteCommand, the second first
 * passed through StringFormatter.FormatWrapped, then a parameterized statement runs on the
 * migration's connection and transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dapper;

[VersionInfo(201704191700L, null)]
public sealed class SchemaMigration : MigrationBase
{
    protected override void ExecuteUp()
    {
		ExecuteCommand(StringResolver.GetString(-997548363), null);
		ExecuteCommand(StringFormatter.FormatWrapped(StringResolver.GetString(-997549041)), null);
		// Dapper binds the tuple's Item1 and Item2 properties as the statement's parameters.
		GetConnection().Execute(StringResolver.GetString(-997549636), new Tuple<string, string>(
			StringResolver.GetString(-997548827),
			StringResolver.GetString(-997548340)), GetTransaction());
    }

    protected override void ExecuteDown()
    {
    }
}
