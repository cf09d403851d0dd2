using System;
using System.Diagnostics;
using System.IO;

namespace QRCodeGenerator
{
    class IMUtils
    {
        /// <summary>
        /// Returns true once the file at filePath has been replaced by the CMYK result, and false
        /// if convert fails or any step throws.
        /// </summary>
        public bool convertCMYK(string filePath, string imPath)
        {
            // First, we need to find paths to ImageMagick and to the ICC profiles included with ImageMagick. 
            string exePath = Path.Combine(imPath, "convert.exe");
            // Both profiles are expected in the ImageMagick folder under these exact names.
            string inpath = Path.Combine(imPath, "sRGB Color Space Profile.icm");
            string outpath = Path.Combine(imPath, "USWebCoatedSWOP.icc");
            // This case uses a temporary file to save the output of ImageMagick
            string tempFile = Path.GetTempFileName();

            // Here is the command line format of this procedure
            string formatString = "\"{0}\" +profile icm -profile \"{1}\"  -profile \"{2}\" \"{3}\"";
            string commandLine = string.Format(formatString, filePath, inpath, outpath, tempFile);

            //Create a process for executing our file
            try {
                Process processIM = new Process();
                processIM.StartInfo.WorkingDirectory = imPath;
                processIM.StartInfo.FileName = exePath;
                processIM.StartInfo.Arguments = commandLine;
                processIM.StartInfo.UseShellExecute = false;
                processIM.StartInfo.CreateNoWindow = true;
                processIM.StartInfo.RedirectStandardOutput = true;
                processIM.Start();
                processIM.WaitForExit();
                // Output is read only after exit, so a process writing a lot to standard output
                // could block before finishing.
                string output = processIM.StandardOutput.ReadToEnd();
                int exitCode = processIM.ExitCode;
                processIM.Close();
                if (exitCode != 0)
                {
                    File.Delete(tempFile);
                    return false;
                }
                // The result is copied over the original, so a failed copy leaves the original.
                File.Copy(tempFile, filePath, true);
                File.Delete(tempFile);
                return true;
            } catch (Exception) {
                return false;
            } 
            
        }
    }
}
