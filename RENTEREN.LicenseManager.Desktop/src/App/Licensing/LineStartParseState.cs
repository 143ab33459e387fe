/*
 * Expects a line-feed byte (10). A positive declared length then leads to a fixed-length body,
 * zero or less completes with no body, and any other byte moves to the invalid state.
 */
using AboutBox;
namespace App.Licensing
{
  internal sealed class LineStartParseState : IParseState
  {
    public RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult Result => RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult.Incompleted;

    public void Feed(byte value, IRequestParser parser, IRequestMessage message)
    {
      if (value != 10)
      {
        parser.SetState(new InvalidState());
      }
      else
      {
        if (0 < message.Length)
          parser.SetState(new FixedLengthParseState(message.Length));
        else
          parser.SetState(new CompletedParseState());
      }
    }
  }
}
