/*
 * Base for pages that exchange license data as files. SaveFile asks the dialog service for a
 * target path and writes a 48-byte header followed by the content; ChooseFile and LoadFile let a
 * page pick a file and read its content back. The header holds four 4-byte fields (a magic value
 * from the string table, the format version, the header length and the content length) followed by
 * a 32-byte SHA-256 hash of the content. The last folder used in either dialog is kept in a static
 * field, so every derived page shares it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using AboutBox;
using App.Strings;
using Microsoft.Win32;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
    internal abstract class OfflinePageViewModel : PageViewModel
    {
        private const int FormatVersion = 1;
        /// <summary>
        /// Width of each of the four integer header fields: 4 × 4 bytes plus a 32-byte hash gives
        /// 48.
        /// </summary>
        private const int FieldLength = 4;
        private const string MagicString = "SELM";
        private const int HeaderLength = 48;
        private const string SignaturePrefix = "HMI-";
        /// <summary>
        /// ReadFile rejects files larger than this many bytes, header included, without reading
        /// them.
        /// </summary>
        private const int MaxContentSize = 4000000;
        private static string _defaultDirectory;
        private readonly IFileDialogService _dialogService;

        public OfflinePageViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor,
            IFileDialogService dialogService) : base(licenseService, messageProcessor)
        {
            Validator.ThrowIfNull(dialogService, StringTable.StringEntry411());
            _dialogService = dialogService;
        }

        protected static string DefaultDirectory
        {
            // Falls back to the user's Personal folder while no folder has been remembered or it
            // is empty.
            get => string.IsNullOrEmpty(_defaultDirectory) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : _defaultDirectory;
            set => _defaultDirectory = value;
        }

        public bool? SaveFile(byte[] content, string activationID, string signature, string filter)
        {
            // Starts at false so that an exception before the dialog opens still reports not
            // saved; otherwise the dialog result is returned, and that result may be null.
            bool? saved = false;
            try
            {
                var saveDialog = new SaveFileDialog();
                saveDialog.InitialDirectory = DefaultDirectory;
                // The name is the last four characters of the activation ID, a separator entry,
                // and the signature with leading characters from the trim entry removed. TrimStart
                // treats that entry as a set of characters, not as a prefix. An ID shorter than
                // four characters throws here and ends in the message box.
                saveDialog.FileName = activationID.Substring(activationID.Length - 4)
                                      + StringTable.StringEntry412()
                                      + signature.TrimStart(StringTable.StringEntry413().ToArray());
                saveDialog.Filter = filter;
                saved = _dialogService.ShowSaveDialog(saveDialog);
                if (saved.GetValueOrDefault())
                {
                    // Remembers the chosen folder for the next dialog on any page.
                    DefaultDirectory = Path.GetDirectoryName(saveDialog.FileName);
                    // FileMode.Create overwrites any existing file at that path.
                    using var writer = new BinaryWriter(File.Open(saveDialog.FileName, FileMode.Create));
                    var contentHeader = CreateHeader(content);
                    // Header and content are written as one buffer: a 48-byte header plus 100
                    // bytes of content gives a 148-byte file.
                    writer.Write(contentHeader.Concat(content).ToArray());
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dialog or the write is shown to the user and reported as not
                // saved.
                MessageBox.Show(ex.Message, null, MessageBoxButton.OK, MessageBoxImage.Hand);
                saved = false;
            }

            return saved;
        }

        public byte[] LoadFile(string path)
        {
            byte[] content = null;
            try
            {
                content = ReadFile(path);
            }
            catch
            {
                // Every exception from ReadFile, such as a missing file or a file shorter than the
                // header, becomes null, the same result as a failed check.
                content = null;
            }

            return content;
        }

        public string ChooseFile(string filter)
        {
            string path = null;
            try
            {
                var openDialog = new OpenFileDialog();
                openDialog.InitialDirectory = DefaultDirectory;
                openDialog.Filter = filter;
                // A cancelled dialog or a null result leaves path null.
                if (_dialogService.ShowOpenDialog(openDialog).GetValueOrDefault())
                {
                    DefaultDirectory = Path.GetDirectoryName(openDialog.FileName);
                    path = openDialog.FileName;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, null, MessageBoxButton.OK, MessageBoxImage.Hand);
                path = null;
            }

            return path;
        }

        private byte[] ReadFile(string path)
        {
            byte[] content = null;
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            var info = new FileInfo(path);
            // The size limit is checked before anything is read; an oversized file returns null.
            if (info.Length <= MaxContentSize)
            {
                var header = new byte[HeaderLength];

                stream.Read(header, 0, HeaderLength);
                var magicBytes = header.Take(FieldLength).ToArray();
                var versionBytes = header.Skip(magicBytes.Length).Take(FieldLength).ToArray();
                var headerLengthBytes = header.Skip(magicBytes.Length).Skip(versionBytes.Length).Take(FieldLength).ToArray();
                var contentLengthBytes = header.Skip(magicBytes.Length).Skip(versionBytes.Length).Skip(headerLengthBytes.Length).Take(FieldLength).ToArray();
                // The 32 bytes after the four integer fields are the stored hash.
                var hashBytes = header.Skip(magicBytes.Length).Skip(versionBytes.Length).Skip(headerLengthBytes.Length).Skip(contentLengthBytes.Length).ToArray();
                if (Encoding.ASCII.GetString(magicBytes) == StringTable.StringEntry414())
                {
                    // The content length comes from the file size, so a 148-byte file gives 100
                    // content bytes. A file that has a valid magic value but is shorter than the
                    // header makes this size negative and throws.
                    var tmpContent = new byte[info.Length - HeaderLength];
                    stream.Read(tmpContent, 0, tmpContent.Length);
                    // The stored header length must be 48, and the stored content length must
                    // equal the number of bytes that follow the header.
                    if (header.Length == BitConverter.ToInt32(headerLengthBytes, 0) && tmpContent.Length == BitConverter.ToInt32(contentLengthBytes, 0))
                    {
                        using var sha256 = SHA256.Create();
                        var contentHash = sha256.ComputeHash(tmpContent);
                        // Content is returned only when its SHA-256 hash equals the stored one, so
                        // a change to any content byte gives null.
                        if (hashBytes.SequenceEqual(contentHash))
                        {
                            content = tmpContent;
                        }
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// Builds the 48-byte header that ReadFile expects. The field order here must stay in
        /// step with the Skip and Take offsets there.
        /// </summary>
        private byte[] CreateHeader(byte[] content)
        {
            var magicBytes = Encoding.ASCII.GetBytes(StringTable.StringEntry414());
            // BitConverter writes each int in the machine's byte order, and ReadFile's ToInt32
            // reads it back in that same order.
            var versionBytes = BitConverter.GetBytes(FormatVersion);
            var headerLengthBytes = BitConverter.GetBytes(HeaderLength);
            var contentLengthBytes = BitConverter.GetBytes(content.Length);
            using var sha256 = SHA256.Create();
            // SHA-256 yields 32 bytes, which fills the header out to 48.
            var hashBytes = sha256.ComputeHash(content);
            return magicBytes.Concat(versionBytes)
                .Concat(headerLengthBytes)
                .Concat(contentLengthBytes)
                .Concat(hashBytes)
                .ToArray();
        }
    }
}
