/*
 * Issued-certificate row with a date, a decimal price and PDF file text, plus the certificate and
 * course names.
 */
using System;

namespace Solmedex.Model.Tables
{
    public class Edu_CertificateIssue
    {
        public long CertificateIssue_ID { get; set; }
        public DateTime CertificateIssue_Date { get; set; }
        public decimal CertificateIssue_Price { get; set; }
        public string CertificateIssue_PDFFile { get; set; }

        public string Certificate_Name { get; set; }
        public string Course_Name { get; set; }
    }
}
