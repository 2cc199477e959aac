/*
 * Checks start-up, the key check and the message data through the program's own classes. The form
 * is shown inside an Answerer, which closes the message box it raises and keeps its text. The
 * depth test compares Data3D results before and after SetEr. The message test finds every literal
 * id passed to GetMessage in the source and compares texts across two cultures.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Radar3D_Light.Tests
{
    [TestFixture]
    public class StartTests
    {
        [Test]
        public void StartWarnsWithoutKeyAndKeepsLicensedItemsDisabled()
        {
            MainForm form = new MainForm();
            using (Answerer a = new Answerer())
            {
                form.Show();
                // Show returns only once Answerer has closed the box, and exactly one text,
                // Data3D's for "HaspErr", may appear.
                Assert.AreEqual(new[] { Ui.Get<Data3D>(form, "data3D").GetMessage("HaspErr") }, a.Messages);
            }
            // Enabled is read only after the parent menus are clicked.
            Ui.Get<ToolStripMenuItem>(form, "MenuFile").PerformClick();
            Ui.Get<ToolStripMenuItem>(form, "MenuMode").PerformClick();
            foreach (string item in new[] { "MenuFileRead2D", "MenuSave3D", "MenuModeNormal", "MenuModeSurface" })
                Assert.IsFalse(Ui.Get<ToolStripMenuItem>(form, item).Enabled, item);
            form.Close();
        }

        [Test]
        public void KeyCheckFindsNoLicence()
        {
            Assert.Less(new HKey().KeyCheck(), 0);
            Assert.AreEqual(-1, Module1.PidCounter);
        }

        [Test]
        public void DataFilesGiveDepthsAndEveryMessage()
        {
            Data3D d = new Data3D();
            Assert.AreEqual(62, d.GetMaxDepth());
            float half = d.GetZcm(0.5f);
            d.SetEr(20f);
            // Raising Er to 20 lowers the maximum depth from 62 to 39 and the depth at 0.5.
            Assert.AreEqual(39, d.GetMaxDepth());
            Assert.Less(d.GetZcm(0.5f), half);

            string src = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "src");
            // Only ids written as string literals inside GetMessage("...") are matched.
            string[] ids = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "GetMessage\\(\"(\\w+)\"\\)").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToArray();
            Assert.AreEqual(62, ids.Length);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP");
            try
            {
                // Built under ja-JP, while d was built under the original culture.
                Data3D jp = new Data3D();
                foreach (string id in ids)
                {
                    Assert.IsNotEmpty(d.GetMessage(id), id);
                    Assert.IsNotEmpty(jp.GetMessage(id), id);
                    // Differing texts show that each id has its own ja-JP entry.
                    Assert.AreNotEqual(d.GetMessage(id), jp.GetMessage(id), id);
                }
            }
            finally
            {
                // Restored here so later tests keep the original culture even when an assertion
                // fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
