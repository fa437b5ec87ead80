using System;
using System.Configuration;
using System.Threading;
using System.Diagnostics;

namespace GarraRio
{
    public class VelbebexApp
    {
        public const string _APP_NAME = "ApplicationName";

        private static CrashMonitor _applicationConduit;
        private static ExceptionReportWriter _exceptionHandler;
        private static bool _hasStarted = false;

        private static void VelbebexApp_AppStarted()
        {
            AppMain(null, false);
        }

        /// <summary>
        /// The first start runs the program; a later start hands its arguments to the first and ends.
        /// An automation command (/a) is not handed over: it drives the running program from this
        /// start, which prints the answers, as the launcher does.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length > 0 && args[0].ToLower().StartsWith("/a"))
            {
                AppMain(args, false);
                return;
            }
            SingleInstanceManager instance = new SingleInstanceManager();
            instance.AddSecondInstanceHandler(OnInstanceStarted);
            instance.ForwardArguments(args);
        }

        private static void OnInstanceStarted(object sender, SecondInstanceEventArgs e)
        {
            if (!e.NewInstance)
            {
                AppHost.OnSecondInstance(e.Args);
            }
            else if (e.Args == null || e.Args.Length == 0)
            {
                VelbebexApp_AppStarted();
            }
            else
            {
                AppMain(e.Args, false);
            }
        }

        public static bool HasStarted
        {
            get { return _hasStarted; }
        }

        /// <summary>
        /// Picks the report writer from the ExceptionsPath setting: a missing or empty value gives
        /// the interactive generator, otherwise reports go to the configured path.
        /// </summary>
        internal static void AppMain(string[] args, bool consoleMode)
        {
            string sExceptionFilePath = ConfigurationManager.AppSettings["ExceptionsPath"];
            _exceptionHandler = String.IsNullOrEmpty(sExceptionFilePath) ? (ExceptionReportWriter)new InteractiveReportGenerator() : new ReportGenerator(sExceptionFilePath);

            Thread.CurrentThread.Name = "MainGui";

            // No crash monitor is created under a debugger, so exceptions reach the debugger and
            // the shutdown path generates no report.
            if (!Debugger.IsAttached)
            {
                _applicationConduit = new CrashMonitor(_exceptionHandler);
            }

            try
            {
                _hasStarted = true;
                AppHost.AppMain(args, consoleMode);
            }
            catch (Exception e) when (_applicationConduit != null)
            {
                // Mono runs the finally before the unhandled-exception event: the monitor takes the
                // exception first, so the log that the finally closes and reports holds it.
                _applicationConduit.Catch(e);
                throw;
            }
            finally
            {
                // Runs even when the host throws, so the log is closed and any caught exception is
                // reported on every exit.
                ShutdownExceptionHandling();
            }
        }

        private static void ShutdownExceptionHandling()
        {
            _hasStarted = false;

            bool bEnableContinueOnAppEnd = false;

            // When an exception was caught, the log is closed and the report generated before
            // AppLogger shuts down; the later branch then skips both so the report is not written
            // twice.
            if (_applicationConduit != null && _applicationConduit.ExceptionCaught())
            {
                bEnableContinueOnAppEnd = true;
                Log.GetInstance().Close();
                _exceptionHandler.Generate(Log2.TraceFileName);
            }

            AppLogger.Shutdown();

            if (!bEnableContinueOnAppEnd)
            {
                Log.GetInstance().Close();

                if (_applicationConduit != null && _applicationConduit.ExceptionCaught())
                {
                    _exceptionHandler.Generate(Log2.TraceFileName);
                }
            }
        }
    }
}
