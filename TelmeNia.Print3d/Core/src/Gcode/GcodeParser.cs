/*
 * Reads a G-code file once, line by line, filling a Gcode with print time, filament length and
 * volume, slicer name and thumbnails. The text after each ';' is checked for thumbnail blocks, the
 * slicer name and the slicer's time and filament summaries, keeping the first of each. The code
 * before it is split into letter-number words, and G0/G1 moves are replayed with the current
 * feedrate and absolute or relative modes to add up seconds and net extrusion. At the end the
 * comment values win when asked for and found, otherwise the replayed ones do. All parsing state
 * lives in locals, so the shared instance carries nothing between calls.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using TelmeNia.Parser.Gcode.Slicer;

namespace TelmeNia.Parser.Gcode;

/// <summary>
/// Reads print time, filament use, slicer and thumbnails from a G-code file. The slicer's summary
/// comments are used when asked for and present; otherwise the moves are replayed.
/// </summary>
public partial class GcodeParser
{
    public static GcodeParser Instance { get; } = new();

    /// <summary>Feedrate (mm/min) assumed until the file sets one.</summary>
    const double StartFeedrate = 1500;

    [GeneratedRegex(@"generated (?:by|with) ([A-Za-z][\w\-.]*)", RegexOptions.IgnoreCase)] private static partial Regex SlicerRegex();
    /// <summary>
    /// Group s holds plain seconds after "TIME:"; group d holds duration text for ParseDuration.
    /// </summary>
    [GeneratedRegex(@"^(?:TIME:\s*(?<s>[\d.]+)|estimated printing time[^=]*=(?<d>.+)|total estimated time:(?<d>.+)|Build time:(?<d>.+))", RegexOptions.IgnoreCase)] private static partial Regex TimeRegex();
    [GeneratedRegex(@"(\d+(?:\.\d+)?)\s*(d|h|m|s)", RegexOptions.IgnoreCase)] private static partial Regex DurationPartRegex();
    /// <summary>
    /// Group u is the unit (mm or cm3), v a comma-separated list that is summed, and m a trailing
    /// metre mark; "Filament used: 1.2m" gives 1200 mm.
    /// </summary>
    [GeneratedRegex(@"^(?:filament used \[(?<u>mm|cm3)\]\s*=|Filament used:|Filament length:)\s*(?<v>[\d.,\s]+)(?<m>m\b)?", RegexOptions.IgnoreCase)] private static partial Regex FilamentRegex();
    [GeneratedRegex(@"^thumbnail(?:_\w+)? (begin|end)", RegexOptions.IgnoreCase)] private static partial Regex ThumbnailRegex();
    /// <summary>
    /// The line is upper-cased before matching, so lowercase words like "x12.5" are found too.
    /// </summary>
    [GeneratedRegex(@"([A-Z])(-?\d*\.?\d+)")] private static partial Regex WordRegex();

    /// <summary>Reads the file of <paramref name="gc"/> and fills its results.</summary>
    /// <param name="readCommentsIfSupported">Take time and filament from the slicer's comments where it wrote them.</param>
    public async Task<Gcode> FromGcodeAsync(Gcode gc, IProgress<int>? progress, CancellationToken ct, bool readCommentsIfSupported, SlicerPrinterConfiguration? config)
    {
        config ??= SlicerPrinterConfiguration.Default;
        // These stay null until a comment supplies them, and ??= keeps the first value found.
        double? commentSeconds = null, commentLengthMm = null, commentVolume = null;
        double x = 0, y = 0, z = 0, e = 0, feed = StartFeedrate, seconds = 0, length = 0;
        bool relative = false, relativeE = false;
        StringBuilder? thumbnail = null;
        using FileStream stream = File.OpenRead(gc.FilePath);
        using StreamReader reader = new(stream);
        // Starts at -1 so that the first percentage is always reported.
        int reported = -1;
        string? line;
        while ((line = await reader.ReadLineAsync(ct)) is not null)
        {
            int comment = line.IndexOf(';');
            if (comment >= 0)
            {
                string text = line[(comment + 1)..].Trim();
                if (ThumbnailRegex().Match(text) is { Success: true } tm)
                {
                    // Base64 lines between begin and end are joined; an end without a begin is
                    // ignored.
                    if (tm.Groups[1].Value.Equals("begin", StringComparison.OrdinalIgnoreCase)) thumbnail = new();
                    else if (thumbnail is not null) { gc.Thumbnails.Add(Convert.FromBase64String(thumbnail.ToString())); thumbnail = null; }
                }
                else if (thumbnail is not null) thumbnail.Append(text);
                else if (gc.SlicerName is null && SlicerRegex().Match(text) is { Success: true } sm) gc.SlicerName = sm.Groups[1].Value;
                else if (TimeRegex().Match(text) is { Success: true } time)
                    commentSeconds ??= time.Groups["s"].Success ? Number(time.Groups["s"].Value) : ParseDuration(time.Groups["d"].Value);
                else if (FilamentRegex().Match(text) is { Success: true } fm)
                {
                    // For example "1.5, 2.5" sums to 4.
                    double sum = fm.Groups["v"].Value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Sum(Number);
                    if (fm.Groups["u"].Value.Equals("cm3", StringComparison.OrdinalIgnoreCase)) commentVolume ??= sum;
                    else commentLengthMm ??= fm.Groups["m"].Success ? sum * 1000 : sum;
                }
                // Drops the comment so that its text yields no words.
                line = line[..comment];
            }
            Dictionary<char, double> words = [];
            // If a letter appears twice, the later word overwrites the earlier one.
            foreach (Match word in WordRegex().Matches(line.ToUpperInvariant())) words[word.Groups[1].Value[0]] = Number(word.Groups[2].Value);
            if (words.TryGetValue('G', out double g))
            {
                switch (g)
                {
                    case 0 or 1:
                        if (words.TryGetValue('F', out double f) && f > 0) feed = f;
                        // A missing axis keeps its position; in relative mode the value is added
                        // to it.
                        double Next(char axis, double current, bool rel) => words.TryGetValue(axis, out double v) ? (rel ? current + v : v) : current;
                        // E is also relative after M83, even when the axes are absolute.
                        double nx = Next('X', x, relative), ny = Next('Y', y, relative), nz = Next('Z', z, relative), ne = Next('E', e, relative || relativeE);
                        double distance = Math.Sqrt((nx - x) * (nx - x) + (ny - y) * (ny - y) + (nz - z) * (nz - z));
                        // Feed is in mm/min, so dividing by feed/60 gives seconds: 100 mm at F3000
                        // takes 100 / 50 = 2 s. A move that only extrudes is timed by its E
                        // distance.
                        seconds += (distance > 0 ? distance : Math.Abs(ne - e)) / (feed / 60);
                        // Retractions subtract, so the length is the net extrusion.
                        length += ne - e;
                        (x, y, z, e) = (nx, ny, nz, ne);
                        break;
                    // G4 P is in milliseconds; otherwise S is taken as seconds, or 0.
                    case 4: seconds += words.TryGetValue('P', out double ms) ? ms / 1000 : words.GetValueOrDefault('S'); break;
                    // G90 also returns E to absolute mode.
                    case 90: relative = false; relativeE = false; break;
                    case 91: relative = true; break;
                    // G92 only resets E, so the next moves measure extrusion from the new value.
                    case 92: if (words.TryGetValue('E', out double setE)) e = setE; break;
                }
            }
            else if (words.TryGetValue('M', out double mcode)) { if (mcode == 82) relativeE = false; else if (mcode == 83) relativeE = true; }

            // The percentage is based on the bytes read from the stream.
            int percent = stream.Length > 0 ? (int)(stream.Position * 100 / stream.Length) : 100;
            if (percent != reported) progress?.Report(gc.Progress = reported = percent);
        }
        // This is the filament cross-section in mm²; 1.75 mm gives about 2.405 mm².
        double area = Math.PI * Math.Pow(config.FilamentDiameter / 2, 2);
        bool useComments = readCommentsIfSupported;
        // Divides by 3600 because PrintTime is in hours.
        gc.PrintTime = (useComments && commentSeconds is double cs ? cs : seconds) / 3600;
        gc.ExtrudedFilamentLength = useComments && commentLengthMm is double cl ? cl : length;
        // mm³ divided by 1000 gives cm³: 1000 mm × 2.405 mm² = 2405 mm³, or 2.405 cm³.
        gc.ExtrudedFilamentVolume = useComments && commentVolume is double cv ? cv : gc.ExtrudedFilamentLength * area / 1000;
        return gc;
    }

    /// <summary>
    /// Uses the invariant culture, so '.' is the decimal point; text that does not parse counts as
    /// 0.
    /// </summary>
    static double Number(string text) => double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0;

    /// <summary>Reads durations like "1d 2h 3m 4s" or "1 hours 20 minutes" into seconds.</summary>
    static double ParseDuration(string text) => DurationPartRegex().Matches(text).Sum(m => Number(m.Groups[1].Value) * char.ToLowerInvariant(m.Groups[2].Value[0]) switch
    {
        'd' => 86400,
        'h' => 3600,
        'm' => 60,
        _ => 1,
    });
}
