// Example host: does Pageflex's part for the plug-in, and no more. It creates PFPlugin, calls it
// through IPFPlugin and hands it a variable collection filled from the command line.
//   PageflexHost.exe setup
//   PageflexHost.exe edit <variable> <data-file> <name>=<value>...
//   PageflexHost.exe evaluate <project-folder> <variable> <data-file> <name>=<value>...
using System;
using System.IO;
using PFCOMLib;
using QRCodeGenerator;

namespace PageflexHost
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // The plug-in is reached only through IPFPlugin, as a host reaches it.
            IPFPlugin plugin = new PFPlugin();
            // A ref argument must be assigned before the call, so the title starts as an empty
            // string.
            string title = "";
            plugin.GetTitle(ref title);
            Console.WriteLine(title);

            // No arguments at all falls to the usage message and exit code 2.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "setup":
                    return plugin.SetupPlugin();
                case "edit":
                    // A missing data file starts the edit from an empty saved string; whatever the
                    // plug-in leaves in data is written back, and EditVariable's result is not
                    // checked.
                    string data = File.Exists(args[2]) ? File.ReadAllText(args[2]) : "";
                    plugin.EditVariable(Variables(args, 3), args[1], 0, false, ref data);
                    File.WriteAllText(args[2], data);
                    return 0;
                case "evaluate":
                    // The project folder is handed over before evaluating.
                    plugin.SetPageflexContext(true, false, args[1]);
                    string value = "";
                    // Here the data file must exist; a result of 0 prints the value, and any other
                    // result sends the host to GetLastError and exit code 1.
                    int result = plugin.EvaluateVariable(Variables(args, 4), args[2], 0, false, File.ReadAllText(args[3]), false, ref value);
                    if (result == 0)
                    {
                        Console.WriteLine(value);
                        return 0;
                    }
                    int errorNum = 0;
                    string errorString = "";
                    plugin.GetLastError(ref errorNum, ref errorString);
                    Console.WriteLine("Error {0}: {1}", errorNum, errorString);
                    return 1;
                default:
                    Console.WriteLine("Usage: PageflexHost.exe setup | edit <variable> <data-file> <name>=<value>... | evaluate <project-folder> <variable> <data-file> <name>=<value>...");
                    return 2;
            }
        }

        /// <summary>
        /// Each argument from first on must contain '=' and is split at the first one, so
        /// "Name=a=b" gives name "Name" and value "a=b"; argument order is kept.
        /// </summary>
        static PFVars Variables(string[] args, int first)
        {
            PFVars variables = new PFVars();
            for (int i = first; i < args.Length; i++)
            {
                int equals = args[i].IndexOf('=');
                variables.Add(args[i].Substring(0, equals), args[i].Substring(equals + 1));
            }
            return variables;
        }
    }
}
