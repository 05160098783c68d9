/*
 * Holds the XML format version constant, 1.0, with no build or revision part.
 */
using System;

public static class XmlVersions
{
  public static readonly Version FormatVersion = new Version(1,0);
}
