/*
 * Drives MainForm through its private handlers and menu items, then checks the window's controls,
 * its Data3D and the pixels of its images. Each test gets a fresh form from Survey.Open(true) in
 * SetUp and closes it in TearDown, so bar positions and menu checks do not carry between tests.
 * Steps that ask for a file or show a message run inside an Answerer. Its FilePath is the answer
 * to give, and Messages lists the texts shown, in order. Image checks compare whole ARGB pixel
 * arrays taken before and after a step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Radar3D_Light.Tests
{
    /// <summary>
    /// The main window's jobs, each on a window that has opened the saved analysis.
    /// </summary>
    [TestFixture]
    public class MainFormTests
    {
        MainForm form;
        /// <summary>
        /// The window's own data3D field, read once after opening; tests check it directly as well
        /// as through the controls.
        /// </summary>
        Data3D data;

        [SetUp]
        public void Open()
        {
            form = Survey.Open(true);
            data = Ui.Get<Data3D>(form, "data3D");
        }

        [TearDown]
        public void Close()
        {
            form.Close();
        }

        T Get<T>(string name)
        {
            return Ui.Get<T>(form, name);
        }

        int Bar(string name)
        {
            return Get<TrackBar>(name).Value;
        }

        string Text(string name)
        {
            return Get<Control>(name).Text;
        }

        int[] Pixels(string box)
        {
            // Takes the box's current image; the cast needs it to hold a Bitmap.
            return Pixels((Bitmap)Get<PictureBox>(box).Image);
        }

        static int[] Pixels(Bitmap b)
        {
            // Row-major ARGB values, with pixel (x, y) at y * Width + x, so two images compare
            // equal only with the same size and every pixel the same.
            int[] p = new int[b.Width * b.Height];
            for (int y = 0; y < b.Height; y++)
                for (int x = 0; x < b.Width; x++)
                    p[y * b.Width + x] = b.GetPixel(x, y).ToArgb();
            return p;
        }

        void Menu(string item)
        {
            // PerformClick raises Click only while the item is enabled, so this reaches only items
            // the window has enabled; handlers behind a key check are called through Ui.Click
            // instead.
            Get<ToolStripMenuItem>(item).PerformClick();
        }

        [Test]
        public void Read3DRestoresTheSavedAnalysis()
        {
            Assert.IsTrue(data.HasData());
            // Er sits on barEr in tenths: 9.5 puts the bar at 95 and the text at "9.5".
            Assert.AreEqual(9.5f, data.GetEr());
            Assert.AreEqual(95, Bar("barEr"));
            Assert.AreEqual("9.5", Text("tbErText"));
            // The sensitivity text does not repeat its bar: the bar at 4 shows "2", while the top,
            // width and core texts match their bars.
            Assert.AreEqual(new[] { 2, 15, 4, 7 }, new[] { Bar("barViewTop"), Bar("barViewWidth"), Bar("barSens"), Bar("barCoreSize") });
            Assert.AreEqual(new[] { "2", "15", "2", "7" }, new[] { Text("tbViewTopText"), Text("tbViewWidthText"), Text("tbSensText"), Text("tbCoreSizeText") });
            // The cursor texts are the fractions 0.25, 0.5 and 0.3 turned into centimetres by
            // Data3D and written with one decimal.
            Assert.AreEqual(data.GetXcm(0.25f).ToString("0.0"), Text("tbCursolX"));
            Assert.AreEqual(data.GetYcm(0.5f).ToString("0.0"), Text("tbCursolY"));
            Assert.AreEqual(data.GetZcm(0.3f).ToString("0.0"), Text("tbCursolZ"));
            Assert.IsTrue(Get<ToolStripMenuItem>("MenuViewRotateNone").Checked);
            // The depth image is 14 pixels wide, and the two section images have the same pixel
            // count.
            Assert.AreEqual(14, Get<PictureBox>("pb3DViewB").Image.Width);
            Assert.AreEqual(Pixels("pb2DViewX").Length, Pixels("pb2DViewY").Length);
            // The title ends in two spaces and the path of the file read.
            StringAssert.EndsWith("  " + Survey.R3d7, form.Text);
        }

        [Test]
        public void Read3DFitsTheBarsToADeeperWindowAndReadsLongMemos()
        {
            // Saved at Er 2, 124 cm deep, with a window below what the bars reach at Er 9.5 and a
            // memo whose length takes two bytes.
            Data3D deep = new Data3D();
            // Starts from the saved analysis, so the file written below differs from it mainly in
            // Er, the depth window and the memo.
            deep.Read3DData(Survey.R3d7, new float[3], new int[6], new string[3]);
            deep.SetEr(2f);
            // Maximum depth at Er 2, taken before saving; the bar limits after the read are
            // checked against it.
            int depth = deep.GetMaxDepth();
            string path = Path.Combine(Survey.NewFolder(), "deep.r3d7");
            string company = new string('c', 200);
            // The window top 60 and width 50 are the values that must come back on the bars; the
            // memo is one comma-separated string.
            deep.Save3DData(path, 0.25f, 0.5f, 0.3f, 60, 50, 4, 7, 0, 0, "", "", company + ",user,site,region,device");
            using (Answerer a = new Answerer())
            {
                a.FilePath = path;
                Ui.Click(form, "MenuRead3D_Click");
                Assert.IsEmpty(a.Messages);
            }
            Assert.AreEqual(new[] { 60, 50 }, new[] { Bar("barViewTop"), Bar("barViewWidth") });
            Assert.AreEqual(new[] { "60", "50" }, new[] { Text("tbViewTopText"), Text("tbViewWidthText") });
            // Each bar's maximum leaves room for the other. With a depth of 124, top may reach 124
            // - 50 = 74 and width 124 - 60 = 64, so the window fits within the maximum depth.
            Assert.AreEqual(new[] { depth - 50, depth - 60 }, new[] { Get<TrackBar>("barViewTop").Maximum, Get<TrackBar>("barViewWidth").Maximum });
            // The memo splits on commas: the first field, 200 characters long, becomes mCompany
            // and the fifth becomes mDevice.
            Assert.AreEqual(new[] { company, "device" }, new[] { data.mCompany, data.mDevice });
        }

        [Test]
        public void Read3DRefusesForeignAndTruncatedFiles()
        {
            string dir = Survey.NewFolder();
            byte[] good = File.ReadAllBytes(Survey.R3d7);
            // Same length as the good file, with one byte changed: the byte just past the offset
            // that the first byte gives.
            byte[] foreign = (byte[])good.Clone();
            foreign[good[0] + 1] = 1;
            File.WriteAllBytes(Path.Combine(dir, "foreign.r3d7"), foreign);
            // One file loses its last two bytes and another keeps only its first 20.
            File.WriteAllBytes(Path.Combine(dir, "short.r3d7"), good.Take(good.Length - 2).ToArray());
            File.WriteAllBytes(Path.Combine(dir, "head.r3d7"), good.Take(20).ToArray());
            using (Answerer a = new Answerer())
            {
                // File > read 3D data: each refused file shows its message and leaves the window
                // without data, the bars as they were.
                foreach (string name in new[] { "foreign.r3d7", "short.r3d7", "head.r3d7" })
                {
                    a.FilePath = Path.Combine(dir, name);
                    Ui.Click(form, "MenuRead3D_Click");
                    Assert.IsFalse(data.HasData());
                    // A refused read clears the plan image as well as the data, though the setup
                    // had loaded both.
                    Assert.IsNull(Get<PictureBox>("pb3DViewA").Image);
                    Assert.AreEqual(new[] { 2, 15, 4, 7 }, new[] { Bar("barViewTop"), Bar("barViewWidth"), Bar("barSens"), Bar("barCoreSize") });
                }
                // The altered byte gives 3DReadErr, while both cut files give FileFormatError, one
                // message per file in that order.
                Assert.AreEqual(new[] { data.GetMessage("3DReadErr"), data.GetMessage("FileFormatError"), data.GetMessage("FileFormatError") }, a.Messages);
                a.FilePath = Survey.R3d7;
                // A good file read after three refusals loads normally, so a refusal leaves
                // nothing behind that blocks the next read.
                Ui.Click(form, "MenuRead3D_Click");
            }
            Assert.IsTrue(data.HasData());
            StringAssert.EndsWith("  " + Survey.R3d7, form.Text);
        }

        [Test]
        public void Save3DWritesTheViewState()
        {
            // Rotate 180 and reverse Y make the last two view entries non-zero when written.
            Menu("MenuViewRotate180");
            Menu("MenuViewReverseY");
            string path = Path.Combine(Survey.NewFolder(), "saved.r3d7");
            using (Answerer a = new Answerer())
            {
                a.FilePath = path;
                // The handler the menu item runs once the key check has enabled it.
                Ui.Click(form, "MenuSave3D_Click");
                Assert.AreEqual(new[] { data.GetMessage("Saved") }, a.Messages);
            }
            Data3D back = new Data3D();
            float[] cur = new float[3];
            int[] view = new int[6];
            // Read3DData returns 0 on success and fills the cursor and view arrays it is given.
            Assert.AreEqual(0, back.Read3DData(path, cur, view, new string[3]));
            // The view array holds top, width, sensitivity and core size, then the rotate and
            // reverse choices: rotate 180 is stored as 2 and reverse Y as 3.
            Assert.AreEqual(new[] { 2, 15, 4, 7, 2, 3 }, view);
            Assert.AreEqual(new[] { 0.25f, 0.5f, 0.3f }, cur);
            Assert.AreEqual(9.5f, back.GetEr());
        }

        [Test]
        public void PermittivityMigratesAgainAndRefitsTheDepthWindow()
        {
            int[] before = Pixels("pb2DViewX");
            using (Answerer a = new Answerer())
            {
                Ui.Click(form, "btnEr_Click");
                // Here the button only shows HaspErr1 and leaves Er at 9.5.
                Assert.AreEqual(new[] { data.GetMessage("HaspErr1") }, a.Messages);
            }
            Assert.AreEqual(9.5f, data.GetEr());

            Get<TextBox>("tbErText").Text = "20.0";
            // Typing in the text box moves the tenths bar: "20.0" puts barEr at 200.
            Assert.AreEqual(200, Bar("barEr"));
            // What btnEr_Click runs once the key check passes.
            Ui.Call(form, "ChangeEr", Bar("barEr") / 10.0);
            // At Er 20 the maximum depth drops to 39 cm, so the top bar's limit is 39 minus the
            // width of 15, that is 24; the section is redrawn too.
            Assert.AreEqual(20f, data.GetEr());
            Assert.AreEqual(39, data.GetMaxDepth());
            Assert.AreEqual(39 - 15, Get<TrackBar>("barViewTop").Maximum);
            Assert.AreNotEqual(before, Pixels("pb2DViewX"));

            // A window past the new maximum depth is cut to end there.
            Ui.Call(form, "ChangeEr", 2.0);
            // At Er 2 the depth is larger, so a width of 60 fits.
            Get<TextBox>("tbViewWidthText").Text = "60";
            Ui.Call(form, "ChangeEr", 20.0);
            // Back at Er 20 the top stays at 2 and the width is cut to 39 - 2 = 37.
            Assert.AreEqual(new[] { 2, 37 }, new[] { Bar("barViewTop"), Bar("barViewWidth") });
        }

        [Test]
        public void ModeMenuSwitchesBetweenNormalAndSurface()
        {
            int[] normal = Pixels("pb3DViewA");
            // The handlers the mode items run once the key check has enabled them.
            Ui.Click(form, "MenuModeSurface_Click");
            // Surface mode sets mode 1 and resets the window to top 0, width 3.
            Assert.AreEqual(1, data.GetMode());
            Assert.IsTrue(Get<ToolStripMenuItem>("MenuModeSurface").Checked);
            Assert.AreEqual(new[] { 0, 3 }, new[] { Bar("barViewTop"), Bar("barViewWidth") });
            Assert.AreNotEqual(normal, Pixels("pb3DViewA"));

            Ui.Click(form, "MenuModeNormal_Click");
            // Going back to normal does not restore the earlier 2 and 15. The window becomes top
            // 0, width 20, and the top bar's limit follows the new width.
            Assert.AreEqual(0, data.GetMode());
            Assert.IsFalse(Get<ToolStripMenuItem>("MenuModeSurface").Checked);
            Assert.AreEqual(new[] { 0, 20 }, new[] { Bar("barViewTop"), Bar("barViewWidth") });
            Assert.AreEqual(data.GetMaxDepth() - 20, Get<TrackBar>("barViewTop").Maximum);
        }

        [Test]
        public void DepthWindowAndDisplayControlsRedrawTheViews()
        {
            int maxDepth = data.GetMaxDepth();
            int[] before = Pixels("pb3DViewA");
            // button2 moves the top one step deeper, from 2 to 3, and the width's limit shrinks to
            // match.
            Ui.Click(form, "button2_Click");
            Assert.AreEqual(3, Bar("barViewTop"));
            Assert.AreEqual("3", Text("tbViewTopText"));
            Assert.AreEqual(maxDepth - 3, Get<TrackBar>("barViewWidth").Maximum);

            Get<TextBox>("tbViewWidthText").Text = "10";
            Assert.AreEqual(10, Bar("barViewWidth"));
            Assert.AreEqual(maxDepth - 10, Get<TrackBar>("barViewTop").Maximum);
            // A top of 999 is out of range: the text goes back to "3" and the bar stays where it
            // was.
            Get<TextBox>("tbViewTopText").Text = "999";
            Assert.AreEqual("3", Text("tbViewTopText"));
            Assert.AreEqual(3, Bar("barViewTop"));

            // The text and the bar are checked after different clicks: button6 once gives the text
            // "3", then two button5 clicks leave the bar at 3.
            Ui.Click(form, "button6_Click");
            Assert.AreEqual("3", Text("tbSensText"));
            Ui.Click(form, "button5_Click");
            Ui.Click(form, "button5_Click");
            Assert.AreEqual(3, Bar("barSens"));
            Get<TextBox>("tbCoreSizeText").Text = "12";
            Assert.AreEqual(12, Bar("barCoreSize"));
            // The new top, width, sensitivity and core size together change the plan image.
            Assert.AreNotEqual(before, Pixels("pb3DViewA"));
        }

        [Test]
        public void CursorFollowsPressAndDrag()
        {
            PictureBox plan = Get<PictureBox>("pb3DViewACursol");
            int[] section = Pixels("pb2DViewX");
            // MouseEventArgs takes button, clicks, x, y and delta. On the plan, the vertical
            // position sets X and the horizontal one sets Y. A press at the bottom-left corner
            // gives X at fraction 1 and Y at 0, and redraws the X section.
            Ui.Call(form, "pb3DViewACursol_MouseDown", plan, new MouseEventArgs(MouseButtons.Left, 1, 0, plan.Height - 1, 0));
            Assert.AreEqual(data.GetXcm(1f).ToString("0.0"), Text("tbCursolX"));
            Assert.AreEqual("0.0", Text("tbCursolY"));
            Assert.AreNotEqual(section, Pixels("pb2DViewX"));

            // Dragging with the left button held to the top-right corner moves X to 0 and Y to
            // fraction 1.
            Ui.Call(form, "pb3DViewACursol_MouseMove", plan, new MouseEventArgs(MouseButtons.Left, 0, plan.Width - 1, 0, 0));
            Assert.AreEqual(new[] { "0.0", data.GetYcm(1f).ToString("0.0") }, new[] { Text("tbCursolX"), Text("tbCursolY") });
            Ui.Call(form, "pb3DViewACursol_MouseUp", plan, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            // After the release, a move with no button to the bottom-left leaves X at 0, so a move
            // without a press does not shift the cursor.
            Ui.Call(form, "pb3DViewACursol_MouseMove", plan, new MouseEventArgs(MouseButtons.None, 0, 0, plan.Height - 1, 0));
            Assert.AreEqual("0.0", Text("tbCursolX"));

            PictureBox x = Get<PictureBox>("pb2DViewXCursol");
            // A press at the top-right of the X section sets Z to fraction 1.
            Ui.Call(form, "pb2DViewXCursol_MouseDown", x, new MouseEventArgs(MouseButtons.Left, 1, x.Width - 1, 0, 0));
            Assert.AreEqual(data.GetZcm(1f).ToString("0.0"), Text("tbCursolZ"));
            PictureBox y = Get<PictureBox>("pb2DViewYCursol");
            // The same corner of the Y section sets both X and Z to 0, so the two sections read
            // their axes differently.
            Ui.Call(form, "pb2DViewYCursol_MouseDown", y, new MouseEventArgs(MouseButtons.Left, 1, y.Width - 1, 0, 0));
            Assert.AreEqual(new[] { "0.0", "0.0" }, new[] { Text("tbCursolX"), Text("tbCursolZ") });
        }

        [Test]
        public void ViewMenuTurnsMirrorsAndSwitchesTheImages()
        {
            // A copy of the plan, turned with RotateFlip to predict what each menu choice draws.
            Bitmap plan = new Bitmap(Get<PictureBox>("pb3DViewA").Image);
            int[] depth = Pixels("pb3DViewB");
            Menu("MenuViewRotateRight");
            Assert.IsFalse(Get<ToolStripMenuItem>("MenuViewRotateNone").Checked);
            // Rotate right equals the plan turned 90 degrees clockwise.
            plan.RotateFlip(RotateFlipType.Rotate90FlipNone);
            Assert.AreEqual(Pixels(plan), Pixels("pb3DViewA"));
            Menu("MenuViewReverseX");
            // First the turn is undone, then the copy is turned and mirrored: rotate right with
            // reverse X equals a 90-degree turn followed by a horizontal flip.
            plan.RotateFlip(RotateFlipType.Rotate270FlipNone);
            plan.RotateFlip(RotateFlipType.Rotate90FlipX);
            Assert.AreEqual(Pixels(plan), Pixels("pb3DViewA"));
            Menu("MenuViewRotateNone");
            Menu("MenuViewReverseNone");
            // With both choices reset, the depth image is back as it was.
            Assert.AreEqual(depth, Pixels("pb3DViewB"));

            Menu("MenuView2DMig");
            // One click leaves the 2D migration item unchecked and changes the depth image; the
            // second click turns it back on.
            Assert.IsFalse(Get<ToolStripMenuItem>("MenuView2DMig").Checked);
            Assert.AreNotEqual(depth, Pixels("pb3DViewB"));
            Menu("MenuView2DMig");
            // A window below the reflector, where only the core mark shows it.
            Get<TrackBar>("barViewTop").Value = 20;
            // Setting Value does not raise Scroll, so the handler is called by hand to apply the
            // new top.
            Ui.Click(form, "barViewTop_Scroll");
            depth = Pixels("pb3DViewB");
            Menu("MenuViewCoreMark");
            Assert.AreNotEqual(depth, Pixels("pb3DViewB"));

            PictureBox overlay = Get<PictureBox>("pb3DViewACursol");
            // Reads the overlay by running its Paint handler into a new bitmap the size of the
            // box.
            Func<int[]> paint = () =>
            {
                Bitmap b = new Bitmap(overlay.Width, overlay.Height);
                using (Graphics g = Graphics.FromImage(b))
                    Ui.Call(form, "pb3DViewACursol_Paint", overlay, new PaintEventArgs(g, overlay.ClientRectangle));
                return Pixels(b);
            };
            int[] plain = paint();
            Menu("MenuViewGrid");
            // Turning the grid on changes what Paint draws.
            Assert.AreNotEqual(plain, paint());
        }

        [Test]
        public void ImageCopiesToTheClipboard()
        {
            // Putting text there first means an image left by an earlier run cannot pass the
            // check.
            Clipboard.SetText("none");
            Assert.IsFalse(Clipboard.ContainsImage());
            using (Answerer a = new Answerer())
            {
                Menu("MenuImageClip");
                Assert.AreEqual(new[] { data.GetMessage("MsgClipEnd") }, a.Messages);
            }
            // Mono's X11 clipboard reports the image but does not hand it back in-process.
            Assert.IsTrue(Clipboard.ContainsImage());
        }

        [Test]
        public void ImageSavesAsJpeg()
        {
            string path = Path.Combine(Survey.NewFolder(), "views.jpg");
            using (Answerer a = new Answerer())
            {
                a.FilePath = path;
                Menu("MenuImageSave");
                // The message is the saved path, a line break, then MsgJpegEnd.
                Assert.AreEqual(new[] { path + "\r\n" + data.GetMessage("MsgJpegEnd") }, a.Messages);
            }
            using (Image saved = Image.FromFile(path))
            {
                Assert.AreEqual(ImageFormat.Jpeg, saved.RawFormat);
                // The saved height is the bottom edge of the Z scale box plus 220 pixels.
                Assert.AreEqual(Get<PictureBox>("pbScaleZ").Bottom + 220, saved.Height);
            }
        }

        [Test]
        public void PrintDrawsTheReportAsSetUp()
        {
            ToolStripMenuItem bmode = Get<ToolStripMenuItem>("MenuImageSettingsBMode");
            // With B mode off, opening the settings menu leaves A mode disabled; once B mode is
            // clicked, A mode is enabled.
            Menu("MenuImageSettings");
            Assert.IsFalse(Get<ToolStripMenuItem>("MenuImageSettingsAMode").Enabled);
            bmode.PerformClick();
            Menu("MenuImageSettings");
            Assert.IsTrue(Get<ToolStripMenuItem>("MenuImageSettingsAMode").Enabled);
            Get<ToolStripMenuItem>("MenuImageSettingsAMode").PerformClick();
            Get<ToolStripMenuItem>("MenuImageSettingsCursol").PerformClick();
            int[] withSections = PrintPage();
            // Clicking B mode again also unchecks A mode, so the second page lacks what A mode and
            // the cursor added.
            bmode.PerformClick();
            Assert.IsFalse(Get<ToolStripMenuItem>("MenuImageSettingsAMode").Checked);
            int[] plain = PrintPage();
            Assert.AreNotEqual(plain, withSections);
            // The plain page still draws plenty: over 1000 of its pixels are not white.
            Assert.Greater(plain.Count(p => p != Color.White.ToArgb()), 1000);
        }

        int[] PrintPage()
        {
            // Draws the page into a white 850 by 1100 bitmap, with the margin box inset 50 on
            // every side, so the result can be compared by pixel.
            Bitmap page = new Bitmap(850, 1100);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), null);
                Ui.Call(form, "printDocument1_PrintPage", null, e);
                // The report fits on one page.
                Assert.IsFalse(e.HasMorePages);
            }
            return Pixels(page);
        }

        [Test]
        public void HelpOpensTheManualsBesideTheProgram()
        {
            // The culture is restored in finally, so later tests do not run in ja-JP even when an
            // assert fails.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                foreach (string name in new[] { "en-US", "ja-JP" })
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
                    foreach (string item in new[] { "MenuHelpManual_Click", "MenuHelpManualS_Click" })
                    {
                        // Mono cannot hand a document to a viewer; it refuses an existing file
                        // (5) and reports a missing one (2).
                        Win32Exception e = Assert.Throws<Win32Exception>(() => Ui.Click(form, item));
                        // Every culture and item must give 5, so each lookup finds an existing
                        // file.
                        Assert.AreEqual(5, e.NativeErrorCode, name + " " + item);
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            using (Answerer a = new Answerer())
            {
                Menu("MenuHelpInfo");
                // Info shows exactly one message.
                Assert.AreEqual(1, a.Messages.Count);
                // The program's own version, as Application.ProductVersion gives it there.
                StringAssert.EndsWith(" Ver." + typeof(MainForm).Assembly.GetName().Version, a.Messages[0]);
            }
        }
    }
}
