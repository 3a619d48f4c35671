/*
 * Grants component licenses tied to the machine's network adapter. GetLicense builds a key from
 * the MAC address of the first IP-enabled adapter. It accepts that key if it matches one saved in
 * a runtime license context, or the full text of a license.dat file next to the assembly. A key
 * matched from the file is written back into the context. Otherwise a message box is shown and a
 * license with the key "evaluate" is returned, so GetLicense returns a license even without a
 * match.
 */
namespace LicenseDemo
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System;
    using System.IO;
    using System.Management;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Windows.Forms;

    [ReflectionPermission(SecurityAction.Deny, MemberAccess = false, ReflectionEmit = false)]
    class MyLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// License object handed out by the provider; it only carries the key string, and Dispose
        /// drops both references.
        /// </summary>
        private class MyLicense : License
        {
            private string mLicenseKey = null;
            private MyLicenseProvider mProvider = null;

            public MyLicense(MyLicenseProvider provider, string key)
            {
                mProvider = provider;
                mLicenseKey = key;
            }

            public override string LicenseKey
            {
                get
                {
                    return mLicenseKey;
                }
            }

            public override void Dispose()
            {
                mProvider = null;
                mLicenseKey = null;
            }
        }

        public MyLicenseProvider()
        {
        }

        /// <summary>
        /// Queries WMI for network adapter configurations and takes the MAC of the first one whose
        /// IPEnabled is true, replacing colons with dashes; returns null when no adapter is
        /// IP-enabled.
        /// </summary>
        private string GetMacAddress()
        {
            string address = null;
            ManagementClass nics = new ManagementClass("WIN32_NetworkAdapterConfiguration");
            ManagementObjectCollection nicCollection = nics.GetInstances();

            foreach (ManagementObject mo in nicCollection)
            {
                if ((bool)mo["IPEnabled"])
                {
                    address = mo["MacAddress"].ToString().Replace(":", "-");
                    break;
                }
            }

            return address;
        }

        /// <summary>
        /// Resolves the directory of the assembly defining this provider type, preferring the
        /// context's type resolution service and falling back to the module's file path when that
        /// service is absent or returns no path.
        /// </summary>
        private string GetAssemblyPath(LicenseContext context)
        {
            string path = null;
            Type type = this.GetType();
            ITypeResolutionService typeResService = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
            if (typeResService != null)
            {
                path = typeResService.GetPathOfAssembly(type.Assembly.GetName());
            }
            if (path == null)
            {
                path = type.Module.FullyQualifiedName;
            }
            return Path.GetDirectoryName(path);
        }

        private string Encrypt(string source)
        {
            return source;
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            MyLicense myLicense = null;
            string mac = GetMacAddress();
            string key = Encrypt(mac);

            if (context != null)
            {
                // 运行环境
                if (context.UsageMode == LicenseUsageMode.Runtime)
                {
                    // The key saved in the context must equal the machine-derived key exactly,
                    // case included.
                    string temp = context.GetSavedLicenseKey(type, null);
                    if (key.Equals(temp))
                    {
                        return new MyLicense(this, key);
                    }
                }

                // 再查全局的授权
                if (myLicense == null)
                {
                    string dir = GetAssemblyPath(context);
                    string filename = Path.Combine(dir, "license.dat");
                    if (File.Exists(filename))
                    {
                        Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                        StreamReader streamReader = new StreamReader(stream);
                        // The entire file text is compared with the key, so any extra characters
                        // such as a trailing newline prevent a match.
                        string content = streamReader.ReadToEnd();
                        streamReader.Close();
                        stream.Close();
                        if (key.Equals(content))
                        {
                            myLicense = new MyLicense(this, key);
                        }
                    }

                    if (myLicense != null)
                    {
                        // Storing the matched key in the context gives later runtime checks in
                        // that context a saved key to compare against.
                        context.SetSavedLicenseKey(type, key);
                    }
                }
            }

            // 提供一个默认的license
            if (myLicense == null)
            {
                MessageBox.Show("!!!尚未注册!!!");
                return new MyLicense(this, "evaluate");
            }

            return myLicense;
        }
    }
}
