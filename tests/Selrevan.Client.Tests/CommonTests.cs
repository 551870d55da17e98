/*
 * Checks Utils.Localize against the thread's UI culture, checks that both string tables have the
 * same placeholders in their neutral and en-US texts, and checks that Utils.SetINI replaces a
 * value in place instead of adding another. Each instance writes its own temporary INI file and,
 * in Dispose, restores the UI culture that the tests change.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using Selrevan.Client.Common;
using Selrevan.Client.Common.Properties;
using Xunit;

namespace Selrevan.Client.Tests
{
    /// <summary>
    /// The string tables and the INI file (Login.cache) that the login and the main window rest on.
    /// </summary>
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// A Guid name keeps tests that run in parallel from sharing one INI file.
        /// </summary>
        private readonly string iniFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cache");
        private readonly CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = uiCulture;
            File.Delete(iniFile);
        }

        [Fact]
        public void LocalizeFollowsTheCultureAndGivesAnUnknownKeyBack()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            Assert.Equal("OK", Utils.Localize("ui.common.ok"));
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            Assert.Equal("确定", Utils.Localize("ui.common.ok"));
            // An unknown key comes back unchanged, not null or empty.
            Assert.Equal("no.such.key", Utils.Localize("no.such.key"));
        }

        [Fact]
        public void EveryTextHasTheSamePlaceholdersInBothLanguages()
        {
            foreach (ResourceManager table in new[] { Strings.ResourceManager, Selrevan.Client.Plat.Properties.Resources.ResourceManager })
            {
                // The neutral set may fall back to parents, but en-US uses tryParents false, so a
                // key missing from the en-US table gives null and fails the next assertion instead
                // of quietly showing the neutral text.
                ResourceSet neutral = table.GetResourceSet(CultureInfo.InvariantCulture, true, true);
                ResourceSet english = table.GetResourceSet(new CultureInfo("en-US"), true, false);

                foreach (DictionaryEntry entry in neutral)
                {
                    string key = (string)entry.Key;
                    string translated = english.GetString(key);
                    Assert.True(translated != null, key + " has no en-US text");
                    // Placeholders are compared as sorted lists, so word order may differ between
                    // languages but each {n} must appear in both; "{1} of {0}" and "{0}: {1}" both
                    // give "{0},{1}".
                    Assert.True(Placeholders((string)entry.Value) == Placeholders(translated), key + " has other placeholders in en-US");
                }
            }
        }

        [Fact]
        public void IniKeepsOneValuePerSectionAndKey()
        {
            Utils.SetINI("login", "ip", "10.0.0.1", iniFile);
            Utils.SetINI("other", "ip", "other", iniFile);
            Utils.SetINI("login", "user", "admin", iniFile);
            // Writes login/ip a second time, after keys in another section and a different key, so
            // the check below shows the old value was replaced in place.
            Utils.SetINI("login", "ip", "127.0.0.1", iniFile);

            Assert.Equal("127.0.0.1", Utils.GetINI("login", "ip", "", iniFile));
            Assert.Equal("admin", Utils.GetINI("login", "user", "", iniFile));
            Assert.Equal("other", Utils.GetINI("other", "ip", "", iniFile));
            // A key that is missing returns the default that was passed in.
            Assert.Equal("default", Utils.GetINI("login", "LoginList", "default", iniFile));
            Assert.Single(File.ReadAllLines(iniFile), line => line.StartsWith("ip=127.0.0.1"));
        }

        private static string Placeholders(string text)
        {
            return string.Join(",", Regex.Matches(text, @"\{\d+\}").Cast<Match>().Select(match => match.Value).OrderBy(value => value));
        }
    }
}
