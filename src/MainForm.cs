/*
 * Creates the main window only after LicenseManager grants a license for it. The window title
 * shows the granted license key, and the license is released when the form is disposed.
 */
namespace LicenseDemo
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    [LicenseProvider(typeof(MyLicenseProvider))]
    class MainForm : Form
    {
        private License mLicense = null;

        public MainForm()
        {
            // Validate throws LicenseException when no valid license can be granted, so
            // construction stops before Text is set.
            mLicense = LicenseManager.Validate(typeof(MainForm), this);
            this.Text = mLicense.LicenseKey;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mLicense != null)
            {
                mLicense.Dispose();
                mLicense = null;
            }
            base.Dispose(disposing);
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
