/*
 * Declares one static string-to-int dictionary field, null until something assigns it.
 */
using System.Collections.Generic;
using Archiver.Cald;
using UnDllerNet.Properties;

internal class Lookup { internal static Dictionary<string, int> Entries; }
