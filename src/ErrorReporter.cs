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

	public static Logger lnb
	{
		get
		{
			return creatingLogger ? LogManager.GetLogger("DuplicateSearcher") : SharedLogger.Value;
		}
	}

	public static void Log(Exception ex, string context)
	{
		lnb.Error(ex, context);
	}

	public static void LogError(Exception ex, string context)
	{
		Log(ex, context);
	}

	public static void Log(string message)
	{
		lnb.Error(message);
	}

	public static void LogWarning(string message)
	{
		lnb.Warn(message);
	}

	public static void LogInfo(string message)
	{
		lnb.Info(message);
	}

	public static void lne(string message)
	{
		lnb.Debug(message);
	}

	public static void lnf(string format, object arg)
	{
		lnb.Debug(format, arg);
	}

	public static void lnn(Exception ex, string context)
	{
		lnb.Fatal(ex, context);
	}

	private static Logger CreateLogger()
	{
		creatingLogger = true;
		try
		{
			FileTarget file = new FileTarget("file")
			{
				FileName = Path.Combine(PathHelper.GetPath(AppDirectories.nmp.Combine("Logs")), "DuplicateSearcher-${shortdate}.log"),
				Layout = "${longdate} ${level:uppercase=true} [${threadid}] ${message}${onexception:inner=${newline}${exception:format=tostring}}",
				Encoding = Encoding.UTF8
			};
			LoggingConfiguration config = new LoggingConfiguration();
			config.AddRule(LogLevel.Trace, LogLevel.Fatal, file);
			LogManager.ThrowExceptions = false;
			LogManager.Configuration = config;
		}
		catch (Exception)
		{
		}
		finally
		{
			creatingLogger = false;
		}
		return LogManager.GetLogger("DuplicateSearcher");
	}
}
