using System;
using System.IO;
using System.Diagnostics;

namespace WebToolUpdateTool
{
    internal class WebToolUpdateTool
    {
        private static void Main(string[] args)
        {
            WriteToLog("LOG ->" + DateTime.Now.ToString() + " : PELLABEX Connect Entered" + Environment.NewLine + " PATH : " + (args.Length > 0 ? args[0] : string.Empty));

            try
            {
                string AutoLaunchPath = args[0];
                if (AutoLaunchPath != string.Empty && File.Exists(AutoLaunchPath))
                {
                    WriteToLog("LOG ->" + DateTime.Now.ToString() + " : PELLABEX Connect Launching" + Environment.NewLine + " PATH : " + AutoLaunchPath);
                    ProcessStartInfo autorunprocess = new ProcessStartInfo();
                    autorunprocess.FileName = AutoLaunchPath;
                    autorunprocess.WindowStyle = ProcessWindowStyle.Hidden;
                    autorunprocess.CreateNoWindow = true;
                    Process.Start(autorunprocess);
                    WriteToLog("LOG ->" + DateTime.Now.ToString() + " : PELLABEX Connect Launched");
                }
            }
            catch (Exception ex)
            {
                WriteToLog("EXCEPTION ->" + DateTime.Now.ToString() + " : " + ex.Message + Environment.NewLine + ex.StackTrace);
            }

            WriteToLog("LOG ->" + DateTime.Now.ToString() + " : PELLABEX Connect Exiting");
        }

        public static void WriteToLog(string msg)
        {
            string pellabexFolder = Path.Combine("C:\\ProgramData", "PELLABEX");
            string connectFolder = Path.Combine("C:\\ProgramData", "PELLABEX", "PELLABEX Connect");
            string logFolder = Path.Combine("C:\\ProgramData", "PELLABEX", "PELLABEX Connect", "Logs");
            if (!Directory.Exists(pellabexFolder))
            {
                Directory.CreateDirectory(pellabexFolder);
                Directory.CreateDirectory(connectFolder);
                Directory.CreateDirectory(logFolder);
            }
            else if (!Directory.Exists(connectFolder))
            {
                Directory.CreateDirectory(connectFolder);
                Directory.CreateDirectory(logFolder);
            }
            else if (!Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }

            using (var fs = new FileStream(Path.Combine(logFolder, "HeadSetup Pro UpdateToolLog.txt"), FileMode.Append, FileAccess.Write))
            {
                StreamWriter sw = new StreamWriter(fs);

                sw.WriteLine(msg);
                sw.WriteLine();
                sw.Close();
            }
        }
    }
}
