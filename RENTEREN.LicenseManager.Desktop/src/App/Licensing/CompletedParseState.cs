/*
 * Terminal parser state: it reports Completed, and feeding it any further byte throws
 * InvalidOperationException, so a finished message cannot take more input.
 */
using AboutBox;
using App.Strings;
using System;
namespace App.Licensing
{
  internal sealed class CompletedParseState : IParseState
  {
    public RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult Result => RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult.Completed;

    public void Feed(byte value, IRequestParser parser, IRequestMessage message) => throw new InvalidOperationException(StringTable.StringEntry442());
  }
}
