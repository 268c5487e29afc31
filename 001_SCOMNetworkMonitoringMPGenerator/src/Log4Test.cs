/*
 * Writes plain-text log lines to a file in the application's base directory through one shared
 * static writer. LoggerInitialize opens the writer, LogException and LogDebug write to it, and
 * Close releases it. If opening fails, the writer stays null and every later write is skipped
 * without error.
 */
using System;
using System.IO;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    class Log4Test
    {
        private static readonly string Path = AppDomain.CurrentDomain.BaseDirectory + @"NetMonMPGenerator.txt";
        private static StreamWriter sw = null;
        
        public static void LoggerInitialize()
        {
            try
            {
                // OpenWrite starts at the beginning of an existing file without truncating it, so
                // older text past what this run writes stays in the file.
                FileStream fs = System.IO.File.OpenWrite(Path);
                sw = new StreamWriter(fs);
            }
            catch (Exception) 
            {

            }
        }

        public static void Close()
        {
            if (sw!=null)
            {
                sw.Close();
                sw.Dispose();
            }
        }

        public static void LogException(Exception e)
        {
            if (sw != null)
            {
                // StreamWriter buffers its output, so lines reach the file only when the buffer
                // fills or Close runs.
                sw.WriteLine(e.ToString());
            }
        }

        public static void LogDebug(string str)
        {
            if (sw != null)
            {
                sw.WriteLine(str);
            }
        }
    }
}
