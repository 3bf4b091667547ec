/*
 * Builds Microsoft.Extensions.Logging entry points backed by Serilog. Both the provider and the
 * factory are created without a logger of their own, so they write through the static Log.Logger.
 */
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Extensions.Logging;

namespace LanlaTix.Core.Logs
{
	public static class LanlaTixSerilog
	{
		public static ILoggerProvider CreateLogProvider()
		{
			return new SerilogLoggerProvider(null);
		}

		public static ILoggerFactory CreateLogFactory()
		{
			// Replaces the global Serilog logger with one whose minimum level is Debug.
			Log.Logger = new LoggerConfiguration()
				.MinimumLevel.Debug()
				.CreateLogger();

			return new SerilogLoggerFactory();
		}
	}
}
