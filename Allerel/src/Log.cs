/*
 * Appends timestamped ASCII lines to a log file beside the executable, and moves an oversized log
 * to a backup once, when the type is first used. Error-code messages are formatted and passed to
 * the plain writer, and write failures print to the console instead of throwing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text; 

namespace Allerel
{
	/// <summary>
	/// Summary description for Log.
	/// </summary>
	internal class Log
	{
		#region Private Members
		/// <summary>
		/// Checked only at startup, so one run can grow the log beyond this size.
		/// </summary>
		private const int MAX_FILE_SIZE = 64000;	// 64K
		private static readonly string LOG_FILE_NAME;
		private static readonly string BAK_FILE_NAME;
		static Log()
		{
			LOG_FILE_NAME = Path.Combine(Application.StartupPath, "EvveZoOpcXmlDaServer.log");
			BAK_FILE_NAME = Path.Combine(Application.StartupPath, "EvveZoOpcXmlDaServer.bak");
			if (File.Exists(LOG_FILE_NAME) && new FileInfo(LOG_FILE_NAME).Length > MAX_FILE_SIZE)
			{				
				if (File.Exists(BAK_FILE_NAME))
				{
					// File.Move throws if the target exists, so the old backup is removed first.
					File.Delete(BAK_FILE_NAME);
				}
				File.Move(LOG_FILE_NAME, BAK_FILE_NAME);
			}
		}
		#endregion
		internal static void Output(string message)
		{
			try
			{
				lock (typeof(Log))
				{
					DateTime dtNow = DateTime.Now;
					// Day comes before month, so day 5 of month 3 prints as 05/03.
					message = string.Format("{0:00}/{1:00}/{2:0000} {3:00}:{4:00}:{5:00} {6}\r\n", dtNow.Day, dtNow.Month, dtNow.Year, dtNow.Hour, dtNow.Minute, dtNow.Second, message);
					File.AppendAllText(LOG_FILE_NAME, message, System.Text.Encoding.ASCII);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("{0}:{1}", ex.GetType().Name, ex.Message);
			}
		}

		internal static void Output(int iError, string strFormat, params object[] args)
		{
			try
			{
				strFormat = string.Format(strFormat, args);
				// Error 7 reads "Error Code: 07 (text)".
				string strNew = string.Format("Error Code: {0:00} ({1})", iError, strFormat);
				Output(strNew);
			}
			catch (Exception ex)
			{
				Console.WriteLine("{0}:{1}", ex.GetType().Name, ex.Message);
			}
		}
	}
}
