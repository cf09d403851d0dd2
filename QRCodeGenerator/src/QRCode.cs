/*
 * Turns the value of a host variable into a QR code JPEG and returns the image path as that
 * variable's value, through the IPFPlugin COM interface. The host first calls SetPageflexContext,
 * which records the project directory used later for the default save folder. EditVariable stores
 * a settings string built by a dialog. EvaluateVariable splits that string with
 * utils.tokenizeString and passes the fields to the QR constructor, which renders and saves the
 * image; it then checks that the file exists, optionally converts it to CMYK and reports the path.
 * Failures set an error number and text, which GetLastError returns after an E_FAIL result.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PFCOMLib;
using System.Collections;
using IDAutomation.Windows.Forms.QRCodeBarcode;
using System.Globalization;

namespace QRCodeGenerator
{
    [GuidAttribute("0F22B2BF-6B45-4533-8F7A-EF2BCABD939D")]
    public class PFPlugin : IPFPlugin
    {
        #region Variables
        private const int S_OK = 0;
        /// <summary>
        /// 0x80004005 is the standard HRESULT E_FAIL; unchecked lets a value above int.MaxValue be
        /// stored as a negative int.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);
        /// <summary>
        /// Every interface method except GetLastError clears this and lastErrorNum first, so they
        /// describe only the most recent call.
        /// </summary>
        private string lastErrorString = "";
        private const string pluginTitle = "QRCodeGenerator";
        private int lastErrorNum;

        private bool bEvaluatingVariables, bInvokedByServer;
        private string projectDirectory = "";
        public static string projPath;
        /// <summary>
        /// Computed when each instance is created, from whatever projPath holds at that moment;
        /// with projPath null the concatenation yields just the relative "Images\QRCodes\" part.
        /// </summary>
        private string QRImagePath = projPath + "Images\\QRCodes\\";
        utils Utils = new utils();
        #endregion

        #region IPFPlugin Members

        /// <summary>
        /// Must run before EvaluateVariable for the default save folder to resolve, since
        /// projectDirectory starts empty.
        /// </summary>
        public int SetPageflexContext(bool bRunTime, bool bServer, string projectDir)
        {
            lastErrorNum = 0;
            lastErrorString = "";

            bEvaluatingVariables = bRunTime;
            bInvokedByServer = bServer;
            projectDirectory = projectDir;
            return S_OK;
        }
        #endregion

        #region IPFPlugin Members

        public int GetTitle(ref string title)
        {
            lastErrorNum = 0;
            lastErrorString = "";
            title = pluginTitle;


            return S_OK;
        }
        #endregion


        #region IPFPlugin Members

        /// <summary>
        /// The dialog gets the host's variables and the current settings to prefill itself; only an
        /// OK result replaces pluginPrivateData, so cancelling keeps the previous settings.
        /// </summary>
        public int EditVariable(object pdspVars, string variableName, int kind, bool bFile, ref string pluginPrivateData)
        {
            lastErrorNum = 0;
            lastErrorString = "";

            EditVariableDialog ev = new EditVariableDialog();
            ev.variablesCollection = (IPFVars)pdspVars;
            ev.variableToEdit = variableName;
            ev.previousSavedString = pluginPrivateData;
            if (DialogResult.OK == ev.ShowDialog())
            {
                pluginPrivateData = ev.finalSavedString;
            }

            return S_OK;
        }

        #endregion


        #region IPFPlugin Members

        public int EvaluateVariable(object pdspVars, string variableName, int kind, bool bFile, string pluginPrivateData, bool bLowRes, ref string variableValue)
        {
            lastErrorNum = 0;
            lastErrorString = "";

            // The first settings field names a variable whose current value, looked up below, is
            // the text to encode; the other fields are used literally.
            IPFVars cpfVars = (IPFVars)pdspVars;

            // This expects at least 12 ":-:"-separated fields in the fixed order read below. Fewer
            // fields throw before any image is made.
            string[] strTokens = Utils.tokenizeString(":-:", pluginPrivateData);

            // Set each of these to the appropriate variables
            string VariabletoTest = cpfVars.LookUpValue(strTokens[0]);
            string OutputFomat = strTokens[1];
            string Resolution = strTokens[2];
            string OutputSize = strTokens[3];
            string Outputsuffix = strTokens[4];
            string ForegroundColor = strTokens[5];
            string BackgroundColor = strTokens[6];
            string SavePath = strTokens[7];
            string ForegroundCustomColors = strTokens[8];
            string BackgroundCustomColors = strTokens[9];
            string strEncoding = strTokens[10];
            string CMYKFlag = strTokens[11];
            string jobName = cpfVars.LookUpValue("_sys_JobName");
            string strProductionLevel = cpfVars.LookUpValue("_sys_ProductionLevel");
            string transactionID = cpfVars.LookUpValue("_sys_TransactionID");

            //create a new guid 
            string guidID = Guid.NewGuid().ToString();


            // Generate file name including the variable name to keep the images unique when all are in one folder
            if (String.IsNullOrEmpty(transactionID))
            {
                // Without a transaction ID no GUID is added, so repeated evaluations of the same
                // variable write to the same file name and overwrite it.
                transactionID = "Preview_" + variableName.ToString();
            }
            else
            {
                // For example, ID "T42" and variable "Logo" give "T42_Logo_" followed by a fresh
                // GUID, so every evaluation writes a new file.
                transactionID = transactionID.ToString() + "_" + variableName.ToString() + "_" + guidID;
            }

            //If the projectfolder vaiable was not picked use the default path
            string strSavePath = "";
            // The comparison is exact and case-sensitive; any other path is used as given, is not
            // created, and is joined directly to the file name, so it must end with a separator.
            if (SavePath != "<projectfolder>\\images\\QRCodes\\")
            {
                strSavePath = SavePath;
            }
            else
            {
                // Joined without a separator, so the folder becomes projectDirectory followed
                // directly by QRImagePath.
                strSavePath = projectDirectory + QRImagePath;

                //If the specified folder does not exist, create it
                bool bExists = System.IO.Directory.Exists(strSavePath);
                if (!bExists)
                {
                    System.IO.Directory.CreateDirectory(strSavePath);
                }
            }

            // Create the QR code image
            new QR(VariabletoTest, OutputFomat, Resolution, OutputSize, Outputsuffix, ForegroundColor, BackgroundColor, strSavePath, transactionID, transactionID, strEncoding);

            // Return the file name with the extension of the output format
            String Type = "";
            // Only JPEG yields an extension; for any other format QR saves nothing and Type stays
            // empty, so the existence check below fails and E_FAIL is returned.
            if (OutputFomat == "JPEG")
            {
                Type = "jpg";
            }

            // Must match the name QR writes, SavePath + currentDocument + ".jpg", where
            // transactionID was passed as currentDocument.
            string outputFile = strSavePath + transactionID + "." + Type;

            //Check to see if the file was created
            if (!System.IO.File.Exists(outputFile))
            {
                lastErrorNum = 1;
                lastErrorString = "Barcode creation failed";
                return E_FAIL;
            }

            //check to see if CMYK conversion is required
            if (CMYKFlag == "yes")
            {
                IMUtils IMTools = new IMUtils();
                // Finds the plug-in assembly's folder with the same steps as AssemblyDirectory and
                // passes it to the converter, whose boolean result decides success.
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                string currDir = System.IO.Path.GetDirectoryName(path);
                bool convertCMYK = IMTools.convertCMYK(outputFile, currDir);

                if (!convertCMYK)
                {
                    lastErrorNum = 1;
                    lastErrorString = "CMYK conversion failed";
                    return E_FAIL;
                }
            }

            // The value handed back to the host is the same path that was checked above.
            variableValue = strSavePath + transactionID + "." + Type;
            return S_OK;
        }



        #endregion

        #region IPFPlugin Members

        /// <summary>
        /// Only reads the stored error and does not clear it, so repeated calls return the same
        /// values until another method runs.
        /// </summary>
        public int GetLastError(ref int errorNum, ref string errorString)
        {
            errorNum = lastErrorNum;
            errorString = lastErrorString;

            return S_OK;
        }
        #endregion
        #region IPFPlugin Members

        public int SetupPlugin()
        {
            //No customization at this time
            lastErrorNum = 0;
            lastErrorString = "";
            // A modal message box, so the call blocks until the user dismisses it.
            System.Windows.Forms.MessageBox.Show("Plug-in requires no setup", pluginTitle);
            return S_OK;
        }

        #endregion

        /// <summary>
        /// CodeBase is a file URI; UriBuilder.Path keeps escapes such as %20, which
        /// UnescapeDataString turns back into characters before GetDirectoryName drops the file
        /// name.
        /// </summary>
        public string AssemblyDirectory
        {
            get
            {
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }
    }

    class utils
    {
        //Take an input with ":-:" as the delimiter and split it into individual pieces
        public string[] tokenizeString(string splitter, string origString)
        {
            ArrayList alTokens = new ArrayList();

            int pos = 0;

            // Each of the first ten steps takes the text before the next delimiter, then drops it
            // plus three characters, the length of ":-:": "a:-:b:-:c" yields "a" and leaves
            // "b:-:c". A missing delimiter gives pos -1, and Substring(0, -1) throws
            // ArgumentOutOfRangeException.
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            alTokens.Add(origString.Substring(0, pos));

            // The first ten tokens are taken unconditionally. From here on, an eleventh delimiter
            // is optional: "a:-:...:-:k" gives 11 tokens, "a:-:...:-:k:-:l" gives 12, and a
            // further ":-:m" stays in the twelfth, as "l:-:m".
            origString = origString.Substring(pos + 3);
            pos = origString.IndexOf(splitter);
            if (pos != -1)
            {
                alTokens.Add(origString.Substring(0, pos));
            }
            pos = origString.IndexOf(splitter);
            if (pos != -1)
            {
                origString = origString.Substring(pos + 3);
            }
            alTokens.Add(origString);

            // Yields 11 or 12 strings; empty fields between adjacent delimiters come out as empty
            // strings.
            return (string[])alTokens.ToArray(typeof(string));
        }
    }

    // Class to do the actual creation of the QR Code
    class QR
    {
        /// <summary>
        /// Renders and saves the image entirely inside the constructor; transactionID is not read
        /// here, and currentDocument supplies the file name.
        /// </summary>
        public QR(string VariableToLookAt, string OutputFomat, string Resolution, string OutputSize, string Outputsuffix, string ForegroundColor, string BackgroundColor, string SavePath, string transactionID, string currentDocument, string strEncoding)
        {
            QRCodeBarcode Bc = null;
            try
            {
                // Fixes parsing and formatting to en-US so "2.5" parses and prints with a dot; the
                // change stays on the calling thread after this returns.
                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
                Bc = new QRCodeBarcode();
                ColorConverter oColorConvert = new ColorConverter();

                Bc.ForeColor = Color.Black;
                Bc.BackColor = Color.White;

                // ConvertFromInvariantString accepts names such as "Red" and hex such as
                // "#FF0000"; unrecognized text throws into the catch below, and these values
                // replace the defaults just set.
                Bc.ForeColor = (Color)oColorConvert.ConvertFromInvariantString(ForegroundColor);
                Bc.BackColor = (Color)oColorConvert.ConvertFromInvariantString(BackgroundColor);

                Bc.DataToEncode = VariableToLookAt;
                Bc.Resolution = QRCodeBarcode.Resolutions.Custom;
                // int.Parse throws on anything but an integer, which also ends in the catch.
                Bc.ResolutionCustomDPI = int.Parse(Resolution);
                Bc.AutoSize = false;
                Bc.ApplyTilde = true;

                // An unrecognized or empty encoding falls back to Byte, the same as "Byte".
                if (strEncoding == "Byte")
                {
                    Bc.EncodingMode = QRCodeBarcode.EncodingModes.Byte;
                }
                else if (strEncoding == "Alphanumeric")
                {
                    Bc.EncodingMode = QRCodeBarcode.EncodingModes.Alphanumeric;
                }
                else if (strEncoding == "Numeric")
                {
                    Bc.EncodingMode = QRCodeBarcode.EncodingModes.Numeric;
                }
                else
                {
                    Bc.EncodingMode = QRCodeBarcode.EncodingModes.Byte;
                }

                //Get rid of any new lines since these encode other characters in the font used
                VariableToLookAt = VariableToLookAt.Replace(System.Environment.NewLine, "~d013");
                // Both line breaks and the literal "<ret>" marker become the tilde escape "~d013",
                // which the encoder interprets because ApplyTilde is set; DataToEncode is assigned
                // again so the replaced text is what gets encoded.
                VariableToLookAt = VariableToLookAt.Replace("<ret>", "~d013");
                Bc.DataToEncode = VariableToLookAt;

                double OutputSizeValue = double.Parse(OutputSize);
                // For example, an OutputSize of "10" becomes 2.54 and, under the en-US culture,
                // the string "2.54".
                double CMvalue = OutputSizeValue * .254;
                Bc.XDimensionCM = CMvalue.ToString();

                // Any other format saves no file and raises no error here; the caller detects this
                // by the file being missing.
                if (OutputFomat == "JPEG")
                {
                    Bc.SaveImageAs(SavePath + currentDocument + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                }

                
                Bc.Dispose();
            }
            catch (Exception e)
            {
                // Bc is still null if the failure happened before the barcode object was created.
                if (Bc != null)
                    Bc.Dispose();
                // The original message goes only to the Windows event log under source
                // "QRCodePlugin" with ID 9996; callers see just the fixed message of the new
                // exception.
                System.Diagnostics.EventLog.WriteEntry("QRCodePlugin", e.Message, System.Diagnostics.EventLogEntryType.Error, 9996);
                throw new Exception("QR Code Creation failed");
            }
        }
    }
}
