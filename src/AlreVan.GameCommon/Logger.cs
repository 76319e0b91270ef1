using System;
using System.IO;

namespace AlreVan.GameCommon
{
	/*
	 * LOG LEVEL SPECIFICATION
	 * -----------------------
	 *  FATAL:		something really wrong happened.
	 *	ERROR:		something bad happened and I need your attention.
	 *	WARNING:	something could be improved and could hurt you later, or something
	 *				you may have done something dangerous.
	 *	INFO:		something moderately important happened
	 *	DEBUG:		something completely unimportant happened
	 * 
	 */

	/// <summary>
	/// Writes log messages to a log file, or to the console if the file cannot be opened.
	/// </summary>
	public static class Logger
	{

		/// <summary>
		/// isOpen is also true in console mode, so a failed open is not retried on every write.
		/// </summary>
		private static bool isOpen          = false;
		private static bool consoleMode     = false;

		private static string LOG_FILE_PREFIX = "logFile";
		private static string LOG_FILE_SUFFIX = ".log";
		private static bool USE_SINGLE_FILE   = true;
		/// <summary>
		/// In single-file mode, Create empties the previous log on each open.
		/// </summary>
		private static bool APPEND_IF_SINGLE_FILE = false;
		private static StreamWriter textOut;

		public static void setLoggingLevel( LogLevel minimumLevel ) { minLevelToLog   = minimumLevel; }
		public static void setFlushLevel  ( LogLevel minimumLevel ) { minLevelToFlush = minimumLevel; }

		/// <summary>
		/// Flushing at DEBUG writes every logged message through to the file straight away.
		/// </summary>
		private static LogLevel minLevelToLog   = LogLevel.DEBUG;
		private static LogLevel minLevelToFlush = LogLevel.DEBUG;

		private static int LEVEL_COLUMN_WIDTH = 7;


		/// <summary>
		/// Opens the log file, either a single file or one named after the current time.
		/// Does nothing if a log file is already open.
		/// </summary>
		public static void open() {

			if( ! isOpen )
			{
				try {
					string fileName;
					if( USE_SINGLE_FILE )
					{
						fileName = LOG_FILE_PREFIX + LOG_FILE_SUFFIX;
						FileMode mode = APPEND_IF_SINGLE_FILE ? FileMode.Append : FileMode.Create;
						textOut = new StreamWriter( new FileStream( fileName, mode, FileAccess.Write ) );
					}
					else
					{
						// The name is precise to a hundredth of a second. Two opens within the
						// same hundredth would hit one file, and Create would empty it.
						fileName = LOG_FILE_PREFIX + "_" + DateTime.Now.ToString( "yyyyMMdd_HHmmssff" ) + LOG_FILE_SUFFIX;
						textOut = new StreamWriter( new FileStream( fileName, FileMode.Create, FileAccess.Write ) );
					}
					isOpen  = true;
				}
				catch(Exception e) when ( e is IOException || e is UnauthorizedAccessException )
				{
					Console.WriteLine( e );
					consoleMode = true;
					isOpen      = true;
					// do not crash the program if the log cannot be opened.
				}
			}
		}

		/// <summary>
		/// Closes the current log file, if one is open.
		/// </summary>
		public static void close() {

			// After close, the next write reopens the log. In single-file mode that empties the
			// file again.
			if( isOpen )
			{
				if( ! consoleMode )
					textOut.Close();
				isOpen  = false;
			}
		}

		/// <summary>
		/// Flushes the logger buffer and ensures all queued logs get put into the log file.
		/// </summary>
		public static void flush() {
			if( isOpen && ! consoleMode )
				textOut.Flush();
		}

		/// <summary>
		/// A debug function which logs the message, if the statement is true.
		/// Useful for logging boolean facts.
		/// </summary>
		/// <param name="logIfTrue"></param>
		/// <param name="message"></param>
		public static void log( bool logIfTrue, string message ) {
			if( logIfTrue )
				log( message );
		}
		
		/// <summary>
		/// Logs a debug message if the verbosity requirement is met.
		/// </summary>
		public static void log( LogLevel logLevel, string message )
		{
			// The two thresholds are separate: a message below the log level can still cause a
			// flush.
			if( logLevel >= minLevelToLog )
				log( strWidth( logLevel.ToString(), LEVEL_COLUMN_WIDTH ) + ": " + message );
			if( logLevel >= minLevelToFlush )
				flush();
		}

		/// <summary>
		/// Outputs a message without a DateTime or LogLevel header.
		/// </summary>
		/// <param name="logLevel"></param>
		/// <param name="message"></param>
		public static void logRaw( LogLevel logLevel, string message ) {

			if( logLevel >= minLevelToLog )
				logRaw( message );
			if( logLevel >= minLevelToFlush )
				flush();
		}

		/// <summary>
		/// Logs a string, appending the time of the logging event
		/// </summary>
		/// <param name="message"></param>
		/// <exception cref="IOException">If the log couldn't be written to.</exception>
		/// <exception cref="ObjectDisposedException">If the underlying stream has been disposed.</exception>
		private static void log( string message ) {
			// Lines always end in "\n", whatever the platform's newline.
			logRaw( DateTime.Now.ToString( "yyyyMMdd_HH:mm:ss.fff" ) + " " + message + "\n" );
		}

		/// <summary>
		/// Writes the exact string passed in without a timdate or log level or newline.
		/// </summary>
		/// <param name="message"></param>
		/// <exception cref="IOException">If the log couldn't be written to.</exception>
		/// <exception cref="ObjectDisposedException">If the underlying stream has been disposed.</exception>
		private static void logRaw( string message )
		{
			if( ! isOpen )
				open();
			if( isOpen )
			{
				if( consoleMode )
					System.Console.Write( message );
				else
					textOut.Write( message );
			}
		}

		/// <summary>
		/// Truncates or pads the input with spaces to exactly the given width.
		/// </summary>
		/// <param name="input"></param>
		/// <param name="widthInChars"></param>
		public static string strWidth( string input, int widthInChars )
		{

			// Level names longer than 7 characters are cut, so FEATURE_SPECIFIC prints as
			// "FEATURE". INFO is padded to "INFO   ". A null input throws.
			if( input.Length > widthInChars )
			{
				input = input.Substring( 0, widthInChars );
			}
			else
			{
				while( input.Length < widthInChars )
				{
					input = input + " ";
				}
			}
			return input;
		}
	}
}
