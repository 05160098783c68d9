internal sealed class TextFitter
{
    public static string FitText(double height, double width, double lineHeight, string s)
    {
        // The idea for this is that we want to ensure that any string can be made to fit within the column width,
        // even if it has to be truncated.

        // The general method for doing this is to:
        //  (1) Calculate the characters per row, given the column width,
        //  (2) Parse through the data, looking at each character, determining if it's
        //      a control code, and therefore shouldn't count (in the case of line break).
        //  (3) Truncate once the row count reaches the rows available in the column (return s
        //      otherwise, the entire string with nothing truncated).

        double halfLineHeight = lineHeight / 2d;

        // Assumes each character is half a line height wide, e.g. width 100 and lineHeight 20 give
        // 10 characters per line.
        int charactersPerLineInColumn = (int) (width/halfLineHeight);
        // We subtract a few rows to account for the truncation.
        int rowsInColumn = (int) (height/lineHeight) - 5;

        int rowNumber = 1;
        int charactersInLine = 0;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];

            if (c == '\n')
            {
                // A newline always means a newline, no matter what the character count is.
                rowNumber++;
                charactersInLine = 0;

            } else if (!char.IsControl(c))
            {
                // Control characters are not counted, so let's avoid that by simply ignoring them.
                charactersInLine++;

                // The character that overflows counts as the wrap itself, so the new line starts
                // at zero, not one.
                if (charactersInLine > charactersPerLineInColumn)
                {
                    // Column wraps to the next line and starts at column 1.
                    rowNumber++;
                    charactersInLine = 0;
                }
            }

            // Checked after every character, so a cut at index i drops that character and
            // everything after it.
            if (rowNumber >= rowsInColumn)
            {
                // We ran past the rows in the column and need to truncate.
                return s.Substring(0, i) + StringResolver.GetString(-997649919);
            }
        }

        // If we haven't bailed by now, we didn't exceed what we thought the height of the column
        // based on the resources we had, so we can return the resource intact.
        return s;
    }
}
