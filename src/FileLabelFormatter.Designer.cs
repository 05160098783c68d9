using System.IO;
using PortfolioManager;

public sealed class FileLabelFormatter : FormatterBase {
    protected override string GetDefaultSubExpenseName(string existingDescription, string displayString, string name, int imageIndex) {
        var fileName = Path.GetFileNameWithoutExtension(displayString);
        return string.Format(PortfolioManager.Strings.BankTransferSubExpenseNameFormat, fileName, name, imageIndex, existingDescription);
    }

    public static string FormatStatus(int value) {
        var format = StringResolver.GetString(-997554574);
        return string.Format(format, value);
    }
}
