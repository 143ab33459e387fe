/*
 * Drives a byte-at-a-time state machine that starts in the protocol version state; each state
 * consumes one byte and may replace the parser's state. The state persists between Parse calls, so
 * a response split over several reads continues where it stopped.
 */
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.Validation;
namespace App.Licensing
{
  internal sealed class ResponseParser : IRequestParser
  {
    private IParseState state = new ProtocolVersionState();

    public void SetState(IParseState state) => this.state = Validator.ThrowIfNull<IParseState>(state, StringTable.StringEntry439());

    public RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult Parse(
      IRequestMessage message,
      byte[] data)
    {
      Validator.ThrowIfNull<IRequestMessage>(message, StringTable.StringEntry440());
      Validator.ThrowIfNull<byte[]>(data, StringTable.StringEntry441());
      RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult parseResult = RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult.Invalid;
      // Stops at the first result other than Incompleted and leaves any later bytes in data
      // unread; empty data returns Invalid.
      foreach (byte value in data)
      {
        this.state.Feed(value, this, message);
        parseResult = this.state.Result;
        if (parseResult != RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult.Incompleted)
          break;
      }
      return parseResult;
    }
  }
}
