/*
 * Exercises FileINI on a temporary file. Section and key lookups ignore case. A missing key throws
 * FileLoadException, unless the indexer's third argument is false, in which case it returns "".
 * Changed values and new entries written back with WritePrivateProfileStrings keep comments, blank
 * lines and order. A new key goes after its section's last entry, and a new section goes at the
 * end of the file.
 */
using System.IO;
using DRAROTEC.Touch.Managers.FileSystemIO;
using Xunit;

namespace DRAROTEC.Touch.Managers.Tests
{
    public class FileINITests
    {
        [Fact]
        public void ReadWriteAndNewEntriesRoundTrip()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "; terminale", "[Impostazioni]", "IdTerminale = 3", "", "[Riservato]", "Skin=Default" });
            var ini = new FileINI(path);
            // The section and key are given in other letter cases and still find "IdTerminale =
            // 3", whose value comes back trimmed as "3".
            Assert.Equal("3", ini["IMPOSTAZIONI", "idterminale"]);
            // The key exists only under another section, so it is not found here.
            Assert.False(ini.DoesEntryNameExist("Riservato", "IdTerminale"));
            Assert.Equal("", ini["Riservato", "StringaConnessione", false]);
            // The same missing key with the two-argument indexer throws instead of returning "".
            Assert.Throws<FileLoadException>(() => ini["Riservato", "StringaConnessione"]);

            ini["Impostazioni", "IdTerminale"] = "7";
            ini.AddNewEntry("Impostazioni", "FattoreScala", "1,5");
            ini.AddNewEntry("Nuova", "Voce", "x");
            Assert.True(ini.WritePrivateProfileStrings(path));

            var back = new FileINI(path);
            Assert.Equal("7", back["Impostazioni", "IdTerminale"]);
            Assert.Equal("1,5", back["Impostazioni", "FattoreScala"]);
            Assert.Equal("Default", back["Riservato", "Skin"]);
            Assert.Equal("x", back["Nuova", "Voce"]);
            // The edited line becomes "IdTerminale =7": the text before '=' is kept as written,
            // and the value is written with no leading space. FattoreScala follows the section's
            // last entry, ahead of the blank line, and the new section with its entry is appended
            // at the end.
            Assert.Equal(new[] { "; terminale", "[Impostazioni]", "IdTerminale =7", "FattoreScala=1,5", "", "[Riservato]", "Skin=Default", "[Nuova]", "Voce=x" }, File.ReadAllLines(path));
            File.Delete(path);
        }

        [Fact]
        public void MissingFileRaisesFileNotFound()
        {
            // A path that does not exist fails in the constructor, before any lookup.
            Assert.Throws<FileNotFoundException>(() => new FileINI(Path.Combine(Path.GetTempPath(), "nessun-file.ini")));
        }
    }
}
