/*
 * Installs a plugin from the folder the program runs in into a folder the user picks. On load, the
 * form reports whether the user is an administrator and whether the OS looks 64-bit, and it fills
 * in the install path when one of two known folders exists. The Install click reads
 * PluginConfig.xml from beside the executable, creates a folder named by its PluginName element,
 * copies each listed File and Directory into it, then runs RegAsm on the registerName assembly.
 * Finally it writes a value under the plugins registry key, using the Wow6432Node branch when that
 * node exists. All progress and errors are appended to the read-only feedback box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Security.Principal;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Drawing.Text;

namespace PageflexPluginInstaller
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Added before each new message so that the feedback box shows one message per line.
        /// </summary>
        string rtn = Environment.NewLine;
        public Form1()
        {
            InitializeComponent();
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            bool isAdmin = false;
            isAdmin = IsAnAdministrator();

            // The result is only reported: nothing here or in the Install handler checks it again,
            // so a non-administrator can still press Install.
            if (!isAdmin)
            {
                feedbackBox.Text = "You do not appear to be an Administrator. Please close the application and log on as an Administrator.";

            }
            else
            {
                feedbackBox.Text = "You appear to be an Administrator. Good.";
            }

            bool is64Bit = false;
            // Uses the same registry probe that later chooses between the Wow6432Node and plain
            // plugin keys.
            is64Bit = Is64BitWin();

            if (!is64Bit)
            {
                feedbackBox.Text += rtn + "This appears to be a 32 bit OS.";


            }
            else
            {
                feedbackBox.Text += rtn + "This appears to be a 64 bit OS.";
                
            }
            // The deeper folder is preferred; if neither exists, the path box stays empty and the
            // user must browse for a folder or type one.
            if(Directory.Exists(@"C:\Pageflex\ContentSourcePlugins")){
                txtInstallPath.Text = @"C:\Pageflex\ContentSourcePlugins";
            }else{
                if(Directory.Exists(@"C:\Pageflex"))
                {
                    txtInstallPath.Text = @"C:\Pageflex";
                }
            }
            // Moving the caret to the end and scrolling keeps the latest message visible in the
            // multiline box.
            this.feedbackBox.SelectionStart = this.feedbackBox.Text.Length;
            this.feedbackBox.ScrollToCaret();
        }
        private static bool IsAnAdministrator()
        {
            // Checks the user running this process against the built-in Administrators group.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private static bool Is64BitWin()
        {

                // The presence of the Wow6432Node key under HKLM is taken as the sign of a 64-bit
                // OS; the key is opened only to test for it and is closed at once.
                RegistryKey sKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node");
                if (sKey != null)
                {
                    sKey.Close();
                    return true;
                }
                else
                {
                    return false;
                }
            


        }
        private void btnInstallPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            // Cancelling the dialog leaves the current path unchanged.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtInstallPath.Text = folderBrowserDialog.SelectedPath;
            }
            
        }

        private void btnInstall_Click_1(object sender, EventArgs e)
        {
            int fileCount = 0;
            int dirCount = 0;
             int totalcount = 0;

            //validate our Install Directory
            if (String.IsNullOrEmpty(txtInstallPath.Text))
            {
                // Both an empty box and a missing folder stop the install before anything is read
                // or written.
                feedbackBox.Text += rtn + "ERROR: You must supply an install path.";
                return;
            }
            if(!Directory.Exists(txtInstallPath.Text))
            {
                
                 feedbackBox.Text += rtn + "ERROR: Install path specified must exist.";
                 return;
            }
            else{
                feedbackBox.Text += rtn + "Install path is OK";  
            }


            // The config file is read from the installer's own folder, not the working directory,
            // and so are the files and folders it lists.
            string configpath = Path.Combine(Application.StartupPath, "PluginConfig.xml");
            string pluginName = null;
            string assemblyName = null;

            FileStream fileStream = new FileStream(configpath, FileMode.Open, FileAccess.Read);
            XmlDocument srcDoc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities while loading.
            srcDoc.XmlResolver = null;
            try
            {
                srcDoc.Load(fileStream);
            }
            finally
            {
                // The document is read whole, so the stream is not needed past this point.
                fileStream.Close();
            }

            // Only the first PluginName and registerName elements are used; if either is absent,
            // its variable stays null.
            if (srcDoc.GetElementsByTagName("PluginName")[0] != null)
                pluginName = srcDoc.GetElementsByTagName("PluginName")[0].InnerText;

            if (srcDoc.GetElementsByTagName("registerName")[0] != null)
                assemblyName = srcDoc.GetElementsByTagName("registerName")[0].InnerText;

            //Assume the directory has not been previously deployed

            string destpath = Path.Combine(txtInstallPath.Text, pluginName);

            //Create the directory 
            if (!Directory.Exists(destpath))
             {
                    Directory.CreateDirectory(destpath);
             }
             else
             {
                // An existing plugin folder stops the install before any copying, so files already
                // in place are not overwritten.
                feedbackBox.Text += rtn + string.Format("Directory {0} already exists. We cannot replace the files if they are in use. Please close Studio\\Server and move or rename the directory.", destpath);
                fileStream.Close();
                return;
             }
                //Copy the files from the installer into the destination directory
            List<string> filesEnumed = new List<string>();

            // Names are collected and logged as "Copying" before any copy runs, so the log lists
            // every entry even if a later copy throws.
            foreach (XmlNode node in srcDoc.GetElementsByTagName("File"))
            {
                filesEnumed.Add(node.InnerText);
                feedbackBox.Text += rtn + string.Format("Copying file {0}.", node.InnerText);
            }
            totalcount = filesEnumed.Count;

            foreach (string file in filesEnumed)
            {

                // Each entry is resolved against both the installer folder and the new plugin
                // folder, so its relative layout is kept.
                string src = System.IO.Path.Combine(Application.StartupPath, file);
                string dest = System.IO.Path.Combine(destpath, file);
                // Unlike the directory loop, a failing file copy is not caught and leaves the
                // folder partly filled.
                System.IO.File.Copy(src, dest);                
            }


            //Copy the directories from the installer into the destination directory
            List<String> dirsEnumed = new List<string>();

            foreach (XmlNode node in srcDoc.GetElementsByTagName("Directory"))
            {
                dirsEnumed.Add(node.InnerText);
                feedbackBox.Text += rtn + string.Format("Copying directory {0}.", node.InnerText);
            }
            totalcount += dirsEnumed.Count;
        
            foreach (string dir in dirsEnumed)
            {
                string sourceDir = System.IO.Path.Combine(Application.StartupPath, dir);
                string destDir = System.IO.Path.Combine(destpath, dir);
                try
                {
                // A failure in any directory copy is shown and ends the install, so registration
                // never runs; folders already copied stay in place.
                CopyFolder(sourceDir, destDir);
                }
                catch(Exception myE)
                {
                    feedbackBox.Text += rtn + myE.Message;
                    fileStream.Close();
                    return;
                }

            }
       
            fileStream.Close();
            //Register the dll

            bool isRegistered = false;
            string regMessage = null;

            // Runs only after all copying, so that RegAsm finds the DLL in the new plugin folder.
            // The registry step below runs whether or not registration succeeded.
            isRegistered = registerDLL(destpath, assemblyName, out regMessage);
            if(!isRegistered)
            {
                feedbackBox.Text += rtn + string.Format("ERROR: failed registering assembly {0}.", assemblyName);
            }
            else 
            {
                feedbackBox.Text += rtn + string.Format("Successfully registered assembly {0}.", assemblyName);
            }

            //Check for an existing reg subkey or value
            bool keyExists = false;
            // The stored value has the form TLB=folder\assembly.tlb; for example, assembly MyPlug
            // under D:\Plugins gives TLB=D:\Plugins\MyPlug\MyPlug.tlb.
            string regPath = string.Format(@"TLB={0}\{1}.tlb", destpath, assemblyName);
            // The value is written only when no subkey named after the assembly exists; if one
            // exists, nothing is written and nothing is reported.
            keyExists = doesRegKeyExist(assemblyName, Is64BitWin());
            if (!keyExists)
            {
                bool success = false;
                success = setRegValue(assemblyName, Is64BitWin(), regPath);

                if (!success)
                {
                    feedbackBox.Text += rtn + string.Format("ERROR: failed creating Pageflex registry key for{0}.", assemblyName);
                }
                else
                {
                    feedbackBox.Text += rtn + string.Format("Successfully creating Pageflex registry key for {0}.", assemblyName);
                }
            }

            this.feedbackBox.SelectionStart = this.feedbackBox.Text.Length;
            this.feedbackBox.ScrollToCaret();
        }
        private static bool registerDLL(string dllPath, string assemblyName, out string response)
        {

            try
            {
                // Double quotes are removed because the name is placed inside quoted arguments; a
                // null name becomes an empty string.
                string safeName = (assemblyName ?? string.Empty).Replace("\"", string.Empty);
                // /s silences RegAsm, /TLB exports a type library and /codebase records the DLL's
                // location; for example, MyPlug gives MyPlug.tlb and MyPlug.dll, both relative to
                // the working directory.
                string arguments = string.Format("/s \"/TLB:{0}.tlb\" /codebase \"{0}.dll\"", safeName);
                                
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                // The working directory is the plugin folder, which makes the relative .tlb and
                // .dll names resolve there.
                process.StartInfo.WorkingDirectory = dllPath;
               
                // The same fixed RegAsm path in the 32-bit Framework folder is used on both 32-bit
                // and 64-bit systems.
                process.StartInfo.FileName = @"C:\Windows\Microsoft.NET\Framework\v2.0.50727\RegAsm.exe";
                process.StartInfo.Arguments = arguments;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                                
                process.Start();
                process.WaitForExit();
                // Output can be read only because it was redirected above; it is read after the
                // process has exited.
                response = process.StandardOutput.ReadToEnd();
                // RegAsm exits with 0 only when the assembly was registered.
                int exitCode = process.ExitCode;
                process.Close();
                
                return exitCode == 0;
            }
            catch (Exception myE)
            {
                // A failure such as RegAsm not starting is returned as false, with the exception
                // message as the response.
                response = myE.Message;
                return false;
            }


        }
        /// <summary>
        /// Looks for a subkey named after the plugin under HKLM, in the Wow6432Node branch when
        /// is64bit is true, matching where setRegValue writes.
        /// </summary>
        private static bool doesRegKeyExist(string keyName, bool is64bit)
        {
            string baseRegPath = null;

            if(is64bit)
            {
                baseRegPath = string.Format(@"SOFTWARE\Wow6432Node\Pageflex\Plugins\{0}", keyName);

            }
            else
            {
                baseRegPath = string.Format(@"SOFTWARE\Pageflex\Plugins\{0}", keyName);
            }


            RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(baseRegPath);
            if (regKey != null)
            {
                regKey.Close();
                return true;
            }else
            { 
                return false; 
            }
        }

        /// <summary>
        /// Opens the plugins key for writing and stores path as a string value named keyName. If
        /// the key is missing, regKey stays null, and the resulting exception is caught like any
        /// other and gives false.
        /// </summary>
        private static bool setRegValue(string keyName, bool is64bit, string path)
        {
            RegistryKey regKey = null;
            if (is64bit)
            {
                 regKey = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Wow6432Node\Pageflex\Plugins", true);
                
                     
            }
            else
            {
                regKey = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Pageflex\Plugins", true);
                     

            }
            try
            {
                regKey.SetValue(keyName, path);
                regKey.Close();
             }
            catch (Exception )
            {
                return false;
            }
            return true;
            
        }
        /// <summary>
        /// Recursively copies every file and subfolder, creating destination folders as needed.
        /// File.Copy does not overwrite, so a file already at the destination throws and stops the
        /// copy partway.
        /// </summary>
        public static void CopyFolder(string sourceFolder, string destFolder)
        {
            if (!Directory.Exists(destFolder))
                Directory.CreateDirectory(destFolder);           
   
            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = Path.Combine(destFolder, name);
                File.Copy(file, dest);
            }
            // Subfolders are copied after the files, depth first, with each recursion rebuilding
            // the same relative name under destFolder.
            string[] folders = Directory.GetDirectories(sourceFolder);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = Path.Combine(destFolder, name);
                CopyFolder(folder, dest);
            }
        }
    }
}
