/*
 * Reads survey section files into Data3D, both from the main window's menu and by calling Read2D
 * and Read2D_ver7 directly. Answerer supplies the file path and records messages. Through OnForm,
 * it also lets a test act on each window that opens, such as the progress window or the read
 * settings. Most tests end on HasData, so a refused or stopped read must leave Data3D without
 * data.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace Radar3D_Light.Tests
{
    [TestFixture]
    public class SectionReadTests
    {
        [Test]
        public void ReadSectionDataFromTheMenu()
        {
            MainForm form = Survey.Open(false);
            bool progressShown = false;
            using (Answerer a = new Answerer())
            {
                a.FilePath = Survey.FirstFile;
                a.OnForm = f =>
                {
                    // Records whether a progress window appeared during the read.
                    progressShown |= f is ProcMessage;
                    if (f is SetDataInfo)
                    {
                        // 11 vertical and 11 horizontal lines down to 3 each; pitch stays 5 cm.
                        for (int i = 0; i < 8; i++)
                        {
                            Ui.Click(f, "button1_Click");
                            Ui.Click(f, "button3_Click");
                        }
                        // Starts the read with the reduced line counts.
                        Ui.Get<Button>(f, "btnRead").PerformClick();
                    }
                };
                // The handler the menu item runs once the key check has enabled it.
                Ui.Click(form, "MenuFileRead2D_Click");
                Assert.IsEmpty(a.Messages);
            }
            Assert.IsTrue(progressShown);
            // The progress window is closed once the read ends.
            Assert.IsFalse(Application.OpenForms.OfType<ProcMessage>().Any());
            StringAssert.EndsWith("  " + Survey.FirstFile, form.Text);
            Assert.AreEqual(14, Ui.Get<PictureBox>(form, "pb3DViewA").Image.Width);
            Assert.IsNotNull(Ui.Get<PictureBox>(form, "pb2DViewX").Image);
            // After this read the width bar is at 20.
            Assert.AreEqual(20, Ui.Get<TrackBar>(form, "barViewWidth").Value);
            form.Close();
        }

        [Test]
        public void StopButtonEndsTheReadWithoutData()
        {
            Data3D d = new Data3D();
            using (Answerer a = new Answerer())
            {
                a.OnForm = f =>
                {
                    // Stop is pressed as soon as the progress window shows, so the read ends at
                    // its next check of the flag.
                    if (f is ProcMessage)
                        Ui.Get<Button>(f, "btnStop").PerformClick();
                };
                d.Read2D(Survey.Lines, Survey.Lines, Survey.Pitch, 0, Survey.FirstFile);
                // The stop shows FrmProcStop and leaves no data.
                Assert.AreEqual(new[] { d.GetMessage("FrmProcStop") }, a.Messages);
            }
            Assert.IsFalse(d.HasData());
        }
        [Test]
        public void AnalysedPermittivityComesFromTheSearch()
        {
            // Four vertical and four horizontal lines 10 cm apart over a point 20 cm deep, made at
            // Er 11.5, away from the preset 8.
            Data3D d = new Data3D();
            // The fourth argument is 1 here and 0 in the other reads.
            d.Read2D(4, 4, 10, 1, Survey.Make(4, 10, 20, 11.5));
            Assert.IsTrue(d.HasData());
            // ChkEr tries 11, 9, 7 and 5, then the best one plus or minus 0.5 and 1; Read2D keeps
            // the half step.
            Assert.AreEqual(11.5f, d.GetEr());
        }

        [Test]
        public void ReadRefusesTooFewLineNumberedOrUnknownFiles()
        {
            Data3D d = new Data3D();
            string lineFiles = Survey.NewFolder();
            File.Copy(Survey.FirstFile, Path.Combine(lineFiles, "S_V01.KHS"));
            // A section whose data type is neither -4 nor 0.
            string unknown = Survey.Make(Survey.Lines, Survey.Pitch, 15, 8);
            byte[] b = File.ReadAllBytes(unknown);
            b[0] = 5;
            File.WriteAllBytes(unknown, b);
            using (Answerer a = new Answerer())
            {
                // One more horizontal line than vertical gives MeasureCountErr.
                d.Read2D(Survey.Lines, Survey.Lines + 1, Survey.Pitch, 0, Survey.FirstFile);
                // A single line read from a copy named S_V01.KHS gives FileFormatError.
                d.Read2D(1, 0, Survey.Pitch, 0, Path.Combine(lineFiles, "S_V01.KHS"));
                // The data type byte set to 5 gives TypeSelectErr; none of the three refusals
                // leaves data behind.
                d.Read2D(Survey.Lines, Survey.Lines, Survey.Pitch, 0, unknown);
                Assert.AreEqual(new[] { d.GetMessage("MeasureCountErr"), d.GetMessage("FileFormatError"), d.GetMessage("TypeSelectErr") }, a.Messages);
            }
            Assert.IsFalse(d.HasData());
        }

        [Test]
        public void Ver7ReaderReadsOnAFreshStart()
        {
            Data3D d = new Data3D();
            // Read2D_ver7 on a new Data3D, with nothing read before, still loads data.
            d.Read2D_ver7(Survey.Lines, Survey.Lines, Survey.Pitch, 0, Survey.FirstFile);
            Assert.IsTrue(d.HasData());
        }
    }
}
