using System;
using System.Text;
using RENTEREN.LicenseManager.Desktop.Net.Parser;
using RENTEREN.LicenseManager.Desktop.Net.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using AboutBox;
using App.Strings;

namespace App.Licensing
{

    /// <summary>
    /// State that expects the line feed ending a line and then starts reading a header name.
    /// </summary>
    sealed class HeaderStartState : IParseState
    {
        /// <summary>
        /// This state never completes a reply by itself; only the states it leads to can change the
        /// result.
        /// </summary>
        public ParseResult Result => ParseResult.Incompleted;

        public void Feed(byte input, IRequestParser parser, IRequestMessage message)
        {
            // The CR was consumed by the previous state, so a bare LF is the only accepted
            // continuation; anything else makes the whole reply invalid.
            if (input == '\n')
                parser.SetState(new HeaderNameState());
            else
                parser.SetState(new InvalidState());
        }
    }

    /// <summary>
    /// State that reads a header name up to the colon and verifies it against the allowed names.
    /// </summary>
    sealed class HeaderNameState : IParseState
    {
        /// <summary>
        /// Remains incomplete until a colon, or a CR that ends the header block.
        /// </summary>
        public ParseResult Result => ParseResult.Incompleted;
        readonly StringBuilder key = new StringBuilder();

        public void Feed(byte input, IRequestParser parser, IRequestMessage message)
        {
            if (input == ':')
            {
                // The name is checked again as a whole, because the prefix check below passes for
                // an unfinished name.
                if (HeaderName.IsValid(this.key.ToString()))
                    parser.SetState(new HeaderValueState(new HeaderName(this.key.ToString())));
                else
                    parser.SetState(new InvalidState());
            }
            else if (input == '\r')
            {
                // A CR on an empty line ends the header lines and hands control back to line-start
                // parsing, so an empty name is how the header block finishes; a name with no colon
                // makes the reply invalid.
                if (this.key.Length == 0)
                    parser.SetState(new LineStartParseState());
                else
                    parser.SetState(new InvalidState());
            }
            else
            {
                // Each byte is widened straight to a char, so only single-byte characters can
                // build a valid name.
                key.Append((char)input);
                // Checking every prefix rejects a bad name as soon as the offending byte arrives,
                // without waiting for the colon.
                if (!HeaderName.IsValid(this.key.ToString()))
                    parser.SetState(new InvalidState());
            }
        }
    }

    /// <summary>
    /// State that reads the value of a header, verifies it, and delegates it to the
    /// message.
    /// </summary>
    sealed class HeaderValueState : IParseState
    {
        private readonly HeaderName key;
        readonly StringBuilder value = new StringBuilder();
        /// <summary>
        /// Exactly one space must follow the colon; extra spaces become part of the value and are
        /// left to value validation.
        /// </summary>
        private bool readLeadingSpace;

        public HeaderValueState(HeaderName key)
        {
            this.key = Validator.ThrowIfNull(key, StringTable.StringEntry443());
        }

        public ParseResult Result => ParseResult.Incompleted;

        public void Feed(byte input, IRequestParser parser, IRequestMessage message)
        {
            if (readLeadingSpace)
            {
                if (input == '\r')
                {
                    // The message can veto a header with a syntactically valid value, and a veto
                    // fails the whole reply just like bad syntax.
                    if (HeaderValue.IsValid(this.value.ToString()) &&
                        message.AddHeader(this.key, new HeaderValue(this.value.ToString())))
                        parser.SetState(new HeaderStartState());
                    else
                        parser.SetState(new InvalidState());
                }
                else
                {
                    this.value.Append((char) input);
                    if (!HeaderValue.IsValid(this.value.ToString()))
                        parser.SetState(new InvalidState());
                }
            }
            else
            {
                // A missing space after the colon is malformed, even when the value would be
                // valid.
                if (input == ' ')
                    this.readLeadingSpace = true;
                else
                    parser.SetState(new InvalidState());
            }
        }
    }

    /// <summary>
    /// Final state reached on malformed input; it accepts no further characters.
    /// </summary>
    internal sealed class InvalidState : IParseState
    {
        public ParseResult Result => ParseResult.Invalid;

        public void Feed(byte input, IRequestParser parser, IRequestMessage message)
        {
            // Feeding after failure is a caller error; the parser must stop once Result reports
            // Invalid.
            throw new InvalidOperationException(StringTable.StringEntry442());
        }
    }

