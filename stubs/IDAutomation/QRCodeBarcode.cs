// Stand-in for the commercial QR code barcode control: only the members that QRCode.cs calls.
// ZXing.Net does the QR encoding, choosing the tightest mode that holds the data (a mode that the
// data does not fit is refused); this class draws the modules and saves the image.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ZXing;
using ZXing.QrCode;

namespace IDAutomation.Windows.Forms.QRCodeBarcode
{
    public class QRCodeBarcode : IDisposable
    {
        public enum Resolutions { Custom }
        public enum EncodingModes { Byte, Alphanumeric, Numeric }

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public string DataToEncode { get; set; }
        public Resolutions Resolution { get; set; }
        public int ResolutionCustomDPI { get; set; }
        public bool AutoSize { get; set; }
        public bool ApplyTilde { get; set; }
        public EncodingModes EncodingMode { get; set; }
        /// <summary>The width of one module, in centimetres.</summary>
        public string XDimensionCM { get; set; }

        public void SaveImageAs(string fileName, ImageFormat format)
        {
            string data = DataToEncode;
            // With ApplyTilde, "~dNNN" stands for the character with code NNN.
            if (ApplyTilde)
                data = Regex.Replace(data, @"~d(\d{3})", m => ((char)int.Parse(m.Groups[1].Value)).ToString());
            if ((EncodingMode == EncodingModes.Numeric && !Regex.IsMatch(data, "^[0-9]*$"))
                || (EncodingMode == EncodingModes.Alphanumeric && !Regex.IsMatch(data, @"^[0-9A-Z $%*+\-./:]*$")))
                throw new ArgumentException("The data does not fit encoding mode " + EncodingMode);

            // One matrix cell a module, the quiet zone included.
            ZXing.Common.BitMatrix matrix = new QRCodeWriter().encode(data, BarcodeFormat.QR_CODE, 0, 0);
            double cm = double.Parse(XDimensionCM, CultureInfo.InvariantCulture);
            int module = Math.Max(1, (int)Math.Round(cm / 2.54 * ResolutionCustomDPI));

            using (Bitmap bitmap = new Bitmap(matrix.Width * module, matrix.Height * module))
            {
                bitmap.SetResolution(ResolutionCustomDPI, ResolutionCustomDPI);
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Brush fore = new SolidBrush(ForeColor))
                {
                    g.Clear(BackColor);
                    for (int y = 0; y < matrix.Height; y++)
                        for (int x = 0; x < matrix.Width; x++)
                            if (matrix[x, y])
                                g.FillRectangle(fore, x * module, y * module, module, module);
                }
                using (MemoryStream image = new MemoryStream())
                {
                    bitmap.Save(image, format);
                    byte[] bytes = image.ToArray();
                    // libgdiplus leaves the JFIF density unset: record the dots per inch in it.
                    if (format.Equals(ImageFormat.Jpeg) && bytes[6] == 'J')
                    {
                        bytes[13] = 1;
                        bytes[14] = bytes[16] = (byte)(ResolutionCustomDPI >> 8);
                        bytes[15] = bytes[17] = (byte)ResolutionCustomDPI;
                    }
                    // A managed file call, so that Mono maps a Windows path as the plug-in's own do.
                    File.WriteAllBytes(fileName, bytes);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
