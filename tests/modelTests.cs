/*
 * Drives the model through TestSupport.open, which writes the given lines to a new temporary file
 * and reads it as File > Open would. Dialogs are answered automatically by answer, and the
 * captions it returns show which ones appeared: s_error for an error, s_warning for a question.
 * Each test thus checks both what the model returns and the dialogs it raised on the way, all in
 * English, since every model here is built with the English strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static pedit.tests.TestSupport;

namespace pedit.tests
{
    public class modelTests
    {
        /// <summary>
        /// The English captions of peditwError and peditwWarning, the titles showError and
        /// askQuestion give their message boxes.
        /// </summary>
        private const String s_error = "pedit - Error";
        private const String s_warning = "pedit - Warning";

        /// <summary>
        /// Builds an entry for the end of the list while every dialog is answered with p_answer;
        /// the result is captured by the lambda because buildEntry runs inside answer. Captions are
        /// appended, so several builds collect into one list unless the caller clears it.
        /// </summary>
        private static unsafe String build(model p_model, String p_first, String p_second,
                                           DialogResult p_answer, List<String> p_captions)
        {
            String result = null;

            p_captions.AddRange(answer(p_answer, () =>
            {
                queryResult res;
                bool changed;
                result = p_model.buildEntry(p_first, p_second, p_model.getSize(), &res, &changed);
            }));
            return result;
        }

        private static String[] names(model p_model)
        {
            String[] names = new String[p_model.getSize()];
            for (int i = 0; i < names.Length; i++) { names[i] = p_model.getName(i); }
            return names;
        }

        [Fact]
        public void opensNamAndTxtWithTheirColumns()
        {
            List<String> captions = new List<String>();
            // The upper-case name still gives NAM, because getSuffix lowercases the extension.
            model nam = open("BOOK.NAM", entry("Adler", "0301"), entry("Zander", "0401"));
            model txt = open("import.txt", entry("0301", "Adler"));

            Assert.Equal(suffix.NAM, nam.Filesuffix);
            Assert.Equal(new[] { "Adler", "Zander" }, names(nam));
            Assert.Equal("0401", nam.getNumber(1));
            Assert.False(nam.saveNeeded());

            // A number leads a .txt line, so it passes in the first column there and nowhere else.
            Assert.Equal(suffix.TXT, txt.Filesuffix);
            Assert.Equal(entry("089123", "Mueller"), build(txt, "089123", "Mueller", DialogResult.Yes, captions));
            Assert.Empty(captions);
            Assert.Null(build(nam, "089123", "Mueller", DialogResult.Yes, captions));
            Assert.Equal(new[] { s_warning }, captions);
        }

        [Fact]
        public unsafe void addConvertsUmlautsAndKeepsTheOrder()
        {
            List<String> captions = new List<String>();
            model m = open("book.nam", entry("Adler", "0301"), entry("Zander", "0401"));

            // Answering No to the first question ends the build with null after one dialog;
            // answering Yes leads to a second question, as both fields must change.
            Assert.Null(build(m, "Müller", "089 123", DialogResult.No, captions));
            Assert.Single(captions);

            captions.Clear();
            String built = build(m, "Müller", "089 123", DialogResult.Yes, captions);
            Assert.Equal(entry("Mueller", "089123"), built);
            Assert.Equal(new[] { s_warning, s_warning }, captions);

            int row;
            // Not found, so row is the place that keeps the order: Mueller falls between Adler at
            // 0 and Zander at 1, giving 1. After insertEntry the unpadded name and number are
            // found at that row.
            Assert.False(m.contains(built.Substring(0, 24), built.Substring(24, 24), &row));
            Assert.Equal(1, row);
            m.insertEntry(built.Substring(0, 24), built.Substring(24, 24), row);
            Assert.Equal(new[] { "Adler", "Mueller", "Zander" }, names(m));
            Assert.Equal("089123", m.getNumber(1));
            Assert.True(m.contains("Mueller", "089123", &row));
            Assert.Equal(1, row);
            Assert.True(m.saveNeeded());
        }

        [Fact]
        public void buildEntryRefusesEmptyFieldsAndAsksBeforeCutting()
        {
            List<String> captions = new List<String>();
            model m = open("book.nam");

            // A name with no usable characters is refused with an error and no question; a number
            // without digits draws a warning and also gives null.
            Assert.Null(build(m, " €§ ", "0301", DialogResult.Yes, captions));
            Assert.Equal(new[] { s_error }, captions);

            captions.Clear();
            Assert.Null(build(m, "Adler", "--", DialogResult.Yes, captions));
            Assert.Equal(new[] { s_warning }, captions);

            captions.Clear();
            // 26 and 28 characters: each field is cut to its first 24 after its own warning, two
            // in all.
            String name = "Abcdefghijklmnopqrstuvwxyz";
            String number = "0123456789012345678901234567";
            Assert.Equal(name.Substring(0, 24) + number.Substring(0, 24),
                         build(m, name, number, DialogResult.Yes, captions));
            Assert.Equal(new[] { s_warning, s_warning }, captions);
        }

        [Fact]
        public void badPositionsShowTheirErrorAndChangeNothing()
        {
            // Position 2 lies past the end of a one-entry list, and -1 and 1 are no rows of it;
            // each call shows its own error and the list and its saved state stay unchanged.
            model m = open("book.nam", entry("Adler", "0301"));

            List<String> captions = answer(DialogResult.OK, () =>
            {
                m.insertEntry("Zander", "0401", 2);
                m.deleteEntry(-1);
                m.deleteEntry(1);
            });

            Assert.Equal(new[] { s_error, s_error, s_error }, captions);
            Assert.Equal(new[] { "Adler" }, names(m));
            Assert.False(m.saveNeeded());
        }

        [Fact]
        public void deleteKeepsEachValueOnceNewestFirst()
        {
            model m = open("book.nam", entry("Adler", "0301"), entry("Meier", "0201"), entry("Zander", "0401"));

            // Adler is copied twice yet kept once, moved ahead by the later copy, so the deleted
            // list reads Adler, Meier.
            m.copyToDeleted(0);
            m.copyToDeleted(1);
            m.copyToDeleted(0);
            m.deleteEntry(0);

            Assert.Equal(new[] { entry("Adler", "0301"), entry("Meier", "0201") }, m.getDeleted().ToArray());
            Assert.True(m.getDeletedChanged());
            Assert.Equal(new[] { "Meier", "Zander" }, names(m));
            Assert.True(m.saveNeeded());
        }

        [Fact]
        public void sortFindAndFindDuplicates()
        {
            model m = open("book.nam", entry("Zander", "1"), entry("meier", "2"), entry("Adler", "3"),
                           entry("meier", "2"), entry("meier", "2"));

            // Sorting ignores case, so lower-case meier comes before Zander. find is expected to
            // give the first matching row ignoring case, and the last row for text that sorts
            // after every entry, as "zz" shows.
            m.sort();

            Assert.Equal(new[] { "Adler", "meier", "meier", "meier", "Zander" }, names(m));
            Assert.Equal(new ArrayList { 2, 3 }, m.findDuplicates());
            Assert.Equal(1, m.find("Meier"));
            Assert.Equal(4, m.find("Z"));
            Assert.Equal(4, m.find("zz"));
            Assert.Equal(-1, new model(english, new Translate(english)).find("Adler"));
        }

        [Fact]
        public void saveAllWritesNamRnrAndT9iInTheirOrders()
        {
            model m = open("book.nam", entry("Bob", "0301"), entry("Anna", "0101"), entry("Carl", "0201"));
            String nam = m.Filename;

            m.sort();
            Assert.True(m.saveAll(true));

            Assert.False(m.saveNeeded());
            // Each line is 48 characters plus the line break and write adds no byte order mark, so
            // three entries give 3 × (48 + newline length) bytes. The .rnr lines swap the fields
            // and are ordered by number.
            Assert.Equal(3 * (48 + Environment.NewLine.Length), new FileInfo(nam).Length);
            Assert.Equal(new[] { entry("Anna", "0101"), entry("Bob", "0301"), entry("Carl", "0201") },
                         File.ReadAllLines(nam));
            Assert.Equal(new[] { entry("0101", "Anna"), entry("0201", "Carl"), entry("0301", "Bob") },
                         File.ReadAllLines(Path.ChangeExtension(nam, ".rnr")));
            Assert.Equal(new[] { entry("Carl", "0201"), entry("Bob", "0301"), entry("Anna", "0101") },
                         File.ReadAllLines(Path.ChangeExtension(nam, ".t9i")));
        }

        [Fact]
        public void fileErrorsAreShownAndNothingIsWritten()
        {
            String dir = tempDir();
            String nam = Path.Combine(dir, "locked.nam");
            File.WriteAllLines(nam, new[] { entry("Adler", "0301") });
            // Makes the file read-only, which the model then reports through Filesuffix as
            // NAM_READONLY.
            Process.Start("chmod", "444 " + nam).WaitForExit();
            model m = new model(english, new Translate(english));
            bool saved = true;

            m.Filename = nam;
            Assert.Equal(suffix.NAM_READONLY, m.Filesuffix);
            // saveAll stops at the first failure: one error for the .nam and no .rnr written.
            Assert.Equal(new[] { s_error }, answer(DialogResult.OK, () => saved = m.saveAll(true)));
            Assert.False(saved);
            Assert.False(File.Exists(Path.ChangeExtension(nam, ".rnr")));

            m.Filename = Path.Combine(dir, "missing", "book.nam");
            // read fails on the missing folder and returns false, so || goes on to saveNam, which
            // fails as well; each shows one error.
            Assert.Equal(new[] { s_error, s_error }, answer(DialogResult.OK, () => saved = m.read() || m.saveNam()));
            Assert.False(saved);
        }
    }
}
