using System.Net.Mail;

namespace DRAROTEC.MailUtilities
{
    /// <summary>
    /// Classe permettant de manipuler les emails SMTP
    /// </summary>
    public static class SmtpUtilities
    {
        /// <summary>
        /// Ajoute le header unsent au message
        /// </summary>
        /// <param name="msg">mail à modifier</param>
        public static void AddUnsentHeader(ref MailMessage msg)
        {
            // Because msg is passed by ref, a null caller variable receives this new message.
            if (msg == null)
                msg = new MailMessage();
            // Each call appends another X-Unsent header.
            msg.Headers.Add("X-Unsent", "1");
        }

        /// <summary>
        /// Crée un fichier EML à partir d'un message SMTP (le fichier ne pourra pas être ouvert par Outlook sans header X-Unsent)
        /// </summary>
        /// <param name="msg">message smtp à sauvegarder</param>
        /// <param name="path">chemin d'accès à la base du fichier (aka pickup directory) sans \ à la fin</param>
        /// <param name="addHeader">détermine si l'on doit ajouter le header unsent. A ajouter pour pouvoir ouvrir dans outlook</param>
        public static void CreateEmlFileFromMessage(MailMessage msg, string path, bool addHeader = true)
        {
            // A null message writes no file.
            if (msg == null)
                return;

            SmtpClient client = new SmtpClient();

            // The header must be added before Send, or it is not written into the file.
            if (addHeader)
                AddUnsentHeader(ref msg);

            // No credentials are set: a pickup-directory delivery uses none, and Mono's client
            // refuses UseDefaultCredentials.
            // With a pickup directory the message is written as an .eml file in that folder, under
            // a name the client chooses, instead of going to a server.
            client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
            client.PickupDirectoryLocation = path;
            client.Send(msg);
        }
    }
}
