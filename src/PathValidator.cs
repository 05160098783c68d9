/*
 * Checks a path string and, when it passes, makes sure the directory it names exists. ValidatePath
 * tests its rules in order and returns the first failure, or an empty result; EnsurePath turns
 * that failure into an exception, returns early if the path already exists, and otherwise creates
 * a directory.
 */
using System;
using System.IO;

public static class PathValidator
{
    private const int MaxPathLength = 260;

    public static void EnsurePath(string path)
    {
        OptionalValue<Failure> failure = ValidatePath(path);
        if (failure.HasValue())
        {
            // A message failure throws ArgumentException with that message, an exception failure
            // is wrapped as the inner exception, and any other kind throws InvalidEnumException.
            if (failure.Value.GetKind() == ValidationFailureKind.ErrorMessage)
            {
                throw new ArgumentException(failure.Value.ErrorMessage, StringResolver.GetString(-997608522));
            }
            if (failure.Value.GetKind() == ValidationFailureKind.Exception)
            {
                throw new ArgumentException(StringResolver.GetString(-997608541), StringResolver.GetString(-997608555), failure.Value.Exception);
            }
            throw new InvalidEnumException(failure.Value.GetKind(), StringResolver.GetString(-997608562));
        }

        if (Directory.Exists(path) || File.Exists(path))
        {
            return;
        }

        string separator = Path.DirectorySeparatorChar.ToString();
        // A trailing separator or no extension means a directory; otherwise the last part is taken
        // as a file name and only its parent is created, not the file, so a path ending in
        // report.txt creates only its folder.
        if (path.EndsWith(separator) || !Path.HasExtension(path))
        {
            Directory.CreateDirectory(path);
            return;
        }
        string parentDirectory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(parentDirectory))
        {
            Directory.CreateDirectory(parentDirectory);
        }
    }

    public static OptionalValue<Failure> ValidatePath(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return new Failure(StringResolver.GetString(-997609373));
        }
        if (path.Length > MaxPathLength)
        {
            // Paths over 260 characters fail; exactly 260 passes.
            return new Failure(string.Concat(StringResolver.GetString(-997609403), MaxPathLength, StringResolver.GetString(-997609437)));
        }
        if (ContainsInvalidChars(path))
        {
            return new Failure(StringResolver.GetString(-997609452));
        }
        if (path == StringResolver.GetString(-997468276))
        {
            return new Failure(StringResolver.GetString(-997609245));
        }
        // Index 0 is safe here because blank paths were already rejected above.
        if (path[0] == ':')
        {
            return new Failure(StringResolver.GetString(-997609294));
        }
        // Fails when the resolved string occurs anywhere in the path, unless the first colon is at
        // index 1.
        if (path.Contains(StringResolver.GetString(-997468276)) && path.IndexOf(':') != 1)
        {
            return new Failure(StringResolver.GetString(-997609330));
        }
        return ResultFactory.Empty();
    }

    private static bool ContainsInvalidChars(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997609157));
        }
        char[] invalidChars = Path.GetInvalidPathChars();
        for (int index = 0; index < path.Length; index++)
        {
            char current = path[index];
            foreach (char invalid in invalidChars)
            {
                if (invalid == current)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
