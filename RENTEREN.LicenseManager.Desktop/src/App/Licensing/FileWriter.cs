/*
 * Writes the first length bytes of a buffer to the file at the configured path, creating the file
 * or truncating an existing one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;

namespace App.Licensing;

[ExcludeFromCodeCoverage]
internal sealed class FileWriter : IDataSender
{
    private string _path;

    public FileWriter(string path)
    {
        _path = path;
    }

    public async Task<bool> SendBytesAsync(byte[] data, int length, CancellationToken cancellationToken = default)
    {
        bool result = true;
        try
        {
            using FileStream filestreamOut = new(_path, FileMode.Create, FileAccess.Write);
            await filestreamOut.WriteAsync(data, 0, length, cancellationToken);
        }
        catch
        {
            // Any exception, including a cancellation, turns into a false result and is not
            // rethrown.
            result = false;
        }
        return result;
    }
}
