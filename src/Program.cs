using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace BuildLocalizationHelper
{
    class Program
    {
        static string[] DefaultSeparators = new string[] { "," };

        static string ResultFileName = "result.csv";              // default (beginner-friendly) name

        /// <summary>
        /// Both input and output use ISO-8859-1, so characters outside Latin-1 are not preserved.
        /// </summary>
        static Encoding DefaultEncoding = Encoding.GetEncoding("iso-8859-1");

        static void Main(string[] args)
        {
            #region Argument processing

            // Check for `--help` case argument (due to its immediate bypass nature, treat it differently
            if (args.Length == 1 && args[0].Equals("--help")) // help on usage is free
            {
                Console.WriteLine("-d: specify custom delimiter\n-k: specify initial key set\n-t: specify translations data set");
                return;
            }

            // Check for `-d`, `-k` and `-t` arguments, needed for useful program operation; if not present, abort
            if (args.Length != 4 && args.Length != 6)
            {
                Console.WriteLine("Error: both input keys and translations should be provided - Use --help for usage");
                return;
            }

            // Parse arguments into proper data structures
            string[] delimiters = null;
            string[] uiLocKeys = null;
            string[] uiLocTranslations = null;
            try
            {
                // Arguments are read in pairs; an unknown switch consumes its following value too,
                // so six arguments without -d still fail the later null check unless -k and -t
                // appear.
                for (int index = 0; index < args.Length; index += 2)
                {
                    switch (args[index])
                    {
                        case "-d":
                            delimiters = new string[] { args[index + 1] };
                            break;

                        // read UI localization keys, contained in a plain text file
                        case "-k":
                            uiLocKeys = File.ReadAllLines(args[index + 1], DefaultEncoding);
                            break;

                        // read UI localization translations, contained in a delimiter-separated file
                        case "-t":
                            uiLocTranslations = File.ReadAllLines(args[index + 1], DefaultEncoding);
                            break;


                        // no default, just skip non-recognized switches
                    }

                }
            }

            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) // missing file or folder, a folder given as a file, or another read error
            {
                Console.WriteLine("Error: 1 or more file paths specified are not legal - Use --help for usage");

                return;
            }

            if (uiLocKeys == null || uiLocTranslations == null) // no values for UI keys/translations set
            {
                Console.WriteLine("Error: -k and -t options must be fulfilled");
                return;
            }

            #endregion

            // Assign default delimiter (',') if needed
            string[] actualSeparators = DefaultSeparators;
            if (delimiters != null)
            {
                actualSeparators = delimiters;
            }

            // Merge localization files
            var localizationLines = new List<string>(); // element indices allow for output order to match keys, we don't need thread-safety

            foreach (var uiKey in uiLocKeys)
            {
                var lineFound = false;
                // The first matching translation wins, so duplicate keys in the -t file after the
                // first are ignored.
                foreach (var translation in uiLocTranslations)
                {
                    // Split with a single-string delimiter array treats the whole string as one
                    // separator, so a multi-character -d value is matched as a unit rather than
                    // per character.
                    var keyValue = translation.Split(actualSeparators, StringSplitOptions.None); // keep as much info as possible, to be consistent with original files
                    // A translation line containing the delimiter inside its text splits into
                    // three or more parts and never matches; only exact two-part lines with an
                    // exact, case-sensitive key are used.
                    if (keyValue.Length == 2 && keyValue[0].Equals(uiKey))
                    {
                        // The first separator is reused for output, so a key "a" with translation
                        // "b" and delimiter ";" writes "a;b".
                        localizationLines.Add(keyValue[0] + actualSeparators[0] + keyValue[1]); // add merged line to be output
                        lineFound = true;
                        break;
                    }
                }

                if (!lineFound) // no replacement: add plain valueless key
                {
                    localizationLines.Add(uiKey);
                }
            }


            // Write merged localization file to disk
            File.WriteAllLines(ResultFileName, localizationLines.ToArray(), DefaultEncoding);
        }
    }
}
