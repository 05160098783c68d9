/*
 * Migration step whose up action runs two commands built from resolved strings, the second passed
 * through FormatWrapped; its down action does nothing.
 */
using System.Text;
using System.Xml.Serialization;

[VersionInfo(201701232042L, null)]
public sealed class DateParserTest : MigrationBase
{
    protected override void ExecuteUp()
    {
        int? value = null;
        ExecuteCommand(StringResolver.GetString(-997552500), value);

        ExecuteCommand(StringFormatter.FormatWrapped(StringResolver.GetString(-997552923)), null);

    }

    protected override void ExecuteDown()
    {
    }
}
