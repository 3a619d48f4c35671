/*
 * Checks the title MainForm gets, and how many windows close while it is constructed, in two
 * cases: license.dat is missing, or it names a foreign adapter address. Both tests share the one
 * license.dat beside MainForm's assembly, and the second deletes it in finally.
 */
namespace LicenseDemo.Tests
{
    using System.Collections;
    using System.IO;
    using System.Windows.Forms;
    using Xunit;

    public class MainFormTests
    {
        private static readonly string mLicenseFile = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Module.FullyQualifiedName), "license.dat");

        // Makes the main window as Main does; a timer closes the modal message box and counts it.
        private static string MakeMainForm(out int messages)
        {
            int shown = 0;
            using (Timer timer = new Timer())
            {
                timer.Interval = 200;
                timer.Tick += delegate
                {
                    // Copied to an array first, because closing a form removes it from
                    // Application.OpenForms and would change the live collection while it is being
                    // enumerated.
                    Form[] open = new Form[Application.OpenForms.Count];
                    ((ICollection)Application.OpenForms).CopyTo(open, 0);
                    foreach (Form form in open)
                    {
                        form.Close();
                        shown++;
                    }
                };
                timer.Start();
                using (MainForm mainForm = new MainForm())
                {
                    // Read after the constructor returns, so it counts only forms closed during
                    // construction. A WinForms timer ticks only while a message loop, such as a
                    // modal box's, is running.
                    messages = shown;
                    return mainForm.Text;
                }
            }
        }

        [Fact]
        public void UnregisteredShowsMessageOnceAndGivesEvaluation()
        {
            File.Delete(mLicenseFile);
            int messages;
            Assert.Equal("evaluate", MakeMainForm(out messages));
            Assert.Equal(1, messages);
        }

        [Fact]
        public void LicenseFileOfAnotherAddressGivesEvaluation()
        {
            File.WriteAllText(mLicenseFile, "00-1A-2B-3C-4D-5E");
            try
            {
                int messages;
                Assert.Equal("evaluate", MakeMainForm(out messages));
            }
            finally
            {
                File.Delete(mLicenseFile);
            }
        }
    }
}
