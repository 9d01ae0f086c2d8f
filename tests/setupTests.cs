/*
 * Checks the objects Program.Main builds before the window: the umlaut table of Translate, Master
 * and Server read from their ini files in a given folder, and ResMan lookups by culture name. Each
 * ini test writes into a fresh temporary folder, so whether a file is present is up to the test.
 */
using System;
using System.IO;
using Xunit;
using static pedit.tests.TestSupport;

namespace pedit.tests
{
    public class setupTests
    {
        [Fact]
        public unsafe void translateTableReplacesWhatTheColumnRefuses()
        {
            Translate translate = new Translate(english);

            Assert.True(translate.available());
            Assert.Equal("ss", translate.translate_umlaut('ß'));
            // The function pointer drops what the column refuses after translation: € lies outside
            // ' '..'~', and blanks and the dash are no digits.
            Assert.Equal("Muessig Ae", translate.translate_umlaut("Müßig Ä€", &Module1.isValidNameChar).ToString());
            Assert.Equal("0891", translate.translate_umlaut("0 89-1", &Module1.isValidNumberChar).ToString());

            String cwd = Directory.GetCurrentDirectory();
            // Translate looks for its table from the current directory, so the empty folder leaves
            // it unavailable; finally restores the directory the other tests share.
            Directory.SetCurrentDirectory(tempDir());
            try { translate = new Translate(english); }
            finally { Directory.SetCurrentDirectory(cwd); }
            Assert.False(translate.available());
            Assert.Null(translate.translate_umlaut('ä'));
        }

        [Fact]
        public void masterFromIniFile()
        {
            String dir = tempDir();
            Assert.False(new Master(dir, english).isMaster);

            // A node folder that does not exist still makes a master, only one without nodes; key
            // case and a section line make no difference.
            File.WriteAllLines(Path.Combine(dir, "dtbmaster.ini"), new[] { "node=" + Path.Combine(dir, "missing") });
            Master master = new Master(dir, english);
            Assert.True(master.isMaster);
            Assert.False(master.hasNodes);

            File.WriteAllLines(Path.Combine(dir, "dtbmaster.ini"), new[] { "[master]", "NODE=" + dir });
            Assert.True(new Master(dir, english).hasNodes);
        }

        [Fact]
        public void serverFromIniFileWithFilterAndFilenames()
        {
            String dir = tempDir();
            Server server = new Server(dir, english);
            Assert.False(server.isServer);
            Assert.Equal(english.GetString("allFilter"), server.getFilter());
            Assert.False(server.isFilenameValid("/data/firmen.nam"));

            File.WriteAllLines(Path.Combine(dir, "dtbserver.ini"), new[] { "FirmenListe=firmen.nam", "filterliste=filter.nam" });
            server = new Server(dir, english);
            Assert.True(server.isServer);
            // Each listed name appears twice, as text and pattern, ahead of the all-files filter;
            // names match ignoring case and folder.
            Assert.Equal("firmen.nam|firmen.nam|filter.nam|filter.nam|" + english.GetString("allFilter"), server.getFilter());
            Assert.True(server.isFilenameValid("/data/FIRMEN.NAM"));
            Assert.True(server.isFilenameValid("/data/filter.nam"));
            Assert.False(server.isFilenameValid("/data/other.nam"));
        }

        [Fact]
        public void resManInEnglishAndGerman()
        {
            Assert.Equal("pedit - Fehler", new ResMan("pedit.src.strings", "de").GetString("peditwError"));
            // An empty culture falls back to English, and an unknown tag returns a message naming
            // it.
            Assert.Equal("pedit - Error", new ResMan("pedit.src.strings", "").GetString("peditwError"));
            Assert.Equal("Unknown text tag: noSuchTag", english.GetString("noSuchTag"));
        }
    }
}
