/*
 * Drives the installer form through its controls as a user would, with a fresh shown form and a
 * fresh temporary folder for each test, both removed in Dispose. Install types a path into the
 * path box, clicks install and returns the whole feedback text, which still holds every earlier
 * message, so checks use Contains or EndsWith. The tests change machine-wide state: they expect an
 * administrator on a 32 bit OS, rewrite the plug-in's value under the local machine registry, and
 * swap the PluginConfig.xml beside the test binaries, restoring it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using PageflexPluginInstaller;
using Xunit;

namespace Tests
{
    public class InstallerTests : IDisposable
    {
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        readonly Form1 form = new Form1();

        public InstallerTests()
        {
            // The startup test reads the feedback without clicking anything, so the form is shown
            // before any test body runs.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
        }

        string Feedback
        {
            get { return Ui.Find<TextBox>(form, "feedbackBox").Text; }
        }

        string Install(string path)
        {
            Ui.Find<TextBox>(form, "txtInstallPath").Text = path;
            Ui.Find<Button>(form, "btnInstall").PerformClick();
            return Feedback;
        }

        [Fact]
        public void StartupReportsAdministratorAndBits()
        {
            Assert.Contains("You appear to be an Administrator. Good.", Feedback);
            Assert.Contains("This appears to be a 32 bit OS.", Feedback);
        }

        [Fact]
        public void BrowsePutsChosenFolderInPathBox()
        {
            Ui.Answer(dialog =>
            {
                // The picker's tree starts at the desktop; its first child is the home folder.
                TreeView tree = dialog.Controls.OfType<TreeView>().First();
                // This selects the home folder, the path that the assertion below expects in the
                // path box.
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                ((Button)dialog.AcceptButton).PerformClick();
            }, () => Ui.Find<Button>(form, "btnInstallPath").PerformClick());

            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Ui.Find<TextBox>(form, "txtInstallPath").Text);
        }

        [Fact]
        public void InstallCopiesRegistersAndRecordsPlugin()
        {
            // The value is removed first so the check below sees only what this install wrote;
            // passing false makes an absent value no error.
            using (RegistryKey plugins = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Pageflex\Plugins", true))
                plugins.DeleteValue("QRCodeGenerator", false);

            string feedback = Install(folder);

            string plugin = Path.Combine(folder, "QRCodeGenerator");
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(Application.StartupPath, "PluginConfig.xml"));
            foreach (XmlNode file in config.GetElementsByTagName("File"))
                Assert.True(File.Exists(Path.Combine(plugin, file.InnerText)), file.InnerText);
            Assert.True(File.Exists(Path.Combine(plugin, "QRCodeGenerator.tlb")));
            Assert.Contains("Successfully registered assembly QRCodeGenerator.", feedback);
            Assert.Contains("Successfully creating Pageflex registry key for QRCodeGenerator.", feedback);
            // For a folder C:\T the expected value is
            // TLB=C:\T\QRCodeGenerator\QRCodeGenerator.tlb.
            Assert.Equal(string.Format(@"TLB={0}\QRCodeGenerator.tlb", plugin),
                Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Pageflex\Plugins").GetValue("QRCodeGenerator"));
        }

        [Fact]
        public void InstallReportsFailedRegistration()
        {
            // A config that lists no files: RegAsm finds no dll to register
            string config = Path.Combine(Application.StartupPath, "PluginConfig.xml");
            // The real config is moved aside and put back in finally, even when the assertion
            // fails.
            File.Move(config, config + ".full");
            try
            {
                File.WriteAllText(config, "<Plugin><PluginName>QRCodeGenerator</PluginName><registerName>QRCodeGenerator</registerName></Plugin>");
                Assert.Contains("ERROR: failed registering assembly QRCodeGenerator.", Install(folder));
            }
            finally
            {
                File.Delete(config);
                File.Move(config + ".full", config);
            }
        }

        [Fact]
        public void InstallRefusesMissingPathsAndExistingPlugin()
        {
            Assert.EndsWith("ERROR: You must supply an install path.", Install(""));
            Assert.EndsWith("ERROR: Install path specified must exist.", Install(Path.Combine(folder, "missing")));

            // A plug-in folder that already exists must stop the install before anything is copied
            // into it.
            string plugin = Directory.CreateDirectory(Path.Combine(folder, "QRCodeGenerator")).FullName;
            Assert.Contains("Directory " + plugin + " already exists.", Install(folder));
            Assert.Empty(Directory.GetFileSystemEntries(plugin));
        }
    }
}
