using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace NetMonMPGenerator.Tests
{
    /// <summary>
    /// Runs the built generator as a process, as its users do, on input written to a new folder.
    /// </summary>
    internal class Generator
    {
        public const string PackFile = "Test.Pack.xml";

        public string Folder { get; } = Directory.CreateTempSubdirectory("netmonmp").FullName;
        public int ExitCode { get; private set; }
        public string Output { get; private set; }

        /// <summary>The manifest every input uses, then the given devices.</summary>
        public static string Input(string devices)
        {
            return "<Root><Manifest><Id>Test.Pack</Id><Name>Test</Name><Version>1.0.0.0</Version></Manifest>" + devices + "</Root>";
        }

        /// <summary>One switch with the given Monitoring and Components content.</summary>
        public static string Device(string content)
        {
            return Input("<Device Name=\"Dev\"><DeviceDiscovery><SysObjId>1.3.6.1.4.1.1</SysObjId><Type>Switch</Type></DeviceDiscovery>" + content + "</Device>");
        }

        public Generator Run(params string[] args)
        {
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                WorkingDirectory = Folder
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "NetMonMPGenerator.dll"));
            foreach (var arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            using (var process = Process.Start(info))
            {
                Output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                ExitCode = process.ExitCode;
            }
            return this;
        }

        /// <summary>Writes the input as in.xml and runs the generator on it with the options.</summary>
        public Generator Generate(string input, params string[] options)
        {
            File.WriteAllText(Path.Combine(Folder, "in.xml"), input);
            var args = new string[options.Length + 2];
            args[0] = "-I";
            args[1] = "in.xml";
            options.CopyTo(args, 2);
            return Run(args);
        }

        public bool PackWritten
        {
            get { return File.Exists(Path.Combine(Folder, PackFile)); }
        }

        public XmlDocument Pack
        {
            get
            {
                var doc = new XmlDocument();
                doc.Load(Path.Combine(Folder, PackFile));
                return doc;
            }
        }

        /// <summary>Generates a pack that must succeed and returns its root element.</summary>
        public static XmlElement PackOf(string input)
        {
            var run = new Generator().Generate(input);
            if (run.ExitCode != 0)
            {
                throw new Exception("Generation failed: " + run.Output);
            }
            return run.Pack.DocumentElement;
        }
    }
}
