/*
 * End-to-end tests that run the built helper as a separate dotnet process in a throwaway
 * directory. Each test checks what it printed and the result.csv it wrote: help text, key-ordered
 * merging, custom delimiters, error paths and matching rules.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace BuildLocalizationHelper.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Inputs are written and result.csv is read with the same single-byte encoding, so the é
        /// in MatchingRules checks that non-ASCII bytes survive the round trip.
        /// </summary>
        static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        // Starts the built program in a fresh directory holding the given files; returns what it
        // printed and the contents of result.csv (null when none was written).
        static (string Output, string Result) Run(string keys, string translations, params string[] args)
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "keys.txt"), keys, Latin1);
            File.WriteAllText(Path.Combine(dir, "translations.csv"), translations, Latin1);
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true };
            // The program's assembly is found next to the test binaries, while the working
            // directory stays the temp folder so that relative paths like keys.txt resolve there.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "BuildLocalizationHelper.dll"));
            foreach (var arg in args) start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Standard output is read to the end before WaitForExit, so a full pipe buffer cannot
            // block the child while the test waits on it.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            var resultPath = Path.Combine(dir, "result.csv");
            var result = File.Exists(resultPath) ? File.ReadAllText(resultPath, Latin1) : null;
            // The directory is deleted only after result.csv has been read into memory.
            Directory.Delete(dir, true);
            return (output, result);
        }

        [Fact]
        public void HelpPrintsUsage()
        {
            var (output, result) = Run("", "", "--help");
            Assert.Contains("-d: specify custom delimiter", output);
            Assert.Contains("-k: specify initial key set", output);
            Assert.Contains("-t: specify translations data set", output);
            Assert.Null(result);
        }

        [Fact]
        public void MergesTranslationsInKeyOrder()
        {
            var (_, result) = Run("b\na\nc\n", "a,Alpha\nb,Beta\n", "-k", "keys.txt", "-t", "translations.csv");
            // Output follows keys.txt order (b, a, c), and a key with no translation, c, is
            // written alone.
            Assert.Equal("b,Beta\na,Alpha\nc\n", result);
        }

        [Fact]
        public void MultiCharacterDelimiterIsOneSeparator()
        {
            var (_, result) = Run("a\nb\n", "a;;x;y\nb;z\n", "-d", ";;", "-k", "keys.txt", "-t", "translations.csv");
            // ";;" splits "a;;x;y" into a and x;y, so the line is kept whole; "b;z" has no ";;",
            // so b gets no translation.
            Assert.Equal("a;;x;y\nb\n", result);
        }

        [Fact]
        public void BadInvocationsPrintErrorsAndWriteNothing()
        {
            var (output, result) = Run("a\n", "a,x\n", "-k", "keys.txt");
            Assert.Contains("both input keys and translations should be provided", output);
            Assert.Null(result);

            (output, result) = Run("a\n", "a,x\n", "-k", "missing.txt", "-t", "translations.csv");
            Assert.Contains("1 or more file paths specified are not legal", output);
            Assert.Null(result);

            (output, result) = Run("a\n", "a,x\n", "-k", "keys.txt", "-t", Path.Combine("missing", "translations.csv"));
            Assert.Contains("1 or more file paths specified are not legal", output);
            Assert.Null(result);

            (output, result) = Run("a\n", "a,x\n", "-k", ".", "-t", "translations.csv");
            Assert.Contains("1 or more file paths specified are not legal", output);
            Assert.Null(result);

            (output, result) = Run("a\n", "a,x\n", "-d", ";", "-k", "keys.txt");
            Assert.Contains("-k and -t options must be fulfilled", output);
            Assert.Null(result);
        }

        [Fact]
        public void MatchingRules()
        {
            // Expected output shows the first duplicate for a winning, b,x,y with three fields
            // dropped, and C not matching c.
            var (_, result) = Run("a\nb\nc\nd\u00e9\n", "a,first\na,second\nb,x,y\nC,z\nd\u00e9,caf\u00e9\n",
                "-k", "keys.txt", "-t", "translations.csv");
            Assert.Equal("a,first\nb\nc\nd\u00e9,caf\u00e9\n", result);
        }
    }
}
