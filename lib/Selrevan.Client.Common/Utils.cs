/*
 * Shared static helpers for the client: localized text lookup, a small line-based INI reader and
 * writer, copying a DataGrid selection as tab-separated text, and pumping the WPF dispatcher. The
 * two INI methods share one lock and the same header and key matching helpers, so a value SetINI
 * writes is one GetINI can find.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selrevan.Client.Common.Log;
using Selrevan.Client.Common.Properties;

namespace Selrevan.Client.Common
{
    public static class Utils
    {
        /// <summary>
        /// Serialises INI reads and rewrites within this process, so a read on one thread never
        /// sees a file another thread is still rewriting.
        /// </summary>
        private static readonly object iniLock = new object();

        /// <summary>
        /// The text of key for the current UI culture (zh-CN neutral, en-US); the key itself when unknown.
        /// </summary>
        public static string Localize(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                // Null or empty keys are returned unchanged and never looked up.
                return key;
            }
            string text = Strings.ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
            // Falling back to the key makes a missing translation show its key instead of blank
            // text.
            return text ?? key;
        }

        /// <summary>
        /// Writes key=value into [section] of an INI file, creating the file, section or key as needed.
        /// Errors are logged, not thrown.
        /// </summary>
        public static void SetINI(string section, string key, string value, string file)
        {
            try
            {
                lock (iniLock)
                {
                    // The whole file is read, edited in memory and rewritten; a file that does not
                    // exist starts as an empty list.
                    List<string> lines = File.Exists(file) ? File.ReadAllLines(file, Encoding.UTF8).ToList() : new List<string>();
                    string entry = key + "=" + value;
                    // sectionLine marks the matching header. insertAt follows the section's last
                    // non-blank line, so a new key goes after the existing keys rather than after
                    // trailing blank lines.
                    int sectionLine = -1;
                    int insertAt = -1;
                    for (int i = 0; i < lines.Count; i++)
                    {
                        string line = lines[i].Trim();
                        if (IsSectionHeader(line))
                        {
                            // The next header after the matched section ends the scan, so only the
                            // first section with that name is edited.
                            if (sectionLine >= 0)
                            {
                                break;
                            }
                            if (IsSection(line, section))
                            {
                                sectionLine = i;
                                insertAt = i + 1;
                            }
                        }
                        else if (sectionLine >= 0 && line.Length > 0)
                        {
                            // Keys match ignoring case and the spaces around '='; the replaced
                            // line is written as key=value without its old spacing.
                            if (IsKey(line, key))
                            {
                                lines[i] = entry;
                                File.WriteAllLines(file, lines, Encoding.UTF8);
                                return;
                            }
                            insertAt = i + 1;
                        }
                    }
                    // Example: for a file holding [A] and x=1, SetINI("B","y","2") appends [B] and
                    // y=2 at the end, while SetINI("A","z","3") inserts z=3 right after x=1.
                    if (sectionLine < 0)
                    {
                        lines.Add("[" + section + "]");
                        lines.Add(entry);
                    }
                    else
                    {
                        lines.Insert(insertAt, entry);
                    }
                    File.WriteAllLines(file, lines, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                // Errors reach only the error log, so the caller cannot tell that a write failed.
                WinLog.WriteError(string.Format("SetINI [{0}] {1} in {2} failed: {3}", section, key, file, ex.Message));
            }
        }

        /// <summary>
        /// Reads key from [section] of an INI file; defaultValue when the file, section or key is missing.
        /// </summary>
        public static string GetINI(string section, string key, string defaultValue, string file)
        {
            try
            {
                lock (iniLock)
                {
                    if (!File.Exists(file))
                    {
                        return defaultValue;
                    }
                    bool inSection = false;
                    foreach (string rawLine in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        string line = rawLine.Trim();
                        if (IsSectionHeader(line))
                        {
                            // Every header with a matching name turns matching back on, so the
                            // first matching key in file order wins, whichever of those sections
                            // holds it.
                            inSection = IsSection(line, section);
                        }
                        else if (inSection && IsKey(line, key))
                        {
                            // The value is everything after the first '=', trimmed, so a value may
                            // itself contain '='.
                            return line.Substring(line.IndexOf('=') + 1).Trim();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WinLog.WriteError(string.Format("GetINI [{0}] {1} in {2} failed: {3}", section, key, file, ex.Message));
            }
            // Also reached when the section or key is absent or when reading threw.
            return defaultValue;
        }

        private static bool IsSectionHeader(string line)
        {
            return line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal);
        }

        private static bool IsSection(string line, string section)
        {
            // Strips the brackets and spaces and ignores case: for example, "[ Net ]" matches
            // section "net".
            return string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsKey(string line, string key)
        {
            int separator = line.IndexOf('=');
            // separator > 0 rejects lines without '=' and lines whose key part is empty.
            return separator > 0 && string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies the selected cells' text to the Clipboard: one line per row, cells separated by tabs.
        /// </summary>
        public static void DataGridCellInfoToClipboard(DataGrid dataGrid)
        {
            if (dataGrid == null || dataGrid.SelectedCells.Count == 0)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            // Invalid cells are dropped. Cells are grouped by row item and rows are ordered by
            // their position in Items, so the text follows grid order rather than the order in
            // which cells were selected.
            var rows = dataGrid.SelectedCells.Where(cell => cell.IsValid)
                                             .GroupBy(cell => cell.Item)
                                             .OrderBy(row => dataGrid.Items.IndexOf(row.Key));
            foreach (var row in rows)
            {
                // DisplayIndex orders the cells as the columns appear on screen, and each column
                // supplies its own clipboard text for the cell.
                IEnumerable<string> cells = row.OrderBy(cell => cell.Column.DisplayIndex)
                                               .Select(cell => Convert.ToString(cell.Column.OnCopyingCellClipboardContent(cell.Item), CultureInfo.CurrentCulture));
                text.AppendLine(string.Join("\t", cells));
            }
            // AppendLine leaves a newline after the last row as well.
            Clipboard.SetText(text.ToString());
        }

        /// <summary>
        /// Runs the element's dispatcher until the work queued above Background priority (layout, rendering) is done.
        /// Call it on the element's thread.
        /// </summary>
        public static void ForceUpdateUI(DependencyObject element)
        {
            DispatcherFrame frame = new DispatcherFrame();
            // Background priority is below layout and render work, so this callback runs only
            // after that queued work is done, and it then ends the nested frame.
            element.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(state =>
            {
                ((DispatcherFrame)state).Continue = false;
                return null;
            }), frame);
            // Blocks here in a nested message loop until the callback stops the frame.
            Dispatcher.PushFrame(frame);
        }
    }
}