    /// <summary>
    /// State that reads the protocol name and version followed by a space and delegates to a
    /// StatusCode state.
    /// </summary>
    sealed class ProtocolVersionState : IParseState
    {
        /// <summary>
        /// Only single digits are read, so the version is limited to 0–9 for each part; for example
        /// "LCP/1.0 " gives format 1 and value 0.
        /// </summary>
        byte format = 0;
        byte value = 0;
        int substate = 0;
        public ParseResult Result => ParseResult.Incompleted;

        public void Feed(byte input, IRequestParser parser, IRequestMessage message)
        {
            switch (substate)
            {
                case 0:
                    if (input == 'L')
                        ++substate;
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 1:
                    if (input == 'C')
                        ++substate;
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 2:
                    if (input == 'P')
                        ++substate;
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 3:
                    if (input == '/')
                        ++substate;
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 4:
                    if (ByteClassifier.IsDigit(input))
                    {
                        format = (byte)(input - '0');
                        ++substate;
                    }
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 5:
                    if (input == '.')
                        ++substate;
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 6:
                    if (ByteClassifier.IsDigit(input))
                    {
                        this.value = (byte)(input - '0');
                        ++substate;
                    }
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 7:
                    if (input == ' ')
                    {
                        // Flags are reported only after the trailing space, so a truncated version
                        // line never reaches the message.
                        message.SetVersion(format, this.value);
                        parser.SetState(new StatusCodeState());
                    }
                    else
                        parser.SetState(new InvalidState());
                    break;
                default:
                    // Unreachable while the substates advance one at a time, since state 7 always
                    // leaves this state.
                    throw new InvalidOperationException(StringTable.StringEntry442());
            }
        }

    }

    /// <summary>
    /// State that reads the three-digit numeric sequence of a StatusCode followed by a space and
    /// delegates to a ReasonPhraseState.
    /// </summary>
    sealed class StatusCodeState : IParseState
    {
        /// <summary>
        /// Exactly three digits are read, so 000–999 is possible; the range check afterwards limits
        /// the code to 100–599.
        /// </summary>
        readonly int minStatusCode = 100;
        readonly int maxStatusCode = 599;
        int substate = 0;
        int statusCode = 0;
        public ParseResult Result => ParseResult.Incompleted;

        public void Feed(byte input, IRequestParser parser, IRequestMessage message)
        {
            switch (substate)
            {
                case 0 /* (0..N)-th code */ :
                case 1 /* (0..N)-th code */ :
                case 2 /* (0..N)-th code */ :
                    if (ByteClassifier.IsDigit(input))
                    {
                        // Digits build the code from left to right, for example "2","0","4" gives
                        // 2, 20, 204.
                        statusCode = statusCode * 10 + input - '0';
                        ++substate;
                    }
                    else
                        parser.SetState(new InvalidState());
                    break;
                case 3 /* (0..N)-th code followed by a space */:
                    // The range is checked only at the space, so an out-of-range code fails one
                    // byte after its last digit.
                    if (input == ' ' &&
                        minStatusCode <= statusCode && statusCode <= maxStatusCode)
                        parser.SetState(
                            new ReasonPhraseState((StatusCode)this.statusCode));
                    else
                        parser.SetState(new InvalidState());
                    break;
                default:
                    throw new InvalidOperationException(StringTable.StringEntry442());
            }
        }
    }

    /// <summary>
    /// State that reads a reason phrase until encountering a CR character and
    /// delegates to the next state.
    /// </summary>
    sealed class ReasonPhraseState : IParseState
    {
        private StatusCode statusCode;
        readonly StringBuilder statusMessage = new StringBuilder();

        public ReasonPhraseState(StatusCode statusCode)
        {
            this.statusCode = statusCode;
        }

        public ParseResult Result => ParseResult.Incompleted;

        public void Feed(byte input, IRequestParser parser, IRequestMessage message)
        {
            // An empty reason phrase reaches the message only if ReasonPhrase accepts an empty
            // string.
            if (input == '\r')
            {
                if (ReasonPhrase.IsValid(this.statusMessage.ToString()))
                {
                    // SetStatus is called before any headers, so the message sees the status before
                    // any AddHeader call.
                    message.SetStatus(
                        statusCode,
                        new ReasonPhrase(this.statusMessage.ToString()));
                    parser.SetState(new HeaderStartState());
                }
                else
                    parser.SetState(new InvalidState());
            }
            else
            {
                // Bytes are widened to chars one at a time, so multi-byte text is not decoded.
                this.statusMessage.Append((char)input);
                if (!ReasonPhrase.IsValid(this.statusMessage.ToString()))
                    parser.SetState(new InvalidState());
            }
        }
    }
}
