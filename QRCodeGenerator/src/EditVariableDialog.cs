/*
 * Edits one QR code setting held as a single ":-:"-joined string. Load splits previousSavedString
 * into fields, fills the variable list from the PFCOMLib variables collection, and shows either
 * the saved values or defaults. OK joins the controls back, in the same twelve-field order, into
 * finalSavedString for the caller to read once the dialog closes. The two colour pickers keep
 * their ColorDialog custom colours as sixteen integer lines in hidden text boxes, which travel
 * inside the saved string. They write the chosen colour as a name or "R, G, B" text.
 * variablesCollection must be set before the form loads, since Load calls MoveFirst on it
 * unconditionally.
 */
namespace QRCodeGenerator
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
	using PFCOMLib;

    [System.Runtime.InteropServices.ComVisible(false)]
    public class EditVariableDialog : Form
    {
        public string variableToEdit = "";
		/// <summary>
		/// Walked in Load from MoveFirst through GetVariable and MoveNext to list the project's
		/// variable names.
		/// </summary>
		public IPFVars variablesCollection;
		public string projectVariableName = "";
		/// <summary>
		/// Read only in Load; an empty string or "[]" means no saved setting, so the defaults are
		/// shown.
		/// </summary>
		public string previousSavedString = string.Empty;
		/// <summary>
		/// Written only by ok_Click, so it stays empty if the dialog is cancelled.
		/// </summary>
		public string finalSavedString = string.Empty;

		// Use this class's procedures
		utils Utils = new utils();

        /// <summary>
        /// With DialogResult OK, the form closes after ok_Click runs; AcceptButton also lets Enter
        /// trigger it.
        /// </summary>
        private Button ok;
        private Button cancel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label label3;
        private Label label1;
        private Label label2;
        private Label label4;
        private ComboBox OutputFomat;
        private TextBox Resolution;
        private Label label5;
        private TextBox OutputSize;
        private TextBox ForegroundColor;
        private Button btn_pick_forgroundColor;
        private Label label7;
        private TextBox BackgroundColor;
        private Button btn_pick_backgroundColor;
        private Label label8;
        private TextBox SavingPath;
        private Button btn_folderBrowser;
        private Label label10;
        private ColorDialog colorDialog1;
        private FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// Hidden but still saved as the fifth field, so its text round-trips unchanged.
        /// </summary>
        private ComboBox Outputsuffix;
        private Button btn_clear;
        private Label label6;
        /// <summary>
        /// Sorted, so names appear alphabetically whatever order Load adds them in.
        /// </summary>
        private ComboBox comboProjectVariables;
        /// <summary>
        /// This box and Back_cust_col are hidden stores for the two pickers' custom colours, one
        /// integer per line, saved as the ninth and tenth fields.
        /// </summary>
        private TextBox For_cust_col;
        private TextBox Back_cust_col;
        private Label label9;
        private ComboBox cmbEncoding;
        private Label lblEncoding;
        private CheckBox chkCMYK;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.OutputFomat = new System.Windows.Forms.ComboBox();
            this.Resolution = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.OutputSize = new System.Windows.Forms.TextBox();
            this.ForegroundColor = new System.Windows.Forms.TextBox();
            this.btn_pick_forgroundColor = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.BackgroundColor = new System.Windows.Forms.TextBox();
            this.btn_pick_backgroundColor = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.SavingPath = new System.Windows.Forms.TextBox();
            this.btn_folderBrowser = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.Outputsuffix = new System.Windows.Forms.ComboBox();
            this.btn_clear = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.comboProjectVariables = new System.Windows.Forms.ComboBox();
            this.For_cust_col = new System.Windows.Forms.TextBox();
            this.Back_cust_col = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbEncoding = new System.Windows.Forms.ComboBox();
            this.lblEncoding = new System.Windows.Forms.Label();
            this.chkCMYK = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // ok
            // 
            this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok.Location = new System.Drawing.Point(267, 276);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 0;
            this.ok.Text = "OK";
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.ok_Click);
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(348, 276);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 1;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(25, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "QR Code Text:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(241, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Resolution:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Output Format:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(25, 179);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Image Location:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // OutputFomat
            // 
            this.OutputFomat.FormattingEnabled = true;
            this.OutputFomat.Items.AddRange(new object[] {
            "JPEG"});
            this.OutputFomat.Location = new System.Drawing.Point(128, 51);
            this.OutputFomat.Name = "OutputFomat";
            this.OutputFomat.Size = new System.Drawing.Size(100, 21);
            this.OutputFomat.TabIndex = 10;
            // 
            // Resolution
            // 
            this.Resolution.Location = new System.Drawing.Point(307, 52);
            this.Resolution.Name = "Resolution";
            this.Resolution.Size = new System.Drawing.Size(48, 20);
            this.Resolution.TabIndex = 11;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(25, 89);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Output Size:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // OutputSize
            // 
            this.OutputSize.Location = new System.Drawing.Point(128, 82);
            this.OutputSize.Name = "OutputSize";
            this.OutputSize.Size = new System.Drawing.Size(100, 20);
            this.OutputSize.TabIndex = 14;
            // 
            // ForegroundColor
            // 
            this.ForegroundColor.BackColor = System.Drawing.Color.Black;
            this.ForegroundColor.Location = new System.Drawing.Point(196, 116);
            this.ForegroundColor.Name = "ForegroundColor";
            this.ForegroundColor.Size = new System.Drawing.Size(32, 20);
            this.ForegroundColor.TabIndex = 38;
            // 
            // btn_pick_forgroundColor
            // 
            this.btn_pick_forgroundColor.Location = new System.Drawing.Point(128, 114);
            this.btn_pick_forgroundColor.Name = "btn_pick_forgroundColor";
            this.btn_pick_forgroundColor.Size = new System.Drawing.Size(61, 23);
            this.btn_pick_forgroundColor.TabIndex = 37;
            this.btn_pick_forgroundColor.Text = "Set";
            this.btn_pick_forgroundColor.UseVisualStyleBackColor = true;
            this.btn_pick_forgroundColor.Click += new System.EventHandler(this.btn_pick_forgroundColor_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(25, 119);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(91, 13);
            this.label7.TabIndex = 36;
            this.label7.Text = "Foreground Color:";
            // 
            // BackgroundColor
            // 
            this.BackgroundColor.BackColor = System.Drawing.Color.White;
            this.BackgroundColor.Location = new System.Drawing.Point(196, 146);
            this.BackgroundColor.Name = "BackgroundColor";
            this.BackgroundColor.Size = new System.Drawing.Size(32, 20);
            this.BackgroundColor.TabIndex = 41;
            // 
            // btn_pick_backgroundColor
            // 
            this.btn_pick_backgroundColor.Location = new System.Drawing.Point(128, 144);
            this.btn_pick_backgroundColor.Name = "btn_pick_backgroundColor";
            this.btn_pick_backgroundColor.Size = new System.Drawing.Size(61, 23);
            this.btn_pick_backgroundColor.TabIndex = 40;
            this.btn_pick_backgroundColor.Text = "Set";
            this.btn_pick_backgroundColor.UseVisualStyleBackColor = true;
            this.btn_pick_backgroundColor.Click += new System.EventHandler(this.btn_pick_backgroundColor_Click_1);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(25, 149);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(95, 13);
            this.label8.TabIndex = 39;
            this.label8.Text = "Background Color:";
            // 
            // SavingPath
            // 
            this.SavingPath.Location = new System.Drawing.Point(196, 176);
            this.SavingPath.Name = "SavingPath";
            this.SavingPath.Size = new System.Drawing.Size(173, 20);
            this.SavingPath.TabIndex = 42;
            this.SavingPath.Text = "<projectfolder>\\images\\QRCodes\\";
            // 
            // btn_folderBrowser
            // 
            this.btn_folderBrowser.Location = new System.Drawing.Point(128, 174);
            this.btn_folderBrowser.Name = "btn_folderBrowser";
            this.btn_folderBrowser.Size = new System.Drawing.Size(61, 23);
            this.btn_folderBrowser.TabIndex = 45;
            this.btn_folderBrowser.Text = "Browse…";
            this.btn_folderBrowser.UseVisualStyleBackColor = true;
            this.btn_folderBrowser.Click += new System.EventHandler(this.btn_folderBrowser_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.label10.Location = new System.Drawing.Point(193, 200);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(198, 13);
            this.label10.TabIndex = 47;
            this.label10.Text = "Recommended:  Use default folder path.";
            // 
            // Outputsuffix
            // 
            this.Outputsuffix.FormattingEnabled = true;
            this.Outputsuffix.Items.AddRange(new object[] {
            "Inches",
            "Pixels",
            "Centimetre",
            "Milimetre"});
            this.Outputsuffix.Location = new System.Drawing.Point(344, 82);
            this.Outputsuffix.Name = "Outputsuffix";
            this.Outputsuffix.Size = new System.Drawing.Size(78, 21);
            this.Outputsuffix.TabIndex = 48;
            this.Outputsuffix.Visible = false;
            // 
            // btn_clear
            // 
            this.btn_clear.Location = new System.Drawing.Point(375, 174);
            this.btn_clear.Name = "btn_clear";
            this.btn_clear.Size = new System.Drawing.Size(48, 23);
            this.btn_clear.TabIndex = 49;
            this.btn_clear.Text = "Reset";
            this.btn_clear.UseVisualStyleBackColor = true;
            this.btn_clear.Click += new System.EventHandler(this.btn_clear_Click_1);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(361, 59);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(21, 13);
            this.label6.TabIndex = 50;
            this.label6.Text = "dpi";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboProjectVariables
            // 
            this.comboProjectVariables.FormattingEnabled = true;
            this.comboProjectVariables.Location = new System.Drawing.Point(128, 21);
            this.comboProjectVariables.Name = "comboProjectVariables";
            this.comboProjectVariables.Size = new System.Drawing.Size(295, 21);
            this.comboProjectVariables.Sorted = true;
            this.comboProjectVariables.TabIndex = 51;
            // 
            // For_cust_col
            // 
            this.For_cust_col.Location = new System.Drawing.Point(234, 115);
            this.For_cust_col.Multiline = true;
            this.For_cust_col.Name = "For_cust_col";
            this.For_cust_col.Size = new System.Drawing.Size(189, 22);
            this.For_cust_col.TabIndex = 52;
            this.For_cust_col.Visible = false;
            // 
            // Back_cust_col
            // 
            this.Back_cust_col.Location = new System.Drawing.Point(233, 146);
            this.Back_cust_col.Multiline = true;
            this.Back_cust_col.Name = "Back_cust_col";
            this.Back_cust_col.Size = new System.Drawing.Size(189, 20);
            this.Back_cust_col.TabIndex = 53;
            this.Back_cust_col.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(231, 89);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(126, 13);
            this.label9.TabIndex = 54;
            this.label9.Text = "Inches (width and height)";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cmbEncoding
            // 
            this.cmbEncoding.FormattingEnabled = true;
            this.cmbEncoding.Items.AddRange(new object[] {
            "Byte",
            "Alphanumeric",
            "Numeric"});
            this.cmbEncoding.Location = new System.Drawing.Point(113, 224);
            this.cmbEncoding.Name = "cmbEncoding";
            this.cmbEncoding.Size = new System.Drawing.Size(157, 21);
            this.cmbEncoding.TabIndex = 55;
            // 
            // lblEncoding
            // 
            this.lblEncoding.AutoSize = true;
            this.lblEncoding.Location = new System.Drawing.Point(25, 232);
            this.lblEncoding.Name = "lblEncoding";
            this.lblEncoding.Size = new System.Drawing.Size(82, 13);
            this.lblEncoding.TabIndex = 56;
            this.lblEncoding.Text = "Encoding Mode";
            // 
            // chkCMYK
            // 
            this.chkCMYK.AutoSize = true;
            this.chkCMYK.Checked = true;
            this.chkCMYK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCMYK.Location = new System.Drawing.Point(24, 277);
            this.chkCMYK.Name = "chkCMYK";
            this.chkCMYK.Size = new System.Drawing.Size(114, 17);
            this.chkCMYK.TabIndex = 57;
            this.chkCMYK.Text = "Convert to CMYK?";
            this.chkCMYK.UseVisualStyleBackColor = true;
            // 
            // EditVariableDialog
            // 
            this.AcceptButton = this.ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(450, 316);
            this.Controls.Add(this.chkCMYK);
            this.Controls.Add(this.lblEncoding);
            this.Controls.Add(this.cmbEncoding);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.Back_cust_col);
            this.Controls.Add(this.For_cust_col);
            this.Controls.Add(this.btn_clear);
            this.Controls.Add(this.SavingPath);
            this.Controls.Add(this.btn_folderBrowser);
            this.Controls.Add(this.comboProjectVariables);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.Outputsuffix);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.BackgroundColor);
            this.Controls.Add(this.btn_pick_backgroundColor);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.ForegroundColor);
            this.Controls.Add(this.btn_pick_forgroundColor);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.OutputSize);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Resolution);
            this.Controls.Add(this.OutputFomat);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditVariableDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Variable";
            this.Load += new System.EventHandler(this.EditVariableDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public EditVariableDialog()
        {
            InitializeComponent();
        }

        private void EditVariableDialog_Load(object sender, EventArgs e)
        {
			// Declare vars for getting variable values
			string strVariableValue = null;
			// Filled by reference on each GetVariable call; only the name is used.
			string strVarName = null;
			bool boolIsPathValue = false;
			int intVarType = 0;

			// Go to the first member in the varCollection
			bool returnValue = variablesCollection.MoveFirst();
            bool hasSavedData = false; // Help us to understand that the item selected has any saved data

            // Same marker that ok_Click writes between fields.
            string containMarker = ":-:";
            // The default holds only three slots, so the saved branch below reads indexes 3 to 9
            // only from a tokenized string; an empty string or the empty list marker "[]" is not
            // tokenized and keeps the default.
            string[] savedStringValue = {"", "", ""};

      		// let's we tokenize the stored data
			if (previousSavedString.Length > 0 && previousSavedString != "[]")
			{
                // Load then reads up to index 9 unconditionally, so the tokenized result needs at
                // least ten fields; ok_Click always writes twelve.
                savedStringValue = Utils.tokenizeString(containMarker, previousSavedString);
                hasSavedData = true;
			}
            // An empty string and "[]" stay unsaved; any other value is treated as saved data.
            if (previousSavedString != "[]" && previousSavedString != string.Empty)
            {
                hasSavedData = true;
            }

            if (hasSavedData == true)
            {
                // The saved variable is added first and skipped in the loop below, so it appears
                // once even if it is no longer in the project.
                comboProjectVariables.Items.Add(savedStringValue[0]);
                comboProjectVariables.Text = savedStringValue[0];
            }
			// GetVariable and MoveNext both feed returnValue, so the loop ends on the first
			// failure of either.
			while (returnValue)
			{
				// Get the variable value by its index
				returnValue = variablesCollection.GetVariable(ref strVarName, ref intVarType, ref boolIsPathValue, ref strVariableValue);

				// Add the variable to the variables list
                if (returnValue && strVarName != savedStringValue[0])
				    comboProjectVariables.Items.Add(strVarName);

				// Move to the next var
				returnValue = variablesCollection.MoveNext();
			}


            if (hasSavedData == true)
            {
                comboProjectVariables.Text = savedStringValue[0];
                OutputFomat.Text = savedStringValue[1];
                Resolution.Text = savedStringValue[2];
                // Example: "V:-:JPEG:-:300:-:2:-::-:Black:-:White:-:…" gives OutputSize "2" and an
                // empty suffix.
                OutputSize.Text = savedStringValue[3];
                Outputsuffix.Text = savedStringValue[4];
                ForegroundColor.Text = savedStringValue[5];
                BackgroundColor.Text = savedStringValue[6];
                SavingPath.Text = savedStringValue[7];
                For_cust_col.Text = savedStringValue[8];
                // Indexes 8 and 9 restore the picker lists, each a multi-line text with one
                // integer per line.
                Back_cust_col.Text = savedStringValue[9];
                // Strings saved with ten fields carry no encoding mode and fall back to "Byte".
                if (savedStringValue.Length >= 11)
                {
                    cmbEncoding.Text = savedStringValue[10];                    
                }
                else
                {
                    cmbEncoding.Text = "Byte";
                }
                // Only a twelve-field string carries the CMYK flag; older strings turn conversion
                // off, while a new setting defaults it on.
                if (savedStringValue.Length == 12)
                {
                    // Only the exact lower-case "yes" that ok_Click writes checks the box; any
                    // other value, such as "Yes", unchecks it.
                    if (savedStringValue[11] == "yes")
                    {
                        chkCMYK.Checked = true;
                    }
                    else
                    {
                        chkCMYK.Checked = false;
                    }
                }
                else
                {
                    chkCMYK.Checked = false;
                }
                // The colour text is either a known colour name or "R, G, B" as written by the
                // pickers; both parse here, and ForeColor matches BackColor so the text box shows
                // only a swatch. A typed name that does not parse keeps the designer's swatch
                // until a colour is picked.
                ColorConverter cc = new System.Drawing.ColorConverter();
                // Set control's background color
                try
                {
                    ForegroundColor.BackColor = (Color)cc.ConvertFromInvariantString(ForegroundColor.Text);
                    ForegroundColor.ForeColor = (Color)cc.ConvertFromInvariantString(ForegroundColor.Text);
                }
                catch (Exception) { }
                // Each colour has its own try, so a bad foreground text does not stop the
                // background swatch from being set.
                try
                {
                    BackgroundColor.BackColor = (Color)cc.ConvertFromInvariantString(BackgroundColor.Text);
                    BackgroundColor.ForeColor = (Color)cc.ConvertFromInvariantString(BackgroundColor.Text);
                }
                catch (Exception) { }
            }
            else
            {
                // Defaults for a new setting: JPEG at 300 dpi, black on white, the project-folder
                // placeholder path, Byte encoding and CMYK conversion on.
                comboProjectVariables.Text = "";
                OutputFomat.Text = "JPEG";
                Resolution.Text = "300";
                OutputSize.Text = "";
                Outputsuffix.Text = "";
                ForegroundColor.Text = "Black";
                BackgroundColor.Text = "White";
                SavingPath.Text = "<projectfolder>\\images\\QRCodes\\";
                For_cust_col.Text = "";
                Back_cust_col.Text = "";
                cmbEncoding.Text = "Byte";
                chkCMYK.Checked = true;
                // No try is needed here, since "Black" and "White" are known colour names.
                ColorConverter cc = new System.Drawing.ColorConverter();
                    // Set control's background color
                ForegroundColor.BackColor = (Color)cc.ConvertFromInvariantString(ForegroundColor.Text);
                ForegroundColor.ForeColor = (Color)cc.ConvertFromInvariantString(ForegroundColor.Text);
                BackgroundColor.BackColor = (Color)cc.ConvertFromInvariantString(BackgroundColor.Text);
                BackgroundColor.ForeColor = (Color)cc.ConvertFromInvariantString(BackgroundColor.Text);
            }

        }
        /// <summary>
        /// Fields are joined by ":-:" in the order Load reads them back: variable, format,
        /// resolution, size, suffix, foreground, background, path, two custom colour lists,
        /// encoding, CMYK flag.
        /// </summary>
        private void ok_Click(object sender, EventArgs e)
        {
			// Save the vars
            string chk = "";
            if (chkCMYK.Checked == true)
            {
                chk = "yes";
            }
            else
            {
                chk = "no";
            }
            // With no variable the string still starts with ":-:", so the first field saved is
            // empty and the other fields keep their positions.
            if (comboProjectVariables.Text == string.Empty)
            {
                // The message does not stop the dialog: ok has DialogResult OK, so the form still
                // closes with OK and this string, with its empty first field, is kept.
                MessageBox.Show("You need to select a variable to read from");
                finalSavedString = ":-:" + OutputFomat.Text + ":-:" + Resolution.Text + ":-:" + OutputSize.Text + ":-:" + Outputsuffix.Text + ":-:" + ForegroundColor.Text + ":-:" + BackgroundColor.Text + ":-:" + SavingPath.Text + ":-:" + For_cust_col.Text + ":-:" + Back_cust_col.Text + ":-:" + cmbEncoding.Text + ":-:" + chk;
            }
            else
            {
                // Example: variable "Serial" with the defaults and CMYK checked gives
                // "Serial:-:JPEG:-:300:-::-::-:Black:-:White:-:<projectfolder>\images\QRCodes\:-::-::-:Byte:-:yes",
                // twelve fields.
                finalSavedString = comboProjectVariables.Text + ":-:" + OutputFomat.Text + ":-:" + Resolution.Text + ":-:" + OutputSize.Text + ":-:" + Outputsuffix.Text + ":-:" + ForegroundColor.Text + ":-:" + BackgroundColor.Text + ":-:" + SavingPath.Text + ":-:" + For_cust_col.Text + ":-:" + Back_cust_col.Text + ":-:" + cmbEncoding.Text + ":-:" + chk;
            }
        }

        /// <summary>
        /// Opens a ColorDialog seeded with the stored custom colours and the current swatch. Only a
        /// changed colour accepted with OK updates the swatch, the colour text and the stored list.
        /// </summary>
        private void btn_pick_forgroundColor_Click(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();
            int[] customColors = new int[16];
            // The dialog takes sixteen custom colours as integers; an empty list fills every slot
            // with 0xffffff.
            if (For_cust_col.Text == "")
            {

                for (int idx = 0; idx < 16; idx++)
                {
                    customColors[idx] = 0xffffff;
                }

            }
            if (For_cust_col.Text != "")
            {
                for (int idx = 0; idx < 16; idx++)
                {
                    // A stored list must have sixteen lines, one integer each, as written after a
                    // pick; fewer lines or non-numeric text throws here.
                    string line = For_cust_col.Lines[idx];

                    // A stored 0 is shown as 0xffffff rather than as its own value.
                    if (line == "0")
                    { customColors[idx] = 0xffffff; }
                    else { customColors[idx] = int.Parse(For_cust_col.Lines[idx]); }
                }
            }
            MyDialog.CustomColors = customColors;
            // Enables the user to create custom colors.
            MyDialog.AllowFullOpen = true;
            MyDialog.SolidColorOnly = false;
            // Starting from the swatch colour is what lets the later comparison tell whether the
            // user changed anything.
            MyDialog.Color = ForegroundColor.BackColor;
            // Show the color dialog.
            if (MyDialog.ShowDialog() == DialogResult.OK && MyDialog.Color != ForegroundColor.BackColor)
            {
                // Set the text box to show the user's chosen color.
                For_cust_col.Clear();
                // Read back after the dialog, so custom colours added this time are stored too,
                // but only when the main colour also changed.
                int[] pickedColors = MyDialog.CustomColors;
                string[] lines = new string[16];
                for (int u = 0; u < 16; u++)
                {
                    // Stored as integer text, the same form that int.Parse reads on the next open.
                    lines[u] = pickedColors[u].ToString();
                }
                // Storing one custom colour per line is what lets the next open read them back by
                // line index.
                For_cust_col.Lines = lines;
                ForegroundColor.BackColor = MyDialog.Color;
                ForegroundColor.ForeColor = MyDialog.Color;
                // Set the text box to show the user's chosen color.
                string colour_a = MyDialog.Color.ToString();
                // Colour.ToString gives "Color [A=255, R=0, G=0, B=150]" for an unnamed colour and
                // "Color [White]" for a named one; both reduce to text the ColorConverter accepts
                // in Load.
                if (colour_a.Contains("="))
                {
                    // this code take "Color  [A=255, R=0, G=0, B=150]" and returns "0, 0, 150"
                    colour_a = colour_a.Replace("Color [A=255, ", "");
                    colour_a = colour_a.Replace("R=", "");
                    colour_a = colour_a.Replace("G=", "");
                    colour_a = colour_a.Replace("B=", "");
                    colour_a = colour_a.Replace("]", "");
                }
                else
                {
                    // this code take "Color  [White]" and returns "White"
                    colour_a = colour_a.Replace("Color [", "");
                    colour_a = colour_a.Replace("]", "");
                }
                // This text is what ok_Click saves and what Load parses back into the swatch.
                ForegroundColor.Text = colour_a;
            }
            MyDialog.Dispose();
        }

        /// <summary>
        /// Same flow as the foreground picker, working on BackgroundColor and Back_cust_col.
        /// </summary>
        private void btn_pick_backgroundColor_Click_1(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();
            int[] customColors = new int[16];

            // Same custom colour handling as the foreground picker, kept in Back_cust_col.
            if (Back_cust_col.Text == "")
            {
                for (int idx = 0; idx < 16; idx++)
                {
                    customColors[idx] = 0xffffff;
                }
            }
            if (Back_cust_col.Text != "")
            {
                for (int idx = 0; idx < 16; idx++)
                {
                    string line = Back_cust_col.Lines[idx];

                    if (line == "0")
                    { customColors[idx] = 0xffffff; }
                    else { customColors[idx] = int.Parse(Back_cust_col.Lines[idx]); }
                }

            }
            MyDialog.CustomColors = customColors;
            // Enables the user to create custom colors.
            MyDialog.AllowFullOpen = true;
            MyDialog.SolidColorOnly = false;
            MyDialog.Color = BackgroundColor.BackColor;
            // Show the color dialog.
            if (MyDialog.ShowDialog() == DialogResult.OK && MyDialog.Color != BackgroundColor.BackColor)
            {
                // Set the text box to show the user's chosen color.
                Back_cust_col.Clear();
                int[] pickedColors = MyDialog.CustomColors;
                string[] lines = new string[16];
                for (int u = 0; u < 16; u++)
                {
                    lines[u] = pickedColors[u].ToString();
                }
                Back_cust_col.Lines = lines;
                BackgroundColor.BackColor = MyDialog.Color;
                BackgroundColor.ForeColor = MyDialog.Color;

                string colour_a = MyDialog.Color.ToString();
                // Unnamed colours reduce to "R, G, B", named ones to the name, as for the
                // foreground.
                if (colour_a.Contains("="))
                {
                    colour_a = colour_a.Replace("Color [A=255, ", "");
                    colour_a = colour_a.Replace("R=", "");
                    colour_a = colour_a.Replace("G=", "");
                    colour_a = colour_a.Replace("B=", "");
                    colour_a = colour_a.Replace("]", "");
                }
                else
                {
                    colour_a = colour_a.Replace("Color [", "");
                    colour_a = colour_a.Replace("]", "");
                }
                BackgroundColor.Text = colour_a;
            }
            MyDialog.Dispose();
        }

        /// <summary>
        /// Replaces the path with the chosen folder; cancelling leaves the current text,
        /// placeholder included.
        /// </summary>
        private void btn_folderBrowser_Click(object sender, EventArgs e)
        {
            // A new local dialog is used here, not the designer field of the same name.
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();

            // Rooting at MyComputer lets the user browse any drive.
            folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
            // Example: choosing C:\Out gives "C:\Out\". A drive root such as "C:\" is trimmed to
            // "C:" first, so the separator is not doubled.
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // EvaluateVariable puts the file name straight after this text, so it ends with a
                // separator.
                SavingPath.Text = folderBrowserDialog1.SelectedPath.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            }
        }

        private void btn_clear_Click_1(object sender, EventArgs e)
        {
            // Only the path is reset; the placeholder stays as text for the caller to resolve.
            SavingPath.Text = "<projectfolder>\\images\\QRCodes\\";
        }
    }
}
