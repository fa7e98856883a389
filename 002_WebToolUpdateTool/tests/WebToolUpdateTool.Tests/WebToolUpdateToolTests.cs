using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace WebToolUpdateTool.Tests
{
    public class WebToolUpdateToolTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own empty temp folder
        /// and reads only its own log.
        /// </summary>
        private readonly string workDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        private string Run(string program)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebToolUpdateTool.exe") + "\" \"" + program + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = workDir;
            Process.Start(info).WaitForExit();
            return File.ReadAllText(Path.Combine(workDir, "C:\\ProgramData", "PELLABEX", "PELLABEX Connect", "Logs", "HeadSetup Pro UpdateToolLog.txt"));
        }

        [Fact]
        public void LaunchesTheProgramAndLogsEachStep()
        {
            string script = Path.Combine(workDir, "program.sh");
            string mark = Path.Combine(workDir, "launched");
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + mark + "'\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();

            string log = Run(script);

            // The launched script may finish after the tool exits, so this waits up to 5 s (50 ×
            // 100 ms) for the mark file.
            for (int i = 0; i < 50 && !File.Exists(mark); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(mark));
            Assert.Contains("PELLABEX Connect Entered", log);
            // The path goes on the line after "Launching" and starts with a space.
            Assert.Contains("PELLABEX Connect Launching" + Environment.NewLine + " PATH : " + script, log);
            Assert.Contains("PELLABEX Connect Launched", log);
            Assert.Contains("PELLABEX Connect Exiting", log);
        }

        [Fact]
        public void LaunchesNothingForAMissingPath()
        {
            string log = Run(Path.Combine(workDir, "missing.sh"));

            Assert.Contains("PELLABEX Connect Entered", log);
            Assert.DoesNotContain("Launching", log);
            Assert.Contains("PELLABEX Connect Exiting", log);
        }
    }
}
