/*
 * Exercises the plug-in through IPFPlugin as its host would, with a fresh plug-in, project path
 * and two-variable collection for each test. Saved builds the ':-:'-separated string kept for a
 * variable, Evaluate sets the project folder and evaluates a variable named QR, and Decode reads
 * the written image back with ZXing. Edit tests answer the dialog and message boxes through
 * Ui.Answer while EditVariable runs; failure tests read GetLastError after the failing call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PFCOMLib;
using QRCodeGenerator;
using Xunit;
using ZXing;

namespace Tests
{
    public class PluginTests : IDisposable
    {
        const int S_OK = 0;
        /// <summary>
        /// 0x80004005 is above int.MaxValue, so the cast needs unchecked to keep its bit pattern as
        /// a negative HRESULT.
        /// </summary>
        const int E_FAIL = unchecked((int)0x80004005);
        /// <summary>
        /// The path ends in '/' so expected file paths are plain concatenations; Dispose deletes
        /// the folder only if it was created.
        /// </summary>
        readonly string project = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        readonly IPFPlugin plugin = new PFPlugin();
        readonly PFVars vars = new PFVars { { "Address", "Line one" + Environment.NewLine + "Line two" }, { "Name", "Ann" } };

        public void Dispose()
        {
            if (Directory.Exists(project))
                Directory.Delete(project, true);
        }

        static string Saved(string variable, string format, string cmyk)
        {
            // Saved("Name", "JPEG", "yes") gives a string that starts "Name:-:JPEG:-:300:-:0.1"
            // and ends ":-:Byte:-:yes".
            return variable + ":-:" + format + ":-:300:-:0.1:-::-:Black:-:White:-:<projectfolder>\\images\\QRCodes\\:-::-::-:Byte:-:" + cmyk;
        }

        string Evaluate(string saved, int expected)
        {
            plugin.SetPageflexContext(true, false, project);
            string value = "";
            Assert.Equal(expected, plugin.EvaluateVariable(vars, "QR", 0, true, saved, false, ref value));
            // Backslashes become '/' so the returned path compares equal to the '/'-separated
            // project path.
            return value.Replace('\\', '/');
        }

        static string Decode(string path)
        {
            using (Bitmap bitmap = new Bitmap(path))
                return new BarcodeReader().Decode(bitmap).Text;
        }

        [Fact]
        public void EvaluateWritesQRCodeJpegIntoProjectImages()
        {
            string path = Evaluate(Saved("Address", "JPEG", "no"), S_OK);

            Assert.Equal(project + "Images/QRCodes/Preview_QR.jpg", path);
            Assert.Equal("Line one\rLine two", Decode(path));
        }

        [Fact]
        public void EvaluateWithoutImageFails()
        {
            // Only the format differs from the passing JPEG test, yet the call must fail with
            // error 1.
            Evaluate(Saved("Address", "PNG", "no"), E_FAIL);

            int number = 0;
            string text = "";
            plugin.GetLastError(ref number, ref text);
            Assert.Equal(1, number);
            Assert.Equal("Barcode creation failed", text);
        }

        [Fact]
        public void EvaluateConvertsToCmyk()
        {
            string path = Evaluate(Saved("Name", "JPEG", "yes"), S_OK);

            Assert.Equal(project + "Images/QRCodes/Preview_QR.jpg", path);
            byte[] jpeg = File.ReadAllBytes(path);
            // The frame header (SOF0 to SOF2) gives the number of components after its length,
            // precision, height and width.
            int sof = 2;
            // Starting after the two-byte start marker, each segment is skipped by its big-endian
            // length, which counts the length bytes but not the marker: a segment of length 16 at
            // offset 2 moves sof to 20.
            while (jpeg[sof + 1] < 0xC0 || jpeg[sof + 1] > 0xC2)
                sof += 2 + (jpeg[sof + 2] << 8 | jpeg[sof + 3]);
            // The count sits 9 bytes past the marker (2 marker, 2 length, 1 precision, 2 height
            // and 2 width bytes), and 4 components is what a CMYK image has.
            Assert.Equal(4, jpeg[sof + 9]);
        }

        [Fact]
        public void EvaluateReportsFailedCmykConversion()
        {
            // convert fails without its output profile
            string profile = Path.Combine(((PFPlugin)plugin).AssemblyDirectory, "USWebCoatedSWOP.icc");
            // The profile is moved back in finally so later tests still find it.
            File.Move(profile, profile + ".away");
            try
            {
                Evaluate(Saved("Name", "JPEG", "yes"), E_FAIL);
            }
            finally
            {
                File.Move(profile + ".away", profile);
            }

            int number = 0;
            string text = "";
            plugin.GetLastError(ref number, ref text);
            Assert.Equal("CMYK conversion failed", text);
        }

        [Fact]
        public void TitleIsPluginName()
        {
            string title = "";
            Assert.Equal(S_OK, plugin.GetTitle(ref title));
            Assert.Equal("QRCodeGenerator", title);
        }

        [Fact]
        public void SetupSaysNoSetupNeeded()
        {
            string message = null;
            // The message box is read and closed so that SetupPlugin can return.
            Ui.Answer(form => { message = Ui.MessageText(form); form.Close(); }, () => plugin.SetupPlugin());
            Assert.Equal("Plug-in requires no setup", message);
        }

        /// <summary>EditVariable as Pageflex calls it, with the dialog answered by answer.</summary>
        string Edit(string saved, Action<EditVariableDialog> answer)
        {
            string message = null;
            Ui.Answer(form =>
            {
                if (form is EditVariableDialog)
                    answer((EditVariableDialog)form);
                else
                {
                    message = Ui.MessageText(form);
                    form.Close();
                }
            }, () => Assert.Equal(S_OK, plugin.EditVariable(vars, "QR", 0, true, ref saved)));
            // Only the last message box text is kept, joined to the saved string by '|'; with no
            // message the saved string alone comes back.
            return message == null ? saved : message + "|" + saved;
        }

        /// <summary>
        /// An RGB triple, a colour name that is not a known colour, Numeric mode and a fixed folder
        /// must all survive loading into the dialog and OK unchanged.
        /// </summary>
        [Theory]
        [InlineData("Name:-:JPEG:-:600:-:0.2:-::-:0, 0, 150:-:Yellow:-:/tmp/codes/:-::-::-:Numeric:-:no")]
        [InlineData("Name:-:JPEG:-:300:-:0.1:-::-:Blurple:-:White:-:/tmp/codes/:-::-::-:Byte:-:no")]
        public void EditRestoresSavedStringAndOkHandsItBack(string saved)
        {
            object[] listed = null;

            string edited = Edit(saved, dialog =>
            {
                listed = Ui.Find<ComboBox>(dialog, "comboProjectVariables").Items.Cast<object>().ToArray();
                Ui.Find<Button>(dialog, "ok").PerformClick();
            });

            Assert.Equal(new object[] { "Address", "Name" }, listed);
            Assert.Equal(saved, edited);
        }

        /// <summary>
        /// An empty string and "[]" are both treated as a new variable, which takes the defaults
        /// seen in the expected string.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("[]")]
        public void EditNewVariableGivesStringThatEvaluates(string saved)
        {
            string edited = Edit(saved, dialog =>
            {
                Ui.Find<ComboBox>(dialog, "comboProjectVariables").Text = "Address";
                Ui.Find<TextBox>(dialog, "OutputSize").Text = "0.1";
                Ui.Find<Button>(dialog, "ok").PerformClick();
            });

            Assert.Equal("Address:-:JPEG:-:300:-:0.1:-::-:Black:-:White:-:<projectfolder>\\images\\QRCodes\\:-::-::-:Byte:-:yes", edited);
            // The string that the dialog produced must also evaluate to an image file.
            Assert.True(File.Exists(Evaluate(edited, S_OK)));
        }

        [Fact]
        public void EditBrowseGivesChosenFolderToSaveInto()
        {
            string saved = Saved("Name", "JPEG", "no");
            Ui.Answer(form =>
            {
                if (form is EditVariableDialog)
                {
                    Ui.Find<Button>(form, "btn_folderBrowser").PerformClick();
                    Ui.Find<Button>(form, "ok").PerformClick();
                    return;
                }
                // Reached for the second window, the folder picker opened by the browse click;
                // that click returns only after the picker's OK, so the dialog's OK then runs.
                TreeView tree = form.Controls.OfType<TreeView>().First();
                // The picker's tree starts at My Computer, which holds the home folder as Personal.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(node => node.Text == "Personal");
                ((Button)form.AcceptButton).PerformClick();
            }, () => plugin.EditVariable(vars, "QR", 0, true, ref saved));

            // The chosen folder is stored with a trailing '/' as a field of its own.
            Assert.Contains(":-:" + Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/:-:", saved);
        }

        [Fact]
        public void EditCancelKeepsOldString()
        {
            string saved = Saved("Address", "JPEG", "no");
            Assert.Equal(saved, Edit(saved, dialog =>
            {
                Ui.Find<TextBox>(dialog, "Resolution").Text = "72";
                Ui.Find<Button>(dialog, "cancel").PerformClick();
            }));
        }

        [Fact]
        public void EditOkWithoutVariableWarnsAndSavesEmptyFirstField()
        {
            string edited = Edit("", dialog => Ui.Find<Button>(dialog, "ok").PerformClick());

            // The warning comes first, then the string that is saved anyway with an empty variable
            // field.
            Assert.StartsWith("You need to select a variable to read from|:-:JPEG:-:300:-:", edited);
        }
    }
}
