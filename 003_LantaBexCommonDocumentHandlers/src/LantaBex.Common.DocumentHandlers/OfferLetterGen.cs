/*
 * Fills a Word offer-letter template with an approved loan's details and optionally converts the
 * result to PDF. GenerateOfferLetter copies the template to the temp folder, opens the copy as an
 * OPC package, passes the raw main-document XML through ReplacePlaceHoldersInTemplate and writes
 * it back before closing the package. Only then can ConvertDocFileToPDF read the finished .docx
 * through Spire.Doc. CreatePDFDoc builds a separate PDF with iTextSharp.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Spire.Doc;
using System;
using System.Linq;
using System.Xml;
using System.IO.Packaging;
using System.IO;
using System.Data;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;

namespace LantaBex.Common.DocumentHandlers
{
    public class OfferLetterGen
    {
        // the template ships beside the assembly (PicsX/, the bin folder on the site); the letters are written to the temp folder
        private static readonly string TemplatesFolder = Path.Combine(AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory, "PicsX");
        public OfferLetterGen()
        {

        }

        public string GenerateOfferLetter(DAL mDAL,
            string DBName, 
            SaccoSettings saccoSettings, 
            ServerDateTime serverDateTime, 
            LoanDetails loanDetails,
            bool returnPDF)
        {
            Random rnd = new Random(321);

            string fileOriginal = Path.Combine(TemplatesFolder, "BrilaRenOfferLetterTemplate.docx");
            // Colons are stripped from the serial number because Windows file names cannot contain
            // them. The random number keeps letters for the same loan from sharing a .docx name.
            string fileNameNew = Path.GetTempPath() + "OfferLetter" + Utils.GenerateRandomNumber() + loanDetails.LoanSerialNumber.Replace(":","").ToString() + ".docx";
            string fileNamePDF = Path.GetTempPath() + "OfferLetter" + loanDetails.LoanSerialNumber.Replace(":", "").ToString() + ".pdf";

            if (System.IO.File.Exists(fileNameNew))
            {
                System.IO.File.Delete(fileNameNew);
            }

            // The generator edits only this copy, so the template itself stays untouched for later
            // letters.
            System.IO.File.Copy(fileOriginal, fileNameNew, true);

            // A .docx is a zip package, so System.IO.Packaging can open it directly and rewrite
            // its parts.
            System.IO.Packaging.Package mainPackage = System.IO.Packaging.Package.Open(fileNameNew, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);

            // word/document.xml holds the body text where the placeholders sit.
            Uri documentXmlUri = new Uri("/word/document.xml", UriKind.Relative);
            PackagePart documentPart = mainPackage.GetPart(documentXmlUri);

            XmlDocument reportToGenerate = new XmlDocument();

            reportToGenerate.Load(documentPart.GetStream(FileMode.Open, FileAccess.Read));

            // Replacement runs on the raw XML text, so a placeholder is found only when Word
            // stored it unbroken inside one text run.
            reportToGenerate.InnerXml = ReplacePlaceHoldersInTemplate(mDAL, DBName, saccoSettings, serverDateTime, loanDetails, reportToGenerate.InnerXml);

            // The part's stream is opened for writing, and the edited XML is saved over its
            // contents.
            StreamWriter sw = new StreamWriter(documentPart.GetStream(FileMode.Open, FileAccess.Write));

            reportToGenerate.Save(sw);

            // The writer is flushed and closed before the package closes; otherwise the edited XML
            // could be lost when the package commits.
            sw.Flush();
            sw.Close();

            // Closing the package writes the changes into the .docx, which the PDF conversion
            // needs.
            mainPackage.Close();

            if (returnPDF)
            {
                return ConvertDocFileToPDF(fileNameNew);
            }
           
            return fileNameNew;
        }

        /// <summary>
        /// Saves the PDF next to the Word file, changing only its extension. For example,
        /// …\OfferLetter123LN001.docx becomes …\OfferLetter123LN001.pdf.
        /// </summary>
        public string ConvertDocFileToPDF(string DocFileName)
        {
            //To save to pdf document.
            string fileNamePDF = Path.ChangeExtension(DocFileName, ".pdf");

            Spire.Doc.Document document = new Spire.Doc.Document(DocFileName);
            document.SaveToFile(fileNamePDF, FileFormat.PDF);
           
            return fileNamePDF;
        }

        /// <summary>
        /// Returns the template XML with each PL-prefixed token replaced by loan, member, branch
        /// and loan-type values. Amounts use "#,##0.00", so 1234567.8 becomes "1,234,567.80".
        /// </summary>
        private string ReplacePlaceHoldersInTemplate(DAL mDAL,
            string DBName, 
            SaccoSettings saccoSettings, 
            ServerDateTime serverDateTime, 
            LoanDetails loanDetails, 
            string templateBody)
        {
            // The status check runs before any replacement, so a loan that is not approved (case
            // ignored) yields no letter.
            if(!Utils.EqualsIgnoreCase(loanDetails.mLoanAppraisals.LoanStatus, "Approved"))

            {
                throw new LantaBexException("Loan must be in approval Stage prior to Generating Report");
            }

            templateBody = templateBody.Replace("PLMemberNames", loanDetails.saccoMember.FullNames);
            templateBody = templateBody.Replace("PLMemberNo", loanDetails.saccoMember.MemberNo);
            templateBody = templateBody.Replace("PLPayrollNo", loanDetails.saccoMember.PayrollNo);
            templateBody = templateBody.Replace("PLIDNumber", loanDetails.saccoMember.IDNumber);
            templateBody = templateBody.Replace("PLLoanRef", loanDetails.LoanSerialNumber);

            Branches mBranch = new Branches();
            // SingleOrDefault throws if the branch code matches more than one record.
            Branches similarRecord = mBranch.GetRecords(mDAL, loanDetails.saccoMember.BranchCode).SingleOrDefault();

            templateBody = templateBody.Replace("PLBranchName", similarRecord.BranchName);
            templateBody = templateBody.Replace("PLRequestedAmount", loanDetails.mLoanAppraisals.RequestedAmount.ToString("#,##0.00"));
            // Amounts in words use Convert.ToInt32, which rounds half to even. For example,
            // 12345.50 is spelled as 12346 and 12344.50 as 12344.
            templateBody = templateBody.Replace("PLWordRequestedAmount", NambaToWords.ToWords(Convert.ToInt32(loanDetails.mLoanAppraisals.RequestedAmount)));
            templateBody = templateBody.Replace("PLRepaymentPeriod", loanDetails.mApprovedLoans.RepaymentPeriod.ToString());
            templateBody = templateBody.Replace("PLWordRepaymentPeriod", NambaToWords.ToWords(Convert.ToInt32(loanDetails.mApprovedLoans.RepaymentPeriod)));
            templateBody = templateBody.Replace("PLInstallmentAmount", loanDetails.mApprovedLoans.InstallmentAmount.ToString("#,##0.00"));
            templateBody = templateBody.Replace("PLWordInstallmentAmount", NambaToWords.ToWords(Convert.ToInt32(loanDetails.mApprovedLoans.InstallmentAmount)));
            // The loan type's percentage is multiplied by 12 to give the annual rate, so 1.5
            // becomes "18".
            templateBody = templateBody.Replace("PLInterestRatePerAnnum", (loanDetails.mLoanType.Percentage * 12).ToString());
            templateBody = templateBody.Replace("PLLoanTypeName", loanDetails.mLoanType.LoanTypeName);
            templateBody = templateBody.Replace("PLLoanMaximumAmount", loanDetails.mLoanType.LoanMaxAmount.ToString("#,##0.00"));
            templateBody = templateBody.Replace("PLWordLoanMaximumAmount", NambaToWords.ToWords(Convert.ToInt32(loanDetails.mLoanType.LoanMaxAmount)));
            templateBody = templateBody.Replace("PLPrintDate", saccoSettings.DefaultCurrDateInUserFormat);
            templateBody = templateBody.Replace("PLLoanDate", loanDetails.mLoanAppraisals.LoanDate);
            templateBody = templateBody.Replace("PLApprovedAmount", loanDetails.mApprovedLoans.ApprovedAmount.ToString("#,##0.00"));
            templateBody = templateBody.Replace("PLWordApprovedAmount", NambaToWords.ToWords(Convert.ToInt32(loanDetails.mApprovedLoans.ApprovedAmount)));

            return templateBody;
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file. The result is an A4 page with 25-point
        /// side and 30-point top and bottom margins, fixed metadata, and one paragraph.
        /// </summary>
        private void CreatePDFDoc(string DestinationFilePath)
        {
            using (FileStream fs = new FileStream(DestinationFilePath, FileMode.Create))
            {
                iTextSharp.text.Document doc = new iTextSharp.text.Document(PageSize.A4, 25, 25, 30, 30);
                PdfWriter writer = PdfWriter.GetInstance(doc, fs);
                doc.AddAuthor("Sample Author");
                doc.AddCreator("The Creator");
                doc.AddKeywords("PDF trial");
                doc.AddSubject("The subject");
                doc.AddTitle("iText Test");
                // Metadata is added before Open, because iTextSharp writes the document
                // information when the document is opened.
                doc.Open();

                doc.Add(new Paragraph("Hello World!"));
                doc.Close();
                writer.Close();
                fs.Close();
            }
        }
    }
}
