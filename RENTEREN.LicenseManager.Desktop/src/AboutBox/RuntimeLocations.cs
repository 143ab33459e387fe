/*
 * Holds fixed runtime locations (an identifier, primary and fallback service addresses, and data
 * directories), each built once from string-table entries when the class is first touched.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace AboutBox;

[ExcludeFromCodeCoverage]
internal static class RuntimeLocations
{
  public static readonly string Identifier = App.Strings.StringTable.StringEntry9();
  /// <summary>
  /// An entry that is not a valid absolute URI makes this constructor throw, which fails the whole
  /// type initializer.
  /// </summary>
  public static readonly Uri ServiceUri = new(App.Strings.StringTable.StringEntry339());
  public static readonly Uri FallbackUri = new(App.Strings.StringTable.StringEntry340());
  public static readonly DirectoryInfo DataDirectory = new(App.Strings.StringTable.StringEntry341());
  /// <summary>
  /// Writable, unlike its siblings; defaults to three string-table segments nested under the
  /// machine-wide common application data folder.
  /// </summary>
  public static DirectoryInfo CommonDataDirectory = new(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), App.Strings.StringTable.StringEntry342(), App.Strings.StringTable.StringEntry343(), App.Strings.StringTable.StringEntry344()));
}
