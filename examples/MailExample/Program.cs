using System;
using System.IO;
using System.Net.Mail;
using DRAROTEC.MailUtilities;

// Example: writes a draft .eml into a folder.
// Usage: MailExample.exe <folder> <sender> <recipient> <subject> [<attachment file>]
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.WriteLine("Uso: MailExample.exe <cartella> <mittente> <destinatario> <oggetto> [<allegato>]");
            return 1;
        }
        var msg = new MailMessage(args[1], args[2], args[3], "Messaggio di prova.");
        if (args.Length > 4)
            msg.Attachments.Add(new Attachment(args[4]));
        SmtpUtilities.CreateEmlFileFromMessage(msg, Path.GetFullPath(args[0]));
        foreach (string eml in Directory.GetFiles(Path.GetFullPath(args[0]), "*.eml"))
            Console.WriteLine(eml);
        return 0;
    }
}
