// Stand-in for Spire.Doc (e-iceblue), which no package registry serves. It holds only what OfferLetterGen
// calls: Document(path), SaveToFile(path, FileFormat.PDF) and FileFormat.PDF. The conversion itself is
// handed to LibreOffice (soffice --headless --convert-to pdf), which must be installed where it runs.
using System;
using System.Diagnostics;
using System.IO;

namespace Spire.Doc
{
    public enum FileFormat
    {
        PDF
    }

    public class Document
    {
        private readonly string sourcePath;

        /// <summary>
        /// Only checks that the file exists and keeps its path, unlike Spire.Doc, which loads and
        /// parses the document here; a damaged file fails only at SaveToFile.
        /// </summary>
        public Document(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Document not found", path);
            sourcePath = Path.GetFullPath(path);
        }

        /// <summary>
        /// The format argument is ignored and the output is always PDF.
        /// </summary>
        public void SaveToFile(string path, FileFormat format)
        {
            string target = Path.GetFullPath(path);
            string workDir = Path.Combine(Path.GetTempPath(), "SpireDoc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(workDir);
            try
            {
                var info = new ProcessStartInfo("soffice",
                    "-env:UserInstallation=file://" + workDir + "/profile --headless --convert-to pdf --outdir \"" + workDir + "\" \"" + sourcePath + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using (Process process = Process.Start(info))
                {
                    string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    string converted = Path.Combine(workDir, Path.GetFileNameWithoutExtension(sourcePath) + ".pdf");
                    if (process.ExitCode != 0 || !File.Exists(converted))
                        throw new InvalidOperationException("Conversion to PDF failed: " + output);
                    File.Copy(converted, target, true);
                }
            }
            finally
            {
                Directory.Delete(workDir, true);
            }
        }
    }
}
