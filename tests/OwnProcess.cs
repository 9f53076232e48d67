using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// The tests share one X display with its focus and clipboard, and the process environment (APPDATA),
// so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MagHyst.Tests
{
    /// <summary>
    /// MainForm reads MagHyst.exe, and File > New copies the template, from the folder of the process's
    /// executable, which under the test host is the host's folder. So a job of the program runs in a
    /// process of its own started from the test output folder (a small runner compiled here), on the same
    /// X display; there the test body runs.
    /// </summary>
    internal static class OwnProcess
    {
        private static string Name(Type testClass, string test) => testClass.FullName + "." + test;

        /// <summary>True inside the process that runs this job.</summary>
        public static bool Inside(Type testClass, string test) => Environment.GetEnvironmentVariable("MAGHYST_JOB") == Name(testClass, test);

        /// <summary>Runs the test method in a process of its own and asserts that it passed.</summary>
        public static void Run(Type testClass, string test, int timeoutMilliseconds)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory, runner = Path.Combine(folder, "JobRunner.exe");
            lock (typeof(OwnProcess))
            {
                if (!File.Exists(runner))
                {
                    var options = new System.CodeDom.Compiler.CompilerParameters(new[] { "System.dll" }, runner) { GenerateExecutable = true };
                    var result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(options, @"
                        static class Runner
                        {
                            [System.STAThread]
                            static int Main(string[] args)
                            {
                                System.Type type = System.Reflection.Assembly.LoadFrom(System.AppDomain.CurrentDomain.BaseDirectory + ""MagHyst.Tests.dll"").GetType(args[0]);
                                object tests = System.Activator.CreateInstance(type);
                                try { type.GetMethod(args[1]).Invoke(tests, null); System.Console.WriteLine(""job passed""); return 0; }
                                catch (System.Reflection.TargetInvocationException e) { System.Console.WriteLine(e.InnerException); return 1; }
                                finally { System.IDisposable disposable = tests as System.IDisposable; if (disposable != null) disposable.Dispose(); }
                            }
                        }");
                    Assert.False(result.Errors.HasErrors, string.Join("\n", result.Errors.Cast<System.CodeDom.Compiler.CompilerError>()));
                }
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", "--debug \"" + runner + "\" " + testClass.FullName + " " + test)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MAGHYST_JOB"] = Name(testClass, test);
            using (Process job = Process.Start(start))
            {
                var output = job.StandardOutput.ReadToEndAsync();
                var errors = job.StandardError.ReadToEndAsync();
                bool done = job.WaitForExit(timeoutMilliseconds);
                if (!done)
                    job.Kill();
                job.WaitForExit();
                // Judged by the runner's line, not the exit code: Mono may still fail in a finalizer at exit.
                Assert.True(done && output.Result.Contains("job passed"), test + (done ? "" : " (timed out)") + ":\n" + output.Result + errors.Result);
            }
        }
    }
}
