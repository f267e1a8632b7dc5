/*
 * Checks that SmtpUtilities.CreateEmlFileFromMessage writes a MailMessage as a single .eml file
 * into an existing folder. The file has to carry the X-Unsent header, the subject and the
 * attachment's name. Writing into a folder that does not exist has to throw.
 */
using System.IO;
using System.Net.Mail;
using System.Text;
using DRAROTEC.MailUtilities;
using Xunit;

namespace DRAROTEC.MailUtilities.Tests
{
    public class SmtpUtilitiesTests
    {
        [Fact]
        public void EmlIsWrittenWithUnsentHeaderAndAttachment()
        {
            // A new random folder means the written .eml is the only file there.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var msg = new MailMessage("officina@example.com", "cliente@example.com", "Preventivo", "In allegato.");
            msg.Attachments.Add(new Attachment(new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.4")), "report.pdf"));

            SmtpUtilities.CreateEmlFileFromMessage(msg, dir);

            // Assert.Single fails if the call wrote no .eml file or more than one.
            string eml = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "*.eml")));
            Assert.Contains("X-Unsent: 1", eml);
            Assert.Contains("Subject: Preventivo", eml);
            Assert.Contains("report.pdf", eml);
        }

        [Fact]
        public void MissingFolderFails()
        {
            var msg = new MailMessage("a@example.com", "b@example.com", "s", "b");
            // The folder name is never created, so the call must fail; any exception type is
            // accepted.
            Assert.ThrowsAny<System.Exception>(() => SmtpUtilities.CreateEmlFileFromMessage(msg, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }
    }
}
