/*
 * Collects body bytes until their count reaches the message's declared length, then hands the
 * message a copy and switches the parser to the completed state.
 */
using AboutBox;
using System.Collections.Generic;
namespace App.Licensing
{
  internal sealed class FixedLengthParseState : IParseState
  {
    private readonly List<byte> buffer = new List<byte>();

    public FixedLengthParseState(int length) => this.buffer.Capacity = length;

    /// <summary>
    /// Always Incompleted; because the parser reads the new state's Result after each byte, the
    /// final byte still yields Completed.
    /// </summary>
    public RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult Result => RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult.Incompleted;

    public void Feed(byte value, IRequestParser parser, IRequestMessage message)
    {
      this.buffer.Add(value);
      if (this.buffer.Count < message.Length)
        return;
      message.SetBody(this.buffer.ToArray());
      parser.SetState(new CompletedParseState());
    }
  }
}
