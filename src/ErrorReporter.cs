/*
 * Sends all logging through one NLog logger, created lazily on first use. It writes daily UTF-8
 * files in the Logs subfolder of the data folder. Building the logger touches the data folder,
 * which may itself log. The thread-static flag sends such nested calls to a plain named logger,
 * instead of re-entering the Lazy, which throws on recursive initialization.
 */
using System;
using System.IO;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Targets;

public static class ErrorReporter
{
	private static readonly Lazy<Logger> SharedLogger = new Lazy<Logger>(CreateLogger);

	/// <summary>Set while the logger is made: a report from inside (the data folder's move) goes to the plain logger.</summary>
	[ThreadStatic]
	private static bool creatingLogger;

	public static Logger CurrentLogger
	{
		get
		{
			return creatingLogger ? LogManager.GetLogger("DuplicateSearcher") : SharedLogger.Value;
		}
	}

	public static void Log(Exception ex, string context)
	{
		CurrentLogger.Error(ex, context);
	}

	public static void LogError(Exception ex, string context)
	{
		Log(ex, context);
	}

	public static void Log(string message)
	{
		CurrentLogger.Error(message);
	}

	public static void LogWarning(string message)
	{
		CurrentLogger.Warn(message);
	}

	public static void LogInfo(string message)
	{
		CurrentLogger.Info(message);
	}

	public static void LogDebug(string message)
	{
		CurrentLogger.Debug(message);
	}

	public static void LogDebug(string format, object arg)
	{
		CurrentLogger.Debug(format, arg);
	}

	public static void LogFatal(Exception ex, string context)
	{
		CurrentLogger.Fatal(ex, context);
	}

	private static Logger CreateLogger()
	{
		creatingLogger = true;
		try
		{
			// The ${shortdate} layout starts a new file each day.
			FileTarget file = new FileTarget("file")
			{
				FileName = Path.Combine(PathHelper.GetPath(AppDirectories.DataFolder.Combine("Logs")), "DuplicateSearcher-${shortdate}.log"),
				Layout = "${longdate} ${level:uppercase=true} [${threadid}] ${message}${onexception:inner=${newline}${exception:format=tostring}}",
				Encoding = Encoding.UTF8
			};
			LoggingConfiguration config = new LoggingConfiguration();
			config.AddRule(LogLevel.Trace, LogLevel.Fatal, file);
			// Logging failures are swallowed by NLog rather than thrown to callers.
			LogManager.ThrowExceptions = false;
			LogManager.Configuration = config;
		}
		catch (Exception)
		{
		}
		finally
		{
			// Cleared in finally, so this thread uses the shared logger afterwards, even when
			// setup failed.
			creatingLogger = false;
		}
		// Returned even when setup failed, so callers always get a logger; its output then follows
		// whatever configuration NLog already has.
		return LogManager.GetLogger("DuplicateSearcher");
	}
}
