/*
 * Keeps the program's settings in an XML file under the machine-wide common application data
 * folder. The constructor reads that file, or writes one with default values if it is missing. The
 * nested HRSettings class is the shape that gets serialized, and ApplicationSettings wraps it in
 * properties. Most setters call SaveSettings, so each change rewrites the whole file;
 * WorkingDirectory and the _NoSave setters change memory only. Static properties build license and
 * key file paths under a common data folder with its version segment removed.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace HRSettings
{
	/// <summary>
	/// - Loads settings from XML if file exists
	/// - Creates XML file with default settings if file does not exist
	/// </summary>
	public class ApplicationSettings
	{
		/// <summary>
		/// XmlSerializer builds this class with its default constructor and then sets only the
		/// elements found in the file, so any field missing from an older file keeps the
		/// initializer value shown here. The constants are not serialized.
		/// </summary>
		public class HRSettings
		{
            /// <summary>
            /// These names are appended to CommonDataPath by the four static file properties.
            /// </summary>
            public const string LICFILENAME = "lshr.lic";
            public const string PCKEYFILENAME = "lshr.pin";
            public const string TEMPLICFILENAME = "lshrtemp.lic";
            public const string DEMOEXPFILENAME = "hrexp.lic";

            public string monitorApp = "LsHr.exe";
            public string updateApp = "LsUpdMgr.exe";
			public string workingDirectory = "";
            public string rawEtherSpDriver = "pcasp50.sys";
            public string rawEtherMpDriver = "pcamp50.sys";
            public bool localUI = false;
            public string customerReference = String.Empty;
            public string password = String.Empty;
            public string workstationGUID = String.Empty;
            public string serviceURL = String.Empty;
            public int diskDump = 10;
            public int webUpload = 60;
		}

		/// <summary>
		/// Assigned on every path through the constructor, including the failure path, so the
		/// properties can use it without a null check.
		/// </summary>
		private HRSettings	hrSettings;

		/// <summary>
		/// Any failure, such as unreadable XML or access denied, is written to the console and
		/// replaced by defaults in memory. Nothing is rethrown, so construction itself does not
		/// fail.
		/// </summary>
		public ApplicationSettings()
		{
			try
			{
				if(!Directory.Exists(ConfigPath))
				{
					Directory.CreateDirectory(ConfigPath);
				}

				if(File.Exists(FullConfigFilename))
				{
					XmlSerializer serializer =
						new XmlSerializer(typeof(HRSettings));
					using(XmlTextReader xtr = new XmlTextReader(FullConfigFilename))
					{
						// With no resolver, external entities and DTD references in the file are
						// not fetched while reading.
						xtr.XmlResolver = null;
						hrSettings = (HRSettings)serializer.Deserialize(xtr);
					}
				}
				else
				{
					hrSettings = new HRSettings();
					// Writes the defaults so the file exists on the next start.
					SaveSettings();
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				hrSettings = new HRSettings();
			}
		}

		public string MonitorApplicationName
		{
			get { return hrSettings.monitorApp; }
		}

		public string UpdateApplicationName
		{
			get { return hrSettings.updateApp; }
		}

		public string WorkingDirectory
		{
			get { return hrSettings.workingDirectory; }
			set { hrSettings.workingDirectory = value; }
		}

		public string RawEtherSpDriver
		{
			get { return hrSettings.rawEtherSpDriver; }
		}

		public string RawEtherMpDriver
		{
			get { return hrSettings.rawEtherMpDriver; }
		}

		public bool ShowLocalUI
        {
            get { return hrSettings.localUI; }
            set 
            {
                hrSettings.localUI = value;
                SaveSettings();
            }
        }

        private static string CommonDataPath
        {
            get
            {
                string path = String.Empty;
                string appVersion = String.Empty;

                // capture the path from common data and remove the application version
                // this guarantees that we're always statically referencing the common
                // application data files and not the application version folder
                try
                {     
                    path = Application.CommonAppDataPath;
                    appVersion = Path.DirectorySeparatorChar + Application.ProductVersion;
                    // IndexOf finds the first match; if the version text is absent, the path is
                    // kept whole.
                    int index = path.IndexOf(appVersion);
                    if (index != -1)
                    {
                        path = path.Substring(0, index);
                    }
                }
                catch (Exception)
                {
                    path = String.Empty;
                }               
                return path;
            }
        }

        /// <summary>
        /// The four file properties share one pattern: CommonDataPath, then a separator, then the
        /// file's constant name.
        /// </summary>
        public static string LicenseFile
        {
            get
            {
                String fileName = String.Empty;
                try
                {
                    fileName = CommonDataPath;
                    fileName += Path.DirectorySeparatorChar + HRSettings.LICFILENAME;
                }
                catch (Exception)
                {
                    fileName = String.Empty;
                }                
                return fileName;
            }
        }

        public static string TempLicenseFile
        {
            get
            {
                String fileName = String.Empty;
                try
                {
                    fileName = CommonDataPath;
                    fileName += Path.DirectorySeparatorChar + HRSettings.TEMPLICFILENAME;
                }
                catch (Exception)
                {
                    fileName = String.Empty;
                }
                return fileName;
            }
        }

        public static string PCKeyFile
        {
            get
            {
                String fileName = String.Empty;
                try
                {
                    fileName = CommonDataPath;
                    fileName += Path.DirectorySeparatorChar + HRSettings.PCKEYFILENAME;
                }
                catch (Exception)
                {
                    fileName = String.Empty;
                }
                return fileName;
            }
        }

        public static string DemoExpirationFile
        {
            get
            {
                String fileName = String.Empty;
                try
                {
                    fileName = CommonDataPath;
                    fileName += Path.DirectorySeparatorChar + HRSettings.DEMOEXPFILENAME;
                }
                catch (Exception)
                {
                    fileName = String.Empty;
                }
                return fileName;
            }
        }

        public string CustomerReference
        {
            get { return hrSettings.customerReference; }
            set 
            {
                hrSettings.customerReference = value;
                SaveSettings();
            }
        }

        public string Password
        {
            // Decrypts on every read, so the stored field always holds the protected form.
            get { return Unprotect(hrSettings.password); }
            set 
            {
                hrSettings.password = Protect(value);
                SaveSettings();
            }
        }

        /// <summary>
        /// Changes memory only; the value is written to the file when SaveSettings is next called.
        /// </summary>
        public string CustomerReference_NoSave
        {
            get { return hrSettings.customerReference; }
            set 
            {
                hrSettings.customerReference = value;
            }
        }

        public string Password_NoSave
        {
            get { return Unprotect(hrSettings.password); }
            set
            {
                hrSettings.password = Protect(value);
            }
        }

        // the password is kept in Settings.xml encrypted for this machine (DPAPI),
        // as the file lies in the machine-wide data folder; a password that was
        // saved in plain text before is read as it stands
        private static string Protect(string password)
        {
            // Null or empty is stored as is, so an empty password stays empty in the file rather
            // than becoming ciphertext.
            if (String.IsNullOrEmpty(password))
                return password;
            // LocalMachine scope lets any account on this machine decrypt the value, while another
            // machine cannot. Base64 keeps the bytes valid as XML text.
            return Convert.ToBase64String(ProtectedData.Protect(
                Encoding.UTF8.GetBytes(password), null, DataProtectionScope.LocalMachine));
        }

        private static string Unprotect(string password)
        {
            // If Base64 decoding or decryption throws, the stored text is returned unchanged; a
            // null field therefore reads back as null.
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(
                    Convert.FromBase64String(password), null, DataProtectionScope.LocalMachine));
            }
            catch (Exception)
            {
                return password;
            }
        }

        public int DiskDump
        {
            get { return hrSettings.diskDump; }
            // The in-memory value changes before the save, so if SaveSettings throws, memory and
            // file differ.
            set { hrSettings.diskDump = value; SaveSettings(); }
        }
        
        public int WebUpload
        {
            get { return hrSettings.webUpload; }
            set { hrSettings.webUpload = value; SaveSettings(); }
        }

        public string WorkstationGUID
        {
            get { return hrSettings.workstationGUID; }
            set { hrSettings.workstationGUID = value; SaveSettings(); }
        }

        public string ServiceURL
        {
            get { return hrSettings.serviceURL; }
            set { hrSettings.serviceURL = value; SaveSettings(); }
        }
        
        /// <summary>
        /// Replaces the whole file with the current hrSettings. Errors are logged and rethrown, so
        /// any setter that saves passes the failure on to its caller.
        /// </summary>
        public void SaveSettings()
        {
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(HRSettings));
				TextWriter writer = new StreamWriter(FullConfigFilename);
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				// An empty prefix mapped to an empty namespace stops the serializer from adding
				// its default xsi and xsd declarations to the root element.
				ns.Add("", "");
				serializer.Serialize(writer, hrSettings, ns);
				writer.Close();
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				throw;
			}

        }

		private string FullConfigFilename
		{
			// This file sits in ConfigPath, which comes from the special folder rather than from
			// CommonDataPath, so the two folders need not be the same.
			get { return Path.Combine(ConfigPath, "Settings.xml"); }
		}

		private string ConfigPath
		{
			// Recomputed on every call: the common application data folder joined with two fixed
			// folder names.
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LANScan Software", "HR"); }
		}
	}
}
