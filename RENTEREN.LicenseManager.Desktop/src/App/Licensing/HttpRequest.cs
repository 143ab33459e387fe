namespace App.Licensing
{
    /// <summary>
    /// Represents an HTTP request to make to the License Server, together with its response.
    /// </summary>
    internal sealed class HttpRequest : AboutBox.IRequestMessage
    {
        /// <summary>
        /// The largest body length, in bytes, that a length header may announce.
        /// </summary>
        private const int MaxContentLength = 524288;

        /// <summary>
        /// Gets the body length announced by the response headers.
        /// </summary>
        public int Length { get; private set; }
        /// <summary>
        /// Gets or sets the HTTP method of the request.
        /// </summary>
        public RENTEREN.LicenseManager.Desktop.Net.Licensing.Method RequestMethod { get; set; }
        /// <summary>
        /// Gets or sets the resource to request from the License Server.
        /// </summary>
        public AboutBox.ResourcePath Path { get; set; }
        /// <summary>
        /// Gets the major HTTP version number of the request line.
        /// </summary>
        public int MajorVersion { get; private set; }
        /// <summary>
        /// Gets the minor HTTP version number of the request line.
        /// </summary>
        public int MinorVersion { get; private set; }
        /// <summary>
        /// Gets the status code of the response.
        /// </summary>
        public RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode ResponseStatus { get; private set; }
        /// <summary>
        /// Gets the reason phrase of the response.
        /// </summary>
        public AboutBox.ReasonPhrase Reason { get; private set; }

        /// <summary>
        /// Keyed by header name, so each name appears at most once; AddHeader keeps the first value
        /// and rejects later duplicates.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<AboutBox.HeaderName, AboutBox.HeaderValue> _Headers = new System.Collections.Generic.Dictionary<AboutBox.HeaderName, AboutBox.HeaderValue>();
        private System.Collections.Generic.List<byte> _RequestMessage = new System.Collections.Generic.List<byte>();
        private System.Collections.Generic.List<byte> _ResponseEntityBody = new System.Collections.Generic.List<byte>();

        /// <summary>
        /// Creates an instance of the HttpRequest class using HTTP version 1.0.
        /// </summary>
        public HttpRequest()
        {
            // Defaults the request line to version 1.0; SetVersion overrides both numbers.
            this.MajorVersion = 1;
            this.MinorVersion = 0;
        }
        /// <summary>
        /// Gets a copy of the body content.
        /// </summary>
        /// <returns>The body content.</returns>
        public byte[] Body()
        {
            return _ResponseEntityBody.ToArray();
        }
        /// <summary>
        /// Gets the value of the specified header.
        /// </summary>
        /// <param name="headerName">The header whose value is to be returned.</param>
        /// <returns>The value of the specified header, or <see langword="null"/> if that header is not present.</returns>
        public AboutBox.HeaderValue GetHeader(AboutBox.HeaderName headerName)
        {
            AboutBox.HeaderValue value = null;
            if (_Headers.ContainsKey(headerName))
            {
                value = _Headers[headerName];
            }
            return value;
        }
        /// <summary>
        /// Sets the specified body content, replacing any existing body content.
        /// </summary>
        /// <param name="content">The body content.</param>
        public void SetBody(byte[] content)
        {
            RENTEREN.LicenseManager.Licensing.Validation.Validator.ThrowIfNull(content, App.Strings.StringTable.StringEntry448());
            // Clearing first makes each call replace rather than append, so an empty array leaves
            // no body.
            _ResponseEntityBody.Clear();
            _ResponseEntityBody.AddRange(content);
        }
        /// <summary>
        /// Adds the specified header to this instance unless such a header is already present.
        /// </summary>
        /// <param name="headerName">The header's name.</param>
        /// <param name="headerValue">The header's value.</param>
        /// <returns><see langword="true"/> if the specified header was added; otherwise, <see langword="false"/>.</returns>
        public bool AddHeader(AboutBox.HeaderName headerName, AboutBox.HeaderValue headerValue)
        {
            bool added = false;
            if (!_Headers.ContainsKey(headerName))
            {
                // Only this header is checked as a length: a value that is not an integer in
                // 0..524288 is rejected and not stored, and Length stays unchanged.
                if (headerName == AboutBox.HeaderTokens.ContentLengthToken)
                {
                    if (this.TrySetLength(headerValue))
                    {
                        _Headers.Add(headerName, headerValue);
                        added = true;
                    }
                }
                else
                {
                    _Headers.Add(headerName, headerValue);
                    added = true;
                }
            }
            return added;
        }
        /// <summary>
        /// Sets the method of this request.
        /// </summary>
        /// <param name="method">The request method.</param>
        public void SetMethod(RENTEREN.LicenseManager.Desktop.Net.Licensing.Method method)
        {
            this.RequestMethod = method;
        }
        /// <summary>
        /// Sets the resource of this request.
        /// </summary>
        /// <param name="path">The requested resource.</param>
        public void SetPath(AboutBox.ResourcePath path)
        {
            this.Path = path;
        }
        /// <summary>
        /// Sets the HTTP version numbers of the request line.
        /// </summary>
        /// <param name="major">The major version number.</param>
        /// <param name="minor">The minor version number.</param>
        public void SetVersion(byte major, byte minor)
        {
            this.MajorVersion = major;
            this.MinorVersion = minor;
        }
        /// <summary>
        /// Sets the status of the response to this request.
        /// </summary>
        /// <param name="statusCode">The response status code.</param>
        /// <param name="reason">The response reason phrase.</param>
        public void SetStatus(RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode statusCode, AboutBox.ReasonPhrase reason)
        {
            this.ResponseStatus = statusCode;
            this.Reason = reason;
        }
        /// <summary>
        /// Builds the request message from the request line, the headers and the body.
        /// </summary>
        /// <returns>The request message bytes.</returns>
        public byte[] Serialize()
        {
            // Cleared on every call so repeated serialisation never accumulates earlier output.
            _RequestMessage.Clear();
            System.Text.StringBuilder message = new System.Text.StringBuilder();
            // Put selects one method string; every other method value falls through to the other.
            message.Append(string.Format(App.Strings.StringTable.StringEntry449(), this.RequestMethod == RENTEREN.LicenseManager.Desktop.Net.Licensing.Method.Put ? App.Strings.StringTable.StringEntry451() : App.Strings.StringTable.StringEntry450(), this.Path, this.MajorVersion, this.MinorVersion));
            // Headers are written in dictionary enumeration order, which is not guaranteed to
            // match the order they were added.
            foreach (System.Collections.Generic.KeyValuePair<AboutBox.HeaderName, AboutBox.HeaderValue> header in _Headers)
            {
                message.Append(string.Format(App.Strings.StringTable.StringEntry452(), header.Key, header.Value));
            }
            message.Append(App.Strings.StringTable.StringEntry453());
            // The header block is encoded as UTF-8; the body bytes are appended after it
            // unchanged.
            _RequestMessage.AddRange(System.Text.Encoding.UTF8.GetBytes(message.ToString()));
            // With no body the message ends after the header block.
            if (_ResponseEntityBody.Count > 0)
            {
                _RequestMessage.AddRange(_ResponseEntityBody);
            }
            return _RequestMessage.ToArray();
        }

        private bool TrySetLength(AboutBox.HeaderValue value)
        {
            bool success = false;
            int length;
            // Both bounds are inclusive, so 0 and 524288 are accepted; a value such as "-1" or
            // "524289" fails and nothing is changed.
            if (System.Int32.TryParse(value.Value, out length) && (0 <= length && length <= HttpRequest.MaxContentLength))
            {
                this.Length = length;
                // Pre-sizes the body buffer to the announced length; it only reserves space and
                // does not bound what SetBody may store.
                _ResponseEntityBody.Capacity = length;
                success = true;
            }
            return success;
        }
    }
}
