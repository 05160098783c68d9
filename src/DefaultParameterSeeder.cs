/*
 * Runs a one-way migration step. On upgrade it builds a fixed sequence of keys from resolved
 * strings and passes each key to ExecuteCommand, one call per key, in source order. Downgrade does
 * nothing. Two resolved strings, primary and secondary, are joined with other resolved strings
 * through StringFormatter. Because of this, the second half of ExecuteUp repeats the primary
 * sequence for secondary, reusing many of the same ids and differing in others.
 */
using PortfolioManager.DatabaseModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

  [VersionInfo(201704191703L, null)]
  public sealed class DefaultParameterSeeder : MigrationBase {
    protected  override void ExecuteUp() {
      // Resolved once and shared by many formatter calls below, so every key built from primary or
      // secondary changes together if its resolved text changes.
      string primary = Text(-997551686);
      string secondary = Text(-997550571);

      // These keys come from a single resolved string each; which StringFormatter method is called
      // shapes how that string becomes a key.
      Reset(StringFormatter.FormatOneLabel(Text(-997545133)));
      Reset(StringFormatter.FormatOneLabel(Text(-997545157)));
      Reset(StringFormatter.FormatOneLabel(Text(-997545190)));
      Reset(StringFormatter.FormatOneLabel(Text(-997544976)));
      Reset(StringFormatter.FormatOneValue(Text(-997547262)));
      Reset(StringFormatter.FormatOneValue(Text(-997546222)));
      Reset(StringFormatter.FormatOneItem(Text(-997545002)));
      // The same first string is paired with primary here and with secondary two calls later, so
      // each such id gives one key per parameter set.
      Reset(StringFormatter.FormatTwoLabels(Text(-997507682), primary));
      Reset(StringFormatter.FormatOneItem(Text(-997545045)));
      Reset(StringFormatter.FormatTwoLabels(Text(-997507682), secondary));
      Reset(StringFormatter.FormatOneItem(Text(-997545087)));
      Reset(StringFormatter.FormatTwoLabels(Text(-997548889), primary));
      Reset(StringFormatter.FormatOneItem(Text(-997545881)));
      Reset(StringFormatter.FormatTwoLabels(Text(-997548889), secondary));

      // Keys for primary in a fixed order; the following block repeats the same pattern of label,
      // value and item calls for secondary.
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997515693)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997502094)));
      Reset(StringFormatter.FormatTwoValues(primary, Text(-997545923)));
      Reset(StringFormatter.FormatOneItem(Text(-997545954)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997516320)));
      Reset(StringFormatter.FormatTwoValues(primary, Text(-997545743)));
      Reset(StringFormatter.FormatOneItem(Text(-997545769)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997516333)));
      Reset(StringFormatter.FormatOneItem(Text(-997545811)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997508094)));
      Reset(StringFormatter.FormatOneItem(Text(-997550504)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997501265)));
      Reset(StringFormatter.FormatOneItem(Text(-997551726)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997496174)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997495940)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997495980)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997507172)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997499977)));
      Reset(StringFormatter.FormatOneItem(Text(-997545843)));
      Reset(StringFormatter.FormatTwoLabels(primary, Text(-997553449)));

      // Mirror of the primary block: the shared ids give matching keys for secondary, while the
      // item and value ids differ from their primary counterparts.
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997515693)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997502094)));
      Reset(StringFormatter.FormatTwoValues(secondary, Text(-997545622)));
      Reset(StringFormatter.FormatOneItem(Text(-997545664)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997516320)));
      Reset(StringFormatter.FormatTwoValues(secondary, Text(-997545690)));
      Reset(StringFormatter.FormatOneItem(Text(-997545476)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997516333)));
      Reset(StringFormatter.FormatOneItem(Text(-997545518)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997508094)));
      Reset(StringFormatter.FormatOneItem(Text(-997550411)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997495831)));
      Reset(StringFormatter.FormatOneItem(Text(-997550369)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997495849)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997545560)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997495896)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997507172)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997499977)));
      Reset(StringFormatter.FormatOneItem(Text(-997545580)));
      Reset(StringFormatter.FormatTwoLabels(secondary, Text(-997553449)));
    }

    /// <summary>
    /// Left empty, so rolling back this migration reverses none of the commands that ExecuteUp ran.
    /// </summary>
    protected  override void ExecuteDown() {
    }

    /// <summary>
    /// Single funnel for every key, so each call in ExecuteUp results in exactly one ExecuteCommand
    /// with a null second argument.
    /// </summary>
    void Reset(string key) {
      ExecuteCommand(key, null);
    }

    /// <summary>
    /// Looks up a numeric id through StringResolver at run time, so the literal text of each key
    /// never appears in this file.
    /// </summary>
    static string Text(int id) {
      return StringResolver.GetString(id);
    }
  }
