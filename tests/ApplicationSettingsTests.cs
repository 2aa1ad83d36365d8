/*
 * Tests the application's settings store against the machine's real common application data
 * folder. Each test object records the folders there and the settings file's bytes, removes the
 * file, and on Dispose deletes new folders and puts the file back. Main runs in a separate
 * application domain to read the license file paths under a chosen entry assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HRSettings;
using Xunit;

namespace Tests
{
    /// <summary>
    /// ApplicationSettings writes to the machine's real common application data
    /// folder: each test removes the folders it made there and puts back the
    /// settings file it found.
    /// </summary>
    public class ApplicationSettingsTests : IDisposable
    {
        static readonly string CommonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        static readonly string SettingsFile = Path.Combine(CommonData, "LANScan Software", "HR", "Settings.xml");

        /// <summary>
        /// Field initializers run for each test, since xUnit builds a new instance per test, so the
        /// snapshot is taken before every test.
        /// </summary>
        readonly string[] foldersBefore = Directory.GetDirectories(CommonData);
        readonly byte[] settingsBefore = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;

        public ApplicationSettingsTests()
        {
            // The file is removed so each test starts from the defaults and not from the machine's
            // own settings.
            if (settingsBefore != null)
                File.Delete(SettingsFile);
        }

        public void Dispose()
        {
            // Only folders that did not exist at the snapshot are deleted, with their contents.
            foreach (string folder in Directory.GetDirectories(CommonData).Except(foldersBefore))
                Directory.Delete(folder, true);
            if (settingsBefore != null)
                File.WriteAllBytes(SettingsFile, settingsBefore);
            else if (File.Exists(SettingsFile))
                File.Delete(SettingsFile);
        }

        [Fact]
        public void ASavedSettingIsReadBackButANoSaveSettingIsNotAndThePasswordIsSavedEncrypted()
        {
            ApplicationSettings first = new ApplicationSettings();
            first.CustomerReference = "ACME-1";
            // A _NoSave property holds its value in memory only, so a second instance reading the
            // file sees an empty password.
            first.Password_NoSave = "secret";

            ApplicationSettings second = new ApplicationSettings();
            Assert.Equal("ACME-1", second.CustomerReference);
            Assert.Equal("", second.Password);

            second.Password = "secret";
            // The password is written to the file, but not as its plain text.
            Assert.DoesNotContain("secret", File.ReadAllText(SettingsFile));
            Assert.Equal("secret", new ApplicationSettings().Password);
        }

        [Fact]
        public void ACorruptSettingsFileGivesTheDefaultsAndItsMessageAndIsSavedOver()
        {
            new ApplicationSettings().DiskDump = 3;
            // An unclosed element makes the file invalid XML.
            File.WriteAllText(SettingsFile, "<HRSettings><diskDump>");

            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // The load error goes to the console. It is captured here, and the finally puts the
            // real console back even if the constructor throws.
            Console.SetOut(output);
            ApplicationSettings settings;
            try
            {
                settings = new ApplicationSettings();
            }
            finally
            {
                Console.SetOut(console);
            }

            // 10 is the default used when the file cannot be read; the 3 saved before is lost.
            Assert.Equal(10, settings.DiskDump);
            Assert.Contains("XML", output.ToString());

            settings.DiskDump = 42;
            // A later save writes over the corrupt file, so a fresh instance reads 42.
            Assert.Equal(42, new ApplicationSettings().DiskDump);
        }

        /// <summary>
        /// Run as the entry assembly of an application domain: Windows Forms names
        /// the common application data folders after the entry assembly.
        /// </summary>
        public static void Main()
        {
            // CommonAppDataPath ends in a version folder; GetDirectoryName drops it. Values pass
            // back to the calling domain through SetData.
            AppDomain.CurrentDomain.SetData("folder", Path.GetDirectoryName(Application.CommonAppDataPath));
            AppDomain.CurrentDomain.SetData("files", new string[] {
                ApplicationSettings.LicenseFile, ApplicationSettings.TempLicenseFile,
                ApplicationSettings.PCKeyFile, ApplicationSettings.DemoExpirationFile });
        }

        [Fact]
        public void LicenceFilesLieInTheCommonDataFolderWithoutTheVersionFolder()
        {
            // A new domain lets this assembly run as the entry assembly, which the folder names
            // depend on.
            AppDomain application = AppDomain.CreateDomain("HR", null, AppDomain.CurrentDomain.SetupInformation);
            application.ExecuteAssembly(typeof(ApplicationSettingsTests).Assembly.Location);
            string folder = (string)application.GetData("folder");
            string[] files = (string[])application.GetData("files");
            // The values are read before unloading, because the domain's data is lost when it
            // unloads.
            AppDomain.Unload(application);

            Assert.Equal(new[] { "lshr.lic", "lshrtemp.lic", "lshr.pin", "hrexp.lic" }.Select(name => Path.Combine(folder, name)), files);
        }
    }
}
