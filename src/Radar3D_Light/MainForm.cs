/*
 * Runs the main window of a viewer for a 3D data volume held in a Data3D object. It shows two plan
 * images (the "反射強度表示" and "深さ表示" views), two cross-sections, an A-mode trace and scales, with a
 * draggable cursor over them. Loading a file sets the trackbar ranges and calls SetWindowSize,
 * which lays out the picture boxes and calls SetCurPos. SetCurPos turns the normalised cursor
 * (curPosX/Y/Z, each 0..1) into centimetre labels and fresh bitmaps, rotated and flipped as the
 * View menu's check marks say. Those check marks and the bar values are the shared state that
 * clipboard, JPEG, print and .r3d7 save all read back.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Timers;

namespace Radar3D_Light
{
	/// <summary>
	/// MainForm の概要の説明です。
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The designer creates these controls. Each "Cursol" picture box is later moved onto its
		/// image box in MainForm_Load, so it works as a transparent overlay that takes mouse input
		/// and draws the cursor.
		/// </summary>
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem MenuFile;
		private System.Windows.Forms.ToolStripMenuItem MenuFileRead2D;
		private System.Windows.Forms.ToolStripMenuItem MenuRead3D;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem MenuSave3D;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem MenuQuit;
		private System.Windows.Forms.ToolStripMenuItem MenuMode;
		private System.Windows.Forms.ToolStripMenuItem MenuModeNormal;
		private System.Windows.Forms.ToolStripMenuItem MenuModeSurface;
		private System.Windows.Forms.ToolStripMenuItem MenuView;
		private System.Windows.Forms.ToolStripMenuItem MenuView2DMig;
		private System.Windows.Forms.ToolStripMenuItem MenuViewGrid;
		private System.Windows.Forms.ToolStripMenuItem MenuViewCoreMark;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverse;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverseNone;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverseX;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverseY;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotate;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotateNone;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotateRight;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotateLeft;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotate180;
		private System.Windows.Forms.ToolStripMenuItem MenuImage;
		private System.Windows.Forms.ToolStripMenuItem MenuImageClip;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSave;
		private System.Windows.Forms.ToolStripMenuItem MenuImagePrint;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettings;
		private System.Windows.Forms.ToolStripMenuItem MenuHelp;
		private System.Windows.Forms.ToolStripMenuItem MenuHelpManualS;
		private System.Windows.Forms.ToolStripMenuItem MenuHelpInfo;
		private System.Windows.Forms.Panel ControlPanel;
		private System.Windows.Forms.Button btnEr;
		private System.Windows.Forms.Label lbCursolZ;
		private System.Windows.Forms.Label lbCursolY;
		private System.Windows.Forms.Label tbCursolZ;
		private System.Windows.Forms.Label tbCursolY;
		private System.Windows.Forms.Label tbCursolX;
		private System.Windows.Forms.Label lbCursolX;
		private System.Windows.Forms.Label lbCursol;
		private System.Windows.Forms.TrackBar barEr;
		private System.Windows.Forms.TrackBar barCoreSize;
		private System.Windows.Forms.TrackBar barSens;
		private System.Windows.Forms.TrackBar barViewWidth;
		private System.Windows.Forms.Label lbEr;
		private System.Windows.Forms.Label lbCoreSize;
		private System.Windows.Forms.Label lbSens;
		private System.Windows.Forms.Label lbViewWidth;
		private System.Windows.Forms.TrackBar barViewTop;
		private System.Windows.Forms.Label lbViewTop;
		private System.Windows.Forms.Label lbViewA;
		private System.Windows.Forms.Label lbViewB;
		private System.Windows.Forms.PictureBox pbScaleZ;
		private System.Windows.Forms.PictureBox pbColorBar;
		private System.Windows.Forms.PictureBox pb3DViewBCursol;
		private System.Windows.Forms.PictureBox pb3DViewB;
		private System.Windows.Forms.PictureBox pbScaleY;
		private System.Windows.Forms.PictureBox pbScaleX;
		private System.Windows.Forms.PictureBox pbAModeCursol;
		private System.Windows.Forms.PictureBox pb2DViewYCursol;
		private System.Windows.Forms.PictureBox pb2DViewXCursol;
		private System.Windows.Forms.PictureBox pb3DViewACursol;
        private System.Windows.Forms.PictureBox pbAMode;
        private System.Windows.Forms.PictureBox pb2DViewY;
		private System.Windows.Forms.PictureBox pb2DViewX;
		private System.Windows.Forms.PictureBox pb3DViewA;
		private System.Windows.Forms.OpenFileDialog openFile1;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.SaveFileDialog saveDialog1;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettingsBMode;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettingsAMode;
		private System.Windows.Forms.ToolStripMenuItem readSTCToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem readSTC2ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem MenuHelpManual;
		/// <summary>
		/// Stepper buttons in pairs, minus then plus: 1/2 view top, 3/4 view width, 5/6
		/// sensitivity, 7/8 core size, 9/10 Er.
		/// </summary>
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button10;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Button button8;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettingsCursol;
		private System.Windows.Forms.ToolStripMenuItem sTCToolStripMenuItem;
		/// <summary>
		/// Text mirrors of the five bars. Each KeyPress filter lets through digits only, plus '.'
		/// for Er. Each TextChanged handler writes a number into its bar only when it falls in the
		/// bar's range.
		/// </summary>
		private System.Windows.Forms.TextBox tbViewTopText;
		private System.Windows.Forms.TextBox tbErText;
		private System.Windows.Forms.TextBox tbCoreSizeText;
		private System.Windows.Forms.TextBox tbSensText;
		private System.Windows.Forms.TextBox tbViewWidthText;
		private System.Windows.Forms.ToolStripMenuItem MenuExport;
		private System.Windows.Forms.ToolStripMenuItem MenuExportVox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem MenuDevelop;
		private System.Windows.Forms.ToolStripMenuItem MenuDevelopMakeDepthTable;
		private System.Windows.Forms.GroupBox groupVersion;
		private System.Windows.Forms.RadioButton radioButtonVer8;
		private System.Windows.Forms.RadioButton radioButtonVer7;
       
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

		#region 変数

		/// <summary>
		/// X軸方向の解析位置
		/// </summary>
		private double curPosX;
		/// <summary>
		/// Y軸方向の解析位置
		/// </summary>
		private double curPosY;
		/// <summary>
		/// Z軸方向の解析位置
		/// </summary>
		private double curPosZ;

		/// <summary>
		/// カーソルのドラッグ動作状態
		/// </summary>
		private int MouseMode;

		/// <summary>
		/// ビューの解析データ
		/// </summary>
		private Data3D data3D;

		/// <summary>
		/// 断面の垂直方向の本数
		/// </summary>
		private int VCount;
		/// <summary>
		/// 断面の水平方向の本数
		/// </summary>
		private int HCount;
		/// <summary>
		/// ２面とも同じページ
		/// </summary>
		private int Pitch;
		/// <summary>
		/// 表層比誘電率
		/// </summary>
		private double Er;
        /// <summary>
        /// 読込みファイル名
        /// </summary>
        private string FileName;

        /// <summary>
        /// ハードウェアキー読み込み時の戻り値
        /// </summary>
        private int KeyCheckResult;
        /// <summary>
        /// タイマー
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        /// The bitmaps last given to the four image boxes. SetCurPos disposes them only after the
        /// boxes hold their replacements.
        /// </summary>
        private Bitmap bmpALast;
        private Bitmap bmpBLast;
        private Bitmap bmpXLast;
        private Bitmap bmpYLast;
       
        #endregion

        /// <summary>
        /// All runtime state is set in MainForm_Load, not here, so the designer can build the form
        /// without data.
        /// </summary>
        public MainForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components stays null unless the designer registers components, so the check skips
			// disposal in that case.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.MenuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuFileRead2D = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuRead3D = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuSave3D = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuExport = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuExportVox = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuQuit = new System.Windows.Forms.ToolStripMenuItem();
			this.sTCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuMode = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuModeNormal = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuModeSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuView = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuView2DMig = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewGrid = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewCoreMark = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverse = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverseNone = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverseX = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverseY = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotate = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotateNone = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotateRight = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotateLeft = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotate180 = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImage = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageClip = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSave = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImagePrint = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuImageSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSettingsBMode = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSettingsAMode = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSettingsCursol = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpManual = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpManualS = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpInfo = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuDevelop = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuDevelopMakeDepthTable = new System.Windows.Forms.ToolStripMenuItem();
			this.readSTCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.readSTC2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ControlPanel = new System.Windows.Forms.Panel();
			this.groupVersion = new System.Windows.Forms.GroupBox();
			this.radioButtonVer8 = new System.Windows.Forms.RadioButton();
			this.radioButtonVer7 = new System.Windows.Forms.RadioButton();
			this.tbErText = new System.Windows.Forms.TextBox();
			this.tbCoreSizeText = new System.Windows.Forms.TextBox();
			this.tbSensText = new System.Windows.Forms.TextBox();
			this.tbViewWidthText = new System.Windows.Forms.TextBox();
			this.tbViewTopText = new System.Windows.Forms.TextBox();
			this.button10 = new System.Windows.Forms.Button();
			this.button9 = new System.Windows.Forms.Button();
			this.button8 = new System.Windows.Forms.Button();
			this.button7 = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.btnEr = new System.Windows.Forms.Button();
			this.lbCursolZ = new System.Windows.Forms.Label();
			this.lbCursolY = new System.Windows.Forms.Label();
			this.tbCursolZ = new System.Windows.Forms.Label();
			this.tbCursolY = new System.Windows.Forms.Label();
			this.tbCursolX = new System.Windows.Forms.Label();
			this.lbCursolX = new System.Windows.Forms.Label();
			this.lbCursol = new System.Windows.Forms.Label();
			this.lbEr = new System.Windows.Forms.Label();
			this.lbCoreSize = new System.Windows.Forms.Label();
			this.lbSens = new System.Windows.Forms.Label();
			this.lbViewWidth = new System.Windows.Forms.Label();
			this.lbViewTop = new System.Windows.Forms.Label();
			this.barEr = new System.Windows.Forms.TrackBar();
			this.barCoreSize = new System.Windows.Forms.TrackBar();
			this.barSens = new System.Windows.Forms.TrackBar();
			this.barViewWidth = new System.Windows.Forms.TrackBar();
			this.barViewTop = new System.Windows.Forms.TrackBar();
			this.lbViewA = new System.Windows.Forms.Label();
			this.lbViewB = new System.Windows.Forms.Label();
			this.pbScaleZ = new System.Windows.Forms.PictureBox();
			this.pbColorBar = new System.Windows.Forms.PictureBox();
			this.pb3DViewBCursol = new System.Windows.Forms.PictureBox();
			this.pb3DViewB = new System.Windows.Forms.PictureBox();
			this.pbScaleY = new System.Windows.Forms.PictureBox();
			this.pbScaleX = new System.Windows.Forms.PictureBox();
			this.pbAModeCursol = new System.Windows.Forms.PictureBox();
			this.pb2DViewYCursol = new System.Windows.Forms.PictureBox();
			this.pb2DViewXCursol = new System.Windows.Forms.PictureBox();
			this.pb3DViewACursol = new System.Windows.Forms.PictureBox();
			this.pbAMode = new System.Windows.Forms.PictureBox();
			this.pb2DViewY = new System.Windows.Forms.PictureBox();
			this.pb2DViewX = new System.Windows.Forms.PictureBox();
			this.pb3DViewA = new System.Windows.Forms.PictureBox();
			this.openFile1 = new System.Windows.Forms.OpenFileDialog();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.saveDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.menuStrip1.SuspendLayout();
			this.ControlPanel.SuspendLayout();
			this.groupVersion.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barEr)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barCoreSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barSens)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewBCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAModeCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewYCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewXCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewACursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAMode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewA)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFile,
            this.MenuMode,
            this.MenuView,
            this.MenuImage,
            this.MenuHelp,
            this.MenuDevelop});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(1004, 26);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// MenuFile
			// 
			this.MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileRead2D,
            this.MenuRead3D,
            this.toolStripMenuItem1,
            this.MenuSave3D,
            this.toolStripMenuItem2,
            this.MenuExport,
            this.toolStripSeparator1,
            this.MenuQuit,
            this.sTCToolStripMenuItem});
			this.MenuFile.Name = "MenuFile";
			this.MenuFile.Size = new System.Drawing.Size(68, 22);
			this.MenuFile.Text = "ファイル";
			this.MenuFile.Click += new System.EventHandler(this.MenuFile_Click);
			// 
			// MenuFileRead2D
			// 
			this.MenuFileRead2D.Enabled = false;
			this.MenuFileRead2D.Name = "MenuFileRead2D";
			this.MenuFileRead2D.Size = new System.Drawing.Size(184, 22);
			this.MenuFileRead2D.Text = "断面データ読込み";
			this.MenuFileRead2D.Click += new System.EventHandler(this.MenuFileRead2D_Click);
			// 
			// MenuRead3D
			// 
			this.MenuRead3D.Name = "MenuRead3D";
			this.MenuRead3D.Size = new System.Drawing.Size(184, 22);
			this.MenuRead3D.Text = "３次元データ読込み";
			this.MenuRead3D.Click += new System.EventHandler(this.MenuRead3D_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(181, 6);
			// 
			// MenuSave3D
			// 
			this.MenuSave3D.Enabled = false;
			this.MenuSave3D.Name = "MenuSave3D";
			this.MenuSave3D.Size = new System.Drawing.Size(184, 22);
			this.MenuSave3D.Text = "３次元データ保存";
			this.MenuSave3D.Click += new System.EventHandler(this.MenuSave3D_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(181, 6);
			this.toolStripMenuItem2.Visible = false;
			// 
			// MenuExport
			// 
			this.MenuExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuExportVox});
			this.MenuExport.Name = "MenuExport";
			this.MenuExport.Size = new System.Drawing.Size(184, 22);
			this.MenuExport.Text = "エクスポート";
			this.MenuExport.Visible = false;
			// 
			// MenuExportVox
			// 
			this.MenuExportVox.Name = "MenuExportVox";
			this.MenuExportVox.Size = new System.Drawing.Size(149, 22);
			this.MenuExportVox.Text = "VOXファイル";
			this.MenuExportVox.Click += new System.EventHandler(this.MenuExportVox_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(181, 6);
			// 
			// MenuQuit
			// 
			this.MenuQuit.Name = "MenuQuit";
			this.MenuQuit.Size = new System.Drawing.Size(184, 22);
			this.MenuQuit.Text = "終了";
			this.MenuQuit.Click += new System.EventHandler(this.MenuQuit_Click);
			// 
			// sTCToolStripMenuItem
			// 
			this.sTCToolStripMenuItem.Name = "sTCToolStripMenuItem";
			this.sTCToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
			this.sTCToolStripMenuItem.Text = "STC";
			this.sTCToolStripMenuItem.Visible = false;
			this.sTCToolStripMenuItem.Click += new System.EventHandler(this.sTCToolStripMenuItem_Click);
			// 
			// MenuMode
			// 
			this.MenuMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuModeNormal,
            this.MenuModeSurface});
			this.MenuMode.Name = "MenuMode";
			this.MenuMode.Size = new System.Drawing.Size(80, 22);
			this.MenuMode.Text = "解析モード";
			this.MenuMode.Click += new System.EventHandler(this.MenuMode_Click);
			// 
			// MenuModeNormal
			// 
			this.MenuModeNormal.Checked = true;
			this.MenuModeNormal.CheckOnClick = true;
			this.MenuModeNormal.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuModeNormal.Name = "MenuModeNormal";
			this.MenuModeNormal.Size = new System.Drawing.Size(100, 22);
			this.MenuModeNormal.Text = "標準";
			this.MenuModeNormal.Click += new System.EventHandler(this.MenuModeNormal_Click);
			// 
			// MenuModeSurface
			// 
			this.MenuModeSurface.CheckOnClick = true;
			this.MenuModeSurface.Name = "MenuModeSurface";
			this.MenuModeSurface.Size = new System.Drawing.Size(100, 22);
			this.MenuModeSurface.Text = "表層";
			this.MenuModeSurface.Click += new System.EventHandler(this.MenuModeSurface_Click);
			// 
			// MenuView
			// 
			this.MenuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuView2DMig,
            this.MenuViewGrid,
            this.MenuViewCoreMark,
            this.MenuViewReverse,
            this.MenuViewRotate});
			this.MenuView.Name = "MenuView";
			this.MenuView.Size = new System.Drawing.Size(44, 22);
			this.MenuView.Text = "表示";
			// 
			// MenuView2DMig
			// 
			this.MenuView2DMig.Checked = true;
			this.MenuView2DMig.CheckOnClick = true;
			this.MenuView2DMig.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuView2DMig.Name = "MenuView2DMig";
			this.MenuView2DMig.Size = new System.Drawing.Size(228, 22);
			this.MenuView2DMig.Text = "Bモード　マイグレーション";
			this.MenuView2DMig.Click += new System.EventHandler(this.MenuView2DMig_Click);
			// 
			// MenuViewGrid
			// 
			this.MenuViewGrid.CheckOnClick = true;
			this.MenuViewGrid.Name = "MenuViewGrid";
			this.MenuViewGrid.Size = new System.Drawing.Size(228, 22);
			this.MenuViewGrid.Text = "グリッド";
			this.MenuViewGrid.Click += new System.EventHandler(this.MenuViewGrid_Click);
			// 
			// MenuViewCoreMark
			// 
			this.MenuViewCoreMark.CheckOnClick = true;
			this.MenuViewCoreMark.Name = "MenuViewCoreMark";
			this.MenuViewCoreMark.Size = new System.Drawing.Size(228, 22);
			this.MenuViewCoreMark.Text = "コアマーク";
			this.MenuViewCoreMark.Click += new System.EventHandler(this.MenuViewCoreMark_Click);
			// 
			// MenuViewReverse
			// 
			this.MenuViewReverse.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuViewReverseNone,
            this.MenuViewReverseX,
            this.MenuViewReverseY});
			this.MenuViewReverse.Name = "MenuViewReverse";
			this.MenuViewReverse.Size = new System.Drawing.Size(228, 22);
			this.MenuViewReverse.Text = "反転";
			// 
			// MenuViewReverseNone
			// 
			this.MenuViewReverseNone.Checked = true;
			this.MenuViewReverseNone.CheckOnClick = true;
			this.MenuViewReverseNone.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuViewReverseNone.Name = "MenuViewReverseNone";
			this.MenuViewReverseNone.Size = new System.Drawing.Size(100, 22);
			this.MenuViewReverseNone.Text = "なし";
			this.MenuViewReverseNone.Click += new System.EventHandler(this.MenuViewReverseNone_Click);
			// 
			// MenuViewReverseX
			// 
			this.MenuViewReverseX.CheckOnClick = true;
			this.MenuViewReverseX.Name = "MenuViewReverseX";
			this.MenuViewReverseX.Size = new System.Drawing.Size(100, 22);
			this.MenuViewReverseX.Text = "X軸";
			this.MenuViewReverseX.Click += new System.EventHandler(this.MenuViewReverseX_Click);
			// 
			// MenuViewReverseY
			// 
			this.MenuViewReverseY.CheckOnClick = true;
			this.MenuViewReverseY.Name = "MenuViewReverseY";
			this.MenuViewReverseY.Size = new System.Drawing.Size(100, 22);
			this.MenuViewReverseY.Text = "Y軸";
			this.MenuViewReverseY.Click += new System.EventHandler(this.MenuViewReverseY_Click);
			// 
			// MenuViewRotate
			// 
			this.MenuViewRotate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuViewRotateNone,
            this.MenuViewRotateRight,
            this.MenuViewRotateLeft,
            this.MenuViewRotate180});
			this.MenuViewRotate.Name = "MenuViewRotate";
			this.MenuViewRotate.Size = new System.Drawing.Size(228, 22);
			this.MenuViewRotate.Text = "回転";
			// 
			// MenuViewRotateNone
			// 
			this.MenuViewRotateNone.Checked = true;
			this.MenuViewRotateNone.CheckOnClick = true;
			this.MenuViewRotateNone.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuViewRotateNone.Name = "MenuViewRotateNone";
			this.MenuViewRotateNone.Size = new System.Drawing.Size(124, 22);
			this.MenuViewRotateNone.Text = "なし";
			this.MenuViewRotateNone.Click += new System.EventHandler(this.MenuViewRotateNone_Click);
			// 
			// MenuViewRotateRight
			// 
			this.MenuViewRotateRight.CheckOnClick = true;
			this.MenuViewRotateRight.Name = "MenuViewRotateRight";
			this.MenuViewRotateRight.Size = new System.Drawing.Size(124, 22);
			this.MenuViewRotateRight.Text = "右９０度";
			this.MenuViewRotateRight.Click += new System.EventHandler(this.MenuViewRotateRight_Click);
			// 
			// MenuViewRotateLeft
			// 
			this.MenuViewRotateLeft.CheckOnClick = true;
			this.MenuViewRotateLeft.Name = "MenuViewRotateLeft";
			this.MenuViewRotateLeft.Size = new System.Drawing.Size(124, 22);
			this.MenuViewRotateLeft.Text = "左９０度";
			this.MenuViewRotateLeft.Click += new System.EventHandler(this.MenuViewRotateLeft_Click);
			// 
			// MenuViewRotate180
			// 
			this.MenuViewRotate180.CheckOnClick = true;
			this.MenuViewRotate180.Name = "MenuViewRotate180";
			this.MenuViewRotate180.Size = new System.Drawing.Size(124, 22);
			this.MenuViewRotate180.Text = "１８０度";
			this.MenuViewRotate180.Click += new System.EventHandler(this.MenuViewRotate180_Click);
			// 
			// MenuImage
			// 
			this.MenuImage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuImageClip,
            this.MenuImageSave,
            this.MenuImagePrint,
            this.toolStripMenuItem3,
            this.MenuImageSettings});
			this.MenuImage.Name = "MenuImage";
			this.MenuImage.Size = new System.Drawing.Size(68, 22);
			this.MenuImage.Text = "イメージ";
			// 
			// MenuImageClip
			// 
			this.MenuImageClip.Name = "MenuImageClip";
			this.MenuImageClip.Size = new System.Drawing.Size(208, 22);
			this.MenuImageClip.Text = "クリップボードにコピー";
			this.MenuImageClip.Click += new System.EventHandler(this.MenuImageClip_Click);
			// 
			// MenuImageSave
			// 
			this.MenuImageSave.Name = "MenuImageSave";
			this.MenuImageSave.Size = new System.Drawing.Size(208, 22);
			this.MenuImageSave.Text = "保存";
			this.MenuImageSave.Click += new System.EventHandler(this.MenuImageSave_Click);
			// 
			// MenuImagePrint
			// 
			this.MenuImagePrint.Name = "MenuImagePrint";
			this.MenuImagePrint.Size = new System.Drawing.Size(208, 22);
			this.MenuImagePrint.Text = "印刷";
			this.MenuImagePrint.Click += new System.EventHandler(this.MenuImagePrint_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(205, 6);
			// 
			// MenuImageSettings
			// 
			this.MenuImageSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuImageSettingsBMode,
            this.MenuImageSettingsAMode,
            this.MenuImageSettingsCursol});
			this.MenuImageSettings.Name = "MenuImageSettings";
			this.MenuImageSettings.Size = new System.Drawing.Size(208, 22);
			this.MenuImageSettings.Text = "設定";
			this.MenuImageSettings.Click += new System.EventHandler(this.MenuImageSettings_Click);
			this.MenuImageSettings.MouseEnter += new System.EventHandler(this.MenuImageSettings_MouseEnter);
			// 
			// MenuImageSettingsBMode
			// 
			this.MenuImageSettingsBMode.CheckOnClick = true;
			this.MenuImageSettingsBMode.Name = "MenuImageSettingsBMode";
			this.MenuImageSettingsBMode.Size = new System.Drawing.Size(160, 22);
			this.MenuImageSettingsBMode.Text = "BModeを印刷";
			this.MenuImageSettingsBMode.Click += new System.EventHandler(this.MenuImageSettingsBMode_Click);
			// 
			// MenuImageSettingsAMode
			// 
			this.MenuImageSettingsAMode.CheckOnClick = true;
			this.MenuImageSettingsAMode.Name = "MenuImageSettingsAMode";
			this.MenuImageSettingsAMode.Size = new System.Drawing.Size(160, 22);
			this.MenuImageSettingsAMode.Text = "AModeを印刷";
			// 
			// MenuImageSettingsCursol
			// 
			this.MenuImageSettingsCursol.CheckOnClick = true;
			this.MenuImageSettingsCursol.Name = "MenuImageSettingsCursol";
			this.MenuImageSettingsCursol.Size = new System.Drawing.Size(160, 22);
			this.MenuImageSettingsCursol.Text = "カーソルを印刷";
			// 
			// MenuHelp
			// 
			this.MenuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuHelpManual,
            this.MenuHelpManualS,
            this.MenuHelpInfo});
			this.MenuHelp.Name = "MenuHelp";
			this.MenuHelp.Size = new System.Drawing.Size(56, 22);
			this.MenuHelp.Text = "ヘルプ";
			// 
			// MenuHelpManual
			// 
			this.MenuHelpManual.Name = "MenuHelpManual";
			this.MenuHelpManual.Size = new System.Drawing.Size(184, 22);
			this.MenuHelpManual.Text = "取扱説明書表示";
			this.MenuHelpManual.Click += new System.EventHandler(this.MenuHelpManual_Click);
			// 
			// MenuHelpManualS
			// 
			this.MenuHelpManualS.Name = "MenuHelpManualS";
			this.MenuHelpManualS.Size = new System.Drawing.Size(184, 22);
			this.MenuHelpManualS.Text = "簡易取扱説明書表示";
			this.MenuHelpManualS.Click += new System.EventHandler(this.MenuHelpManualS_Click);
			// 
			// MenuHelpInfo
			// 
			this.MenuHelpInfo.Name = "MenuHelpInfo";
			this.MenuHelpInfo.Size = new System.Drawing.Size(184, 22);
			this.MenuHelpInfo.Text = "バージョン情報";
			this.MenuHelpInfo.Click += new System.EventHandler(this.MenuHelpInfo_Click);
			// 
			// MenuDevelop
			// 
			this.MenuDevelop.Name = "MenuDevelop";
			this.MenuDevelop.Size = new System.Drawing.Size(12, 22);
			// 
			// MenuDevelopMakeDepthTable
			// 
			this.MenuDevelopMakeDepthTable.Name = "MenuDevelopMakeDepthTable";
			this.MenuDevelopMakeDepthTable.Size = new System.Drawing.Size(211, 22);
			this.MenuDevelopMakeDepthTable.Text = "Make DepthTable";
			this.MenuDevelopMakeDepthTable.Click += new System.EventHandler(this.MenuDevelopMakeDepthTable_Click);
			// 
			// readSTCToolStripMenuItem
			// 
			this.readSTCToolStripMenuItem.Name = "readSTCToolStripMenuItem";
			this.readSTCToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.readSTCToolStripMenuItem.Text = "ReadSTC";
			this.readSTCToolStripMenuItem.Click += new System.EventHandler(this.readSTCToolStripMenuItem_Click);
			// 
			// readSTC2ToolStripMenuItem
			// 
			this.readSTC2ToolStripMenuItem.Name = "readSTC2ToolStripMenuItem";
			this.readSTC2ToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
			this.readSTC2ToolStripMenuItem.Text = "ReadSTC2";
			this.readSTC2ToolStripMenuItem.Click += new System.EventHandler(this.readSTC2ToolStripMenuItem_Click);
			// 
			// ControlPanel
			// 
			this.ControlPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ControlPanel.Controls.Add(this.groupVersion);
			this.ControlPanel.Controls.Add(this.tbErText);
			this.ControlPanel.Controls.Add(this.tbCoreSizeText);
			this.ControlPanel.Controls.Add(this.tbSensText);
			this.ControlPanel.Controls.Add(this.tbViewWidthText);
			this.ControlPanel.Controls.Add(this.tbViewTopText);
			this.ControlPanel.Controls.Add(this.button10);
			this.ControlPanel.Controls.Add(this.button9);
			this.ControlPanel.Controls.Add(this.button8);
			this.ControlPanel.Controls.Add(this.button7);
			this.ControlPanel.Controls.Add(this.button6);
			this.ControlPanel.Controls.Add(this.button5);
			this.ControlPanel.Controls.Add(this.button4);
			this.ControlPanel.Controls.Add(this.button3);
			this.ControlPanel.Controls.Add(this.button2);
			this.ControlPanel.Controls.Add(this.button1);
			this.ControlPanel.Controls.Add(this.btnEr);
			this.ControlPanel.Controls.Add(this.lbCursolZ);
			this.ControlPanel.Controls.Add(this.lbCursolY);
			this.ControlPanel.Controls.Add(this.tbCursolZ);
			this.ControlPanel.Controls.Add(this.tbCursolY);
			this.ControlPanel.Controls.Add(this.tbCursolX);
			this.ControlPanel.Controls.Add(this.lbCursolX);
			this.ControlPanel.Controls.Add(this.lbCursol);
			this.ControlPanel.Controls.Add(this.lbEr);
			this.ControlPanel.Controls.Add(this.lbCoreSize);
			this.ControlPanel.Controls.Add(this.lbSens);
			this.ControlPanel.Controls.Add(this.lbViewWidth);
			this.ControlPanel.Controls.Add(this.lbViewTop);
			this.ControlPanel.Controls.Add(this.barEr);
			this.ControlPanel.Controls.Add(this.barCoreSize);
			this.ControlPanel.Controls.Add(this.barSens);
			this.ControlPanel.Controls.Add(this.barViewWidth);
			this.ControlPanel.Controls.Add(this.barViewTop);
			this.ControlPanel.Location = new System.Drawing.Point(0, 29);
			this.ControlPanel.Name = "ControlPanel";
			this.ControlPanel.Size = new System.Drawing.Size(176, 493);
			this.ControlPanel.TabIndex = 4;
			// 
			// groupVersion
			// 
			this.groupVersion.Controls.Add(this.radioButtonVer8);
			this.groupVersion.Controls.Add(this.radioButtonVer7);
			this.groupVersion.Location = new System.Drawing.Point(10, 350);
			this.groupVersion.Name = "groupVersion";
			this.groupVersion.Size = new System.Drawing.Size(155, 48);
			this.groupVersion.TabIndex = 40;
			this.groupVersion.TabStop = false;
			this.groupVersion.Text = "表面波処理";
			this.groupVersion.Visible = false;
			// 
			// radioButtonVer8
			// 
			this.radioButtonVer8.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonVer8.AutoSize = true;
			this.radioButtonVer8.Checked = true;
			this.radioButtonVer8.Location = new System.Drawing.Point(75, 18);
			this.radioButtonVer8.Name = "radioButtonVer8";
			this.radioButtonVer8.Size = new System.Drawing.Size(41, 22);
			this.radioButtonVer8.TabIndex = 0;
			this.radioButtonVer8.TabStop = true;
			this.radioButtonVer8.Text = "Ver.8";
			this.radioButtonVer8.UseVisualStyleBackColor = true;
			// 
			// radioButtonVer7
			// 
			this.radioButtonVer7.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonVer7.AutoSize = true;
			this.radioButtonVer7.Location = new System.Drawing.Point(28, 18);
			this.radioButtonVer7.Name = "radioButtonVer7";
			this.radioButtonVer7.Size = new System.Drawing.Size(41, 22);
			this.radioButtonVer7.TabIndex = 0;
			this.radioButtonVer7.Text = "Ver.7";
			this.radioButtonVer7.UseVisualStyleBackColor = true;
			// 
			// tbErText
			// 
			this.tbErText.BackColor = System.Drawing.Color.White;
			this.tbErText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbErText.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbErText.Location = new System.Drawing.Point(116, 254);
			this.tbErText.Name = "tbErText";
			this.tbErText.Size = new System.Drawing.Size(50, 23);
			this.tbErText.TabIndex = 54;
			this.tbErText.Text = "8.0";
			this.tbErText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbErText.TextChanged += new System.EventHandler(this.tbErText_TextChanged);
			this.tbErText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbErText_KeyPress);
			// 
			// tbCoreSizeText
			// 
			this.tbCoreSizeText.BackColor = System.Drawing.Color.White;
			this.tbCoreSizeText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbCoreSizeText.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbCoreSizeText.Location = new System.Drawing.Point(116, 194);
			this.tbCoreSizeText.Name = "tbCoreSizeText";
			this.tbCoreSizeText.Size = new System.Drawing.Size(50, 23);
			this.tbCoreSizeText.TabIndex = 53;
			this.tbCoreSizeText.Text = "10";
			this.tbCoreSizeText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbCoreSizeText.TextChanged += new System.EventHandler(this.tbCoreSizeText_TextChanged);
			this.tbCoreSizeText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbCoreSizeText_KeyPress);
			// 
			// tbSensText
			// 
			this.tbSensText.BackColor = System.Drawing.Color.White;
			this.tbSensText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbSensText.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbSensText.Location = new System.Drawing.Point(116, 134);
			this.tbSensText.Name = "tbSensText";
			this.tbSensText.Size = new System.Drawing.Size(50, 23);
			this.tbSensText.TabIndex = 52;
			this.tbSensText.Text = "0";
			this.tbSensText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbSensText.TextChanged += new System.EventHandler(this.tbSensText_TextChanged);
			this.tbSensText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbSensText_KeyPress);
			// 
			// tbViewWidthText
			// 
			this.tbViewWidthText.BackColor = System.Drawing.Color.White;
			this.tbViewWidthText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbViewWidthText.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbViewWidthText.Location = new System.Drawing.Point(116, 74);
			this.tbViewWidthText.Name = "tbViewWidthText";
			this.tbViewWidthText.Size = new System.Drawing.Size(50, 23);
			this.tbViewWidthText.TabIndex = 51;
			this.tbViewWidthText.Text = "0";
			this.tbViewWidthText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbViewWidthText.TextChanged += new System.EventHandler(this.tbViewWidthText_TextChanged);
			this.tbViewWidthText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbViewWidthText_KeyPress);
			// 
			// tbViewTopText
			// 
			this.tbViewTopText.BackColor = System.Drawing.Color.White;
			this.tbViewTopText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbViewTopText.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbViewTopText.Location = new System.Drawing.Point(116, 14);
			this.tbViewTopText.Name = "tbViewTopText";
			this.tbViewTopText.Size = new System.Drawing.Size(50, 23);
			this.tbViewTopText.TabIndex = 50;
			this.tbViewTopText.Text = "0";
			this.tbViewTopText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbViewTopText.TextChanged += new System.EventHandler(this.tbViewTopText_TextChanged);
			this.tbViewTopText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbViewTopText_KeyPress);
			// 
			// button10
			// 
			this.button10.Image = ((System.Drawing.Image)(resources.GetObject("button10.Image")));
			this.button10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button10.Location = new System.Drawing.Point(156, 276);
			this.button10.Name = "button10";
			this.button10.Size = new System.Drawing.Size(15, 25);
			this.button10.TabIndex = 49;
			this.button10.UseVisualStyleBackColor = true;
			this.button10.Click += new System.EventHandler(this.button10_Click);
			// 
			// button9
			// 
			this.button9.Image = ((System.Drawing.Image)(resources.GetObject("button9.Image")));
			this.button9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button9.Location = new System.Drawing.Point(3, 276);
			this.button9.Name = "button9";
			this.button9.Size = new System.Drawing.Size(15, 25);
			this.button9.TabIndex = 48;
			this.button9.UseVisualStyleBackColor = true;
			this.button9.Click += new System.EventHandler(this.button9_Click);
			// 
			// button8
			// 
			this.button8.Image = ((System.Drawing.Image)(resources.GetObject("button8.Image")));
			this.button8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button8.Location = new System.Drawing.Point(156, 216);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(15, 25);
			this.button8.TabIndex = 47;
			this.button8.UseVisualStyleBackColor = true;
			this.button8.Click += new System.EventHandler(this.button8_Click);
			// 
			// button7
			// 
			this.button7.Image = ((System.Drawing.Image)(resources.GetObject("button7.Image")));
			this.button7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button7.Location = new System.Drawing.Point(3, 216);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(15, 25);
			this.button7.TabIndex = 46;
			this.button7.UseVisualStyleBackColor = true;
			this.button7.Click += new System.EventHandler(this.button7_Click);
			// 
			// button6
			// 
			this.button6.Image = ((System.Drawing.Image)(resources.GetObject("button6.Image")));
			this.button6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button6.Location = new System.Drawing.Point(156, 156);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(15, 25);
			this.button6.TabIndex = 45;
			this.button6.UseVisualStyleBackColor = true;
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// button5
			// 
			this.button5.Image = ((System.Drawing.Image)(resources.GetObject("button5.Image")));
			this.button5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button5.Location = new System.Drawing.Point(3, 156);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(15, 25);
			this.button5.TabIndex = 44;
			this.button5.UseVisualStyleBackColor = true;
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// button4
			// 
			this.button4.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
			this.button4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button4.Location = new System.Drawing.Point(156, 96);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(15, 25);
			this.button4.TabIndex = 43;
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button3
			// 
			this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
			this.button3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button3.Location = new System.Drawing.Point(3, 96);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(15, 25);
			this.button3.TabIndex = 42;
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button2
			// 
			this.button2.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
			this.button2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button2.Location = new System.Drawing.Point(156, 36);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(15, 25);
			this.button2.TabIndex = 41;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(3, 36);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(15, 25);
			this.button1.TabIndex = 40;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnEr
			// 
			this.btnEr.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnEr.Location = new System.Drawing.Point(61, 315);
			this.btnEr.Name = "btnEr";
			this.btnEr.Size = new System.Drawing.Size(105, 25);
			this.btnEr.TabIndex = 22;
			this.btnEr.Text = "比誘電率更新";
			this.btnEr.UseVisualStyleBackColor = true;
			this.btnEr.Click += new System.EventHandler(this.btnEr_Click);
			// 
			// lbCursolZ
			// 
			this.lbCursolZ.AutoSize = true;
			this.lbCursolZ.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbCursolZ.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbCursolZ.Location = new System.Drawing.Point(13, 472);
			this.lbCursolZ.Name = "lbCursolZ";
			this.lbCursolZ.Size = new System.Drawing.Size(76, 12);
			this.lbCursolZ.TabIndex = 21;
			this.lbCursolZ.Text = "Z (深さ方向)";
			this.lbCursolZ.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbCursolY
			// 
			this.lbCursolY.AutoSize = true;
			this.lbCursolY.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbCursolY.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbCursolY.Location = new System.Drawing.Point(13, 452);
			this.lbCursolY.Name = "lbCursolY";
			this.lbCursolY.Size = new System.Drawing.Size(67, 12);
			this.lbCursolY.TabIndex = 20;
			this.lbCursolY.Text = "Y (縦方向)";
			this.lbCursolY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbCursolZ
			// 
			this.tbCursolZ.BackColor = System.Drawing.Color.White;
			this.tbCursolZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbCursolZ.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbCursolZ.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tbCursolZ.Location = new System.Drawing.Point(116, 466);
			this.tbCursolZ.Name = "tbCursolZ";
			this.tbCursolZ.Size = new System.Drawing.Size(50, 20);
			this.tbCursolZ.TabIndex = 19;
			this.tbCursolZ.Text = "0.0";
			this.tbCursolZ.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tbCursolY
			// 
			this.tbCursolY.BackColor = System.Drawing.Color.White;
			this.tbCursolY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbCursolY.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbCursolY.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tbCursolY.Location = new System.Drawing.Point(116, 446);
			this.tbCursolY.Name = "tbCursolY";
			this.tbCursolY.Size = new System.Drawing.Size(50, 20);
			this.tbCursolY.TabIndex = 18;
			this.tbCursolY.Text = "0.0";
			this.tbCursolY.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tbCursolX
			// 
			this.tbCursolX.BackColor = System.Drawing.Color.White;
			this.tbCursolX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbCursolX.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
			this.tbCursolX.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tbCursolX.Location = new System.Drawing.Point(116, 426);
			this.tbCursolX.Name = "tbCursolX";
			this.tbCursolX.Size = new System.Drawing.Size(50, 20);
			this.tbCursolX.TabIndex = 17;
			this.tbCursolX.Text = "0.0";
			this.tbCursolX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lbCursolX
			// 
			this.lbCursolX.AutoSize = true;
			this.lbCursolX.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbCursolX.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbCursolX.Location = new System.Drawing.Point(13, 432);
			this.lbCursolX.Name = "lbCursolX";
			this.lbCursolX.Size = new System.Drawing.Size(67, 12);
			this.lbCursolX.TabIndex = 16;
			this.lbCursolX.Text = "X (横方向)";
			this.lbCursolX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbCursol
			// 
			this.lbCursol.AutoSize = true;
			this.lbCursol.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbCursol.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbCursol.Location = new System.Drawing.Point(4, 409);
			this.lbCursol.Name = "lbCursol";
			this.lbCursol.Size = new System.Drawing.Size(105, 12);
			this.lbCursol.TabIndex = 15;
			this.lbCursol.Text = "カーソル位置 (cm)";
			// 
			// lbEr
			// 
			this.lbEr.AutoSize = true;
			this.lbEr.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbEr.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbEr.Location = new System.Drawing.Point(4, 259);
			this.lbEr.Name = "lbEr";
			this.lbEr.Size = new System.Drawing.Size(57, 12);
			this.lbEr.TabIndex = 6;
			this.lbEr.Text = "比誘電率";
			// 
			// lbCoreSize
			// 
			this.lbCoreSize.AutoSize = true;
			this.lbCoreSize.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbCoreSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbCoreSize.Location = new System.Drawing.Point(4, 199);
			this.lbCoreSize.Name = "lbCoreSize";
			this.lbCoreSize.Size = new System.Drawing.Size(93, 12);
			this.lbCoreSize.TabIndex = 5;
			this.lbCoreSize.Text = "コア サイズ (cm)";
			// 
			// lbSens
			// 
			this.lbSens.AutoSize = true;
			this.lbSens.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbSens.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbSens.Location = new System.Drawing.Point(4, 139);
			this.lbSens.Name = "lbSens";
			this.lbSens.Size = new System.Drawing.Size(31, 12);
			this.lbSens.TabIndex = 4;
			this.lbSens.Text = "感度";
			// 
			// lbViewWidth
			// 
			this.lbViewWidth.AutoSize = true;
			this.lbViewWidth.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbViewWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbViewWidth.Location = new System.Drawing.Point(4, 79);
			this.lbViewWidth.Name = "lbViewWidth";
			this.lbViewWidth.Size = new System.Drawing.Size(76, 12);
			this.lbViewWidth.TabIndex = 3;
			this.lbViewWidth.Text = "表示幅 (cm)";
			// 
			// lbViewTop
			// 
			this.lbViewTop.AutoSize = true;
			this.lbViewTop.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbViewTop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbViewTop.Location = new System.Drawing.Point(4, 19);
			this.lbViewTop.Name = "lbViewTop";
			this.lbViewTop.Size = new System.Drawing.Size(111, 12);
			this.lbViewTop.TabIndex = 0;
			this.lbViewTop.Text = "表示開始深さ (cm)";
			// 
			// barEr
			// 
			this.barEr.AutoSize = false;
			this.barEr.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.barEr.LargeChange = 1;
			this.barEr.Location = new System.Drawing.Point(10, 274);
			this.barEr.Maximum = 200;
			this.barEr.Minimum = 20;
			this.barEr.Name = "barEr";
			this.barEr.Size = new System.Drawing.Size(150, 45);
			this.barEr.TabIndex = 14;
			this.barEr.Value = 20;
			this.barEr.Scroll += new System.EventHandler(this.barEr_Scroll);
			// 
			// barCoreSize
			// 
			this.barCoreSize.AutoSize = false;
			this.barCoreSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.barCoreSize.LargeChange = 1;
			this.barCoreSize.Location = new System.Drawing.Point(10, 214);
			this.barCoreSize.Maximum = 25;
			this.barCoreSize.Minimum = 1;
			this.barCoreSize.Name = "barCoreSize";
			this.barCoreSize.Size = new System.Drawing.Size(150, 45);
			this.barCoreSize.TabIndex = 13;
			this.barCoreSize.Value = 10;
			this.barCoreSize.Scroll += new System.EventHandler(this.barCoreSize_Scroll);
			// 
			// barSens
			// 
			this.barSens.AutoSize = false;
			this.barSens.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.barSens.LargeChange = 1;
			this.barSens.Location = new System.Drawing.Point(10, 154);
			this.barSens.Maximum = 7;
			this.barSens.Name = "barSens";
			this.barSens.Size = new System.Drawing.Size(150, 45);
			this.barSens.TabIndex = 12;
			this.barSens.Value = 2;
			this.barSens.Scroll += new System.EventHandler(this.barSens_Scroll);
			// 
			// barViewWidth
			// 
			this.barViewWidth.AutoSize = false;
			this.barViewWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.barViewWidth.LargeChange = 1;
			this.barViewWidth.Location = new System.Drawing.Point(10, 94);
			this.barViewWidth.Maximum = 50;
			this.barViewWidth.Minimum = 1;
			this.barViewWidth.Name = "barViewWidth";
			this.barViewWidth.Size = new System.Drawing.Size(150, 45);
			this.barViewWidth.TabIndex = 11;
			this.barViewWidth.Value = 1;
			this.barViewWidth.Scroll += new System.EventHandler(this.barViewWidth_Scroll);
			// 
			// barViewTop
			// 
			this.barViewTop.AutoSize = false;
			this.barViewTop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.barViewTop.LargeChange = 1;
			this.barViewTop.Location = new System.Drawing.Point(10, 34);
			this.barViewTop.Maximum = 50;
			this.barViewTop.Name = "barViewTop";
			this.barViewTop.Size = new System.Drawing.Size(150, 45);
			this.barViewTop.TabIndex = 2;
			this.barViewTop.Scroll += new System.EventHandler(this.barViewTop_Scroll);
			// 
			// lbViewA
			// 
			this.lbViewA.AutoSize = true;
			this.lbViewA.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbViewA.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbViewA.Location = new System.Drawing.Point(200, 30);
			this.lbViewA.Name = "lbViewA";
			this.lbViewA.Size = new System.Drawing.Size(83, 12);
			this.lbViewA.TabIndex = 5;
			this.lbViewA.Text = "反射強度表示";
			this.lbViewA.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbViewB
			// 
			this.lbViewB.AutoSize = true;
			this.lbViewB.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
			this.lbViewB.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbViewB.Location = new System.Drawing.Point(660, 30);
			this.lbViewB.Name = "lbViewB";
			this.lbViewB.Size = new System.Drawing.Size(53, 12);
			this.lbViewB.TabIndex = 22;
			this.lbViewB.Text = "深さ表示";
			this.lbViewB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pbScaleZ
			// 
			this.pbScaleZ.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pbScaleZ.Location = new System.Drawing.Point(650, 386);
			this.pbScaleZ.Name = "pbScaleZ";
			this.pbScaleZ.Size = new System.Drawing.Size(330, 50);
			this.pbScaleZ.TabIndex = 39;
			this.pbScaleZ.TabStop = false;
			this.pbScaleZ.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScaleZ_Paint);
			// 
			// pbColorBar
			// 
			this.pbColorBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbColorBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pbColorBar.Location = new System.Drawing.Point(660, 366);
			this.pbColorBar.Name = "pbColorBar";
			this.pbColorBar.Size = new System.Drawing.Size(310, 20);
			this.pbColorBar.TabIndex = 38;
			this.pbColorBar.TabStop = false;
			this.pbColorBar.Paint += new System.Windows.Forms.PaintEventHandler(this.pbColorBar_Paint);
			// 
			// pb3DViewBCursol
			// 
			this.pb3DViewBCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.pb3DViewBCursol.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb3DViewBCursol.Location = new System.Drawing.Point(817, 169);
			this.pb3DViewBCursol.Name = "pb3DViewBCursol";
			this.pb3DViewBCursol.Size = new System.Drawing.Size(50, 50);
			this.pb3DViewBCursol.TabIndex = 37;
			this.pb3DViewBCursol.TabStop = false;
			this.pb3DViewBCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb3DViewBCursol_Paint);
			// 
			// pb3DViewB
			// 
			this.pb3DViewB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pb3DViewB.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb3DViewB.Location = new System.Drawing.Point(660, 50);
			this.pb3DViewB.Name = "pb3DViewB";
			this.pb3DViewB.Size = new System.Drawing.Size(310, 310);
			this.pb3DViewB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pb3DViewB.TabIndex = 36;
			this.pb3DViewB.TabStop = false;
			// 
			// pbScaleY
			// 
			this.pbScaleY.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pbScaleY.Location = new System.Drawing.Point(609, 30);
			this.pbScaleY.Name = "pbScaleY";
			this.pbScaleY.Size = new System.Drawing.Size(35, 240);
			this.pbScaleY.TabIndex = 35;
			this.pbScaleY.TabStop = false;
			this.pbScaleY.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScaleY_Paint);
			// 
			// pbScaleX
			// 
			this.pbScaleX.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pbScaleX.Location = new System.Drawing.Point(180, 459);
			this.pbScaleX.Name = "pbScaleX";
			this.pbScaleX.Size = new System.Drawing.Size(240, 35);
			this.pbScaleX.TabIndex = 34;
			this.pbScaleX.TabStop = false;
			this.pbScaleX.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScaleX_Paint);
			// 
			// pbAModeCursol
			// 
			this.pbAModeCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.pbAModeCursol.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pbAModeCursol.Location = new System.Drawing.Point(529, 377);
			this.pbAModeCursol.Name = "pbAModeCursol";
			this.pbAModeCursol.Size = new System.Drawing.Size(50, 50);
			this.pbAModeCursol.TabIndex = 33;
			this.pbAModeCursol.TabStop = false;
			this.pbAModeCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pbAModeCursol_Paint);
			// 
			// pb2DViewYCursol
			// 
			this.pb2DViewYCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.pb2DViewYCursol.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb2DViewYCursol.Location = new System.Drawing.Point(333, 377);
			this.pb2DViewYCursol.Name = "pb2DViewYCursol";
			this.pb2DViewYCursol.Size = new System.Drawing.Size(50, 50);
			this.pb2DViewYCursol.TabIndex = 32;
			this.pb2DViewYCursol.TabStop = false;
			this.pb2DViewYCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb2DViewYCursol_Paint);
			this.pb2DViewYCursol.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb2DViewYCursol_MouseDown);
			this.pb2DViewYCursol.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb2DViewYCursol_MouseMove);
			this.pb2DViewYCursol.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb2DViewYCursol_MouseUp);
			// 
			// pb2DViewXCursol
			// 
			this.pb2DViewXCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.pb2DViewXCursol.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb2DViewXCursol.Location = new System.Drawing.Point(540, 161);
			this.pb2DViewXCursol.Name = "pb2DViewXCursol";
			this.pb2DViewXCursol.Size = new System.Drawing.Size(50, 50);
			this.pb2DViewXCursol.TabIndex = 31;
			this.pb2DViewXCursol.TabStop = false;
			this.pb2DViewXCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb2DViewXCursol_Paint);
			this.pb2DViewXCursol.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb2DViewXCursol_MouseDown);
			this.pb2DViewXCursol.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb2DViewXCursol_MouseMove);
			this.pb2DViewXCursol.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb2DViewXCursol_MouseUp);
			// 
			// pb3DViewACursol
			// 
			this.pb3DViewACursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.pb3DViewACursol.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb3DViewACursol.Location = new System.Drawing.Point(271, 136);
			this.pb3DViewACursol.Name = "pb3DViewACursol";
			this.pb3DViewACursol.Size = new System.Drawing.Size(50, 50);
			this.pb3DViewACursol.TabIndex = 30;
			this.pb3DViewACursol.TabStop = false;
			this.pb3DViewACursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb3DViewACursol_Paint);
			this.pb3DViewACursol.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb3DViewACursol_MouseDown);
			this.pb3DViewACursol.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb3DViewACursol_MouseMove);
			this.pb3DViewACursol.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb3DViewACursol_MouseUp);
			// 
			// pbAMode
			// 
			this.pbAMode.BackColor = System.Drawing.SystemColors.Control;
			this.pbAMode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbAMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pbAMode.Location = new System.Drawing.Point(509, 359);
			this.pbAMode.Name = "pbAMode";
			this.pbAMode.Size = new System.Drawing.Size(100, 100);
			this.pbAMode.TabIndex = 29;
			this.pbAMode.TabStop = false;
			this.pbAMode.Paint += new System.Windows.Forms.PaintEventHandler(this.pbAMode_Paint);
			// 
			// pb2DViewY
			// 
			this.pb2DViewY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pb2DViewY.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb2DViewY.Location = new System.Drawing.Point(200, 359);
			this.pb2DViewY.Name = "pb2DViewY";
			this.pb2DViewY.Size = new System.Drawing.Size(310, 100);
			this.pb2DViewY.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pb2DViewY.TabIndex = 28;
			this.pb2DViewY.TabStop = false;
			// 
			// pb2DViewX
			// 
			this.pb2DViewX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pb2DViewX.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb2DViewX.Location = new System.Drawing.Point(509, 50);
			this.pb2DViewX.Name = "pb2DViewX";
			this.pb2DViewX.Size = new System.Drawing.Size(100, 310);
			this.pb2DViewX.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pb2DViewX.TabIndex = 27;
			this.pb2DViewX.TabStop = false;
			// 
			// pb3DViewA
			// 
			this.pb3DViewA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pb3DViewA.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pb3DViewA.Location = new System.Drawing.Point(200, 50);
			this.pb3DViewA.Name = "pb3DViewA";
			this.pb3DViewA.Size = new System.Drawing.Size(310, 310);
			this.pb3DViewA.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pb3DViewA.TabIndex = 26;
			this.pb3DViewA.TabStop = false;
			// 
			// openFile1
			// 
			this.openFile1.FileName = "openFileDialog1";
			this.openFile1.Title = "断面データを選択";
			// 
			// printDialog1
			// 
			this.printDialog1.AllowPrintToFile = false;
			this.printDialog1.Document = this.printDocument1;
			this.printDialog1.UseEXDialog = true;
			// 
			// printDocument1
			// 
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1004, 532);
			this.Controls.Add(this.pbScaleZ);
			this.Controls.Add(this.pbColorBar);
			this.Controls.Add(this.pb3DViewBCursol);
			this.Controls.Add(this.pb3DViewB);
			this.Controls.Add(this.pbScaleY);
			this.Controls.Add(this.pbScaleX);
			this.Controls.Add(this.pbAModeCursol);
			this.Controls.Add(this.pb2DViewYCursol);
			this.Controls.Add(this.pb2DViewXCursol);
			this.Controls.Add(this.pb3DViewACursol);
			this.Controls.Add(this.pbAMode);
			this.Controls.Add(this.pb2DViewY);
			this.Controls.Add(this.pb2DViewX);
			this.Controls.Add(this.pb3DViewA);
			this.Controls.Add(this.lbViewB);
			this.Controls.Add(this.lbViewA);
			this.Controls.Add(this.ControlPanel);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.MinimumSize = new System.Drawing.Size(800, 570);
			this.Name = "MainForm";
			this.Text = "3D_MAKER200 Win";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ControlPanel.ResumeLayout(false);
			this.ControlPanel.PerformLayout();
			this.groupVersion.ResumeLayout(false);
			this.groupVersion.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.barEr)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barCoreSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barSens)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewBCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAModeCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewYCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewXCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewACursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAMode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewA)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region フォーム ロード
		/// <summary>
		/// フォームロード
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
            // A default Point is (0,0). It becomes the shared origin for every cursor overlay
            // below.
            Point p = new Point();

            //タイマー Invoke 処理用
            timer = new System.Timers.Timer();
            // Elapsed is raised on a thread-pool thread, so the handler, OnTimer, goes through
            // Invoke before it touches controls.
            timer.Interval = 5000;       // タイマーが起動する間隔
            timer.AutoReset = true;             // true:タイマーを繰り返す/ false:タイマーが一度起動したら停止する
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);    // Elapsedにタイマーが起動した時に実行するメソッドを登録

            // Hides the development menu so its items are not reachable from the menu bar.
            MenuDevelop.Visible = false;

            // The cursor starts at fraction 0 on every axis. SetCurPos maps X and Y from the right
            // and bottom edges, so this point lands at the bottom-right of the plan views.
            curPosX = 0;
			curPosY = 0;
			curPosZ = 0;
			MouseMode = 0;
            FileName= "";
            // data3D must exist before layout code runs. MainForm_Resize checks it for null
            // because Resize can fire before Load.
            data3D = new Data3D();
            KeyCheckResult = -1;
            // A negative KeyCheck result only shows a warning here and start-up goes on. The
            // result is kept in KeyCheckResult, and the menus and Er controls check the key again
            // when they are used.
            HKey cHKey = new HKey();
            int nKey = cHKey.KeyCheck();
            KeyCheckResult = nKey;
            if (nKey < 0)
            {
                MessageBox.Show(data3D.GetMessage("HaspErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // The object is disposed through an 'as' cast, so this works whether or not HKey
            // implements IDisposable. Here it is disposed on both outcomes.
            IDisposable oDisp = cHKey as IDisposable;
            if (oDisp != null)
            {
                oDisp.Dispose();
            }

            // Mode 0 matches MenuModeNormal, which the designer checks by default.
            data3D.SetMode(0);
            // Values are set while the designer ranges still apply. The Er bar stores Er×10, so an
            // Er of 8.0 puts the bar at 80.
            barViewTop.Value = 0;
			barViewWidth.Value = 20;
			barSens.Value = 2;
			barCoreSize.Value = 10;
			barEr.Value = Convert.ToInt32(data3D.GetEr() * 10);

            p.X= 0;
			p.Y= 0;
			// Each overlay is reparented onto its image box and made transparent, so its Paint
			// draws lines over the bitmap underneath. It is 2 px smaller because the FixedSingle
			// border takes one pixel on each side.
			pb3DViewACursol.Parent = pb3DViewA;
			pb3DViewACursol.BackColor = System.Drawing.Color.Transparent;
			pb3DViewACursol.Location = p;
			pb3DViewACursol.Width = pb3DViewA.Width - 2;
			pb3DViewACursol.Height = pb3DViewA.Height - 2;
			pb3DViewBCursol.Parent = pb3DViewB;
			pb3DViewBCursol.BackColor = System.Drawing.Color.Transparent;
			pb3DViewBCursol.Location = p;
			pb3DViewBCursol.Width = pb3DViewB.Width - 2;
			pb3DViewBCursol.Height = pb3DViewB.Height - 2;
			pb2DViewXCursol.Parent = pb2DViewX;
			pb2DViewXCursol.BackColor = System.Drawing.Color.Transparent;
			pb2DViewXCursol.Location = p;
			pb2DViewXCursol.Width = pb2DViewX.Width - 2;
			pb2DViewXCursol.Height = pb2DViewX.Height - 2;
			pb2DViewYCursol.Parent = pb2DViewY;
			pb2DViewYCursol.BackColor = System.Drawing.Color.Transparent;
			pb2DViewYCursol.Location = p;
			pb2DViewYCursol.Width = pb2DViewY.Width - 2;
			pb2DViewYCursol.Height = pb2DViewY.Height - 2;
			pbAModeCursol.Parent = pbAMode;
			pbAModeCursol.BackColor = System.Drawing.Color.Transparent;
			pbAModeCursol.Location = p;
			pbAModeCursol.Width = pbAMode.Width - 2;
			pbAModeCursol.Height = pbAMode.Height - 2;

			// The top bar's maximum depends on the width and the width bar's maximum on the top,
			// so each bar is capped after the other has its starting value.
			barViewTop.Minimum = 0;
			SetViewTopMax();
			tbViewTopText.Text = barViewTop.Value.ToString();

			barViewWidth.Minimum = 1;
			SetViewWidthMax();
			tbViewWidthText.Text = barViewWidth.Value.ToString();

			// The sensitivity bar runs 0..7 but is shown shifted by −2, so the user sees −2..+5.
			// The format prints zero as "0" and negatives with a minus sign.
			barSens.Minimum = 0;
			barSens.Maximum = 7;
			tbSensText.Text = String.Format("{0:0;-0;0}", barSens.Value - 2);

			barCoreSize.Minimum = 1;
			barCoreSize.Maximum = 25;
			tbCoreSizeText.Text = barCoreSize.Value.ToString();

			// The Er range comes from data3D and is scaled by 10, the same as the bar value, so
			// each tick is one step of 0.1 in Er.
			barEr.Minimum = Convert.ToInt32(data3D.GetErMin() * 10);
			barEr.Maximum = Convert.ToInt32(data3D.GetErMax() * 10);
		}
		#endregion

		#region フォームのResize
		/// <summary>
		/// フォームサイズ変更
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			// 解析データが作成されているときだけ実行可能
			if( data3D != null)
			{
				// Resize can fire while the designer code runs, before data3D is created in Load.
				// The null check keeps SetWindowSize from running then.
				SetWindowSize();
			}

		}
		/// <summary>
		/// 表示サイズ再設定
		/// </summary>
		private void SetWindowSize()
		{
            // Lays out all views from the form size and the data aspect, then redraws through
            // SetCurPos. The views chain off each other's positions, so changing one position
            // moves everything after it.
            Point p, q, r, s, v, w, x, y, z;
            int rpanelwidth;
            int vsize;
            double vhratio;	//	縦/横

            // At the minimum form width of 800 the plan view is 200 px wide, and every 2 px of
            // extra form width adds 1. The height available is the form height minus 250.
            rpanelwidth = (this.Width - 800) / 2 + 200;
            vsize = this.Height - 250;
            // GetVpH gives the vertical-to-horizontal ratio of the data. A 90° rotation swaps the
            // axes on screen, so the ratio is inverted.
            vhratio = data3D.GetVpH();
            if( this.MenuViewRotateRight.Checked || this.MenuViewRotateLeft.Checked )
            {
                vhratio = 1 / vhratio;
            }
            // Width limits first: the height is the width times the ratio. If that height will not
            // fit, the height limits instead and the width is derived from it. Example: a 1004×532
            // form gives width 302 and space 282. With a ratio of 1.0 the height 302 is too tall,
            // so the width becomes 282.
            double vh = rpanelwidth * vhratio;
            int vh1= Convert.ToInt32(vh);

            if ( (vh1) > vsize )
            {
                rpanelwidth = Convert.ToInt32(vsize / vhratio);
            }
            else
            {
                vsize = Convert.ToInt32(vh);
            }

			// The new size of plan view A is the base for every position below.
			pb3DViewA.Width = rpanelwidth;
			pb3DViewA.Height = vsize;

			//座標の再設定
            p = pb3DViewA.Location;

            // The X-section sits just right of A. It overlaps by 1 px so the two borders share a
            // line, and it takes A's height.
            q = pb2DViewX.Location;
            q.X = p.X + rpanelwidth - 1;
			pb2DViewX.Location = q;
			pb2DViewX.Height = vsize;

            // The Y-section sits under A with the same 1 px overlap and takes A's width.
            r = pb2DViewY.Location;
            int rr= vsize-1;
            r.Y = p.Y + rr;
			pb2DViewY.Location = r;
			pb2DViewY.Width = rpanelwidth;

            // The A-mode box sits in the corner where the two sections meet.
            s = pbAMode.Location;
            s.X = pb2DViewX.Location.X;
			s.Y = pb2DViewY.Location.Y;
			pbAMode.Location = s;

            // The Y scale follows the X-section and is 40 px taller than the view, to leave room
            // for labels.
            v = pbScaleY.Location;
            v.X = p.X + (rpanelwidth - 1 + pb2DViewX.Width);
			pbScaleY.Location = v;
			pbScaleY.Height = vsize + 40;

            // The X scale sits below the Y-section and is 40 px wider than the view.
            w = pbScaleX.Location;
            w.Y = p.Y + (rr + pb2DViewY.Height);
			pbScaleX.Location = w;
			pbScaleX.Width = rpanelwidth + 40;

            // The B heading, and plan view B with it, is placed 151 px to the right of the
            // X-section's left edge.
            x = lbViewB.Location;
			x.X = pb2DViewX.Location.X + 151;
			lbViewB.Location = x;

            // View B copies A's size, so the same pixel-per-cm factors hold on both views, and
            // DrawGrid and DrawCoreMark can use A-based sizes.
            y = pb3DViewB.Location;
			y.X = lbViewB.Location.X;
			pb3DViewB.Location = y;
			pb3DViewB.Width = rpanelwidth;
			pb3DViewB.Height = vsize;

            // The colour bar sits 6 px below B and the Z scale under the colour bar. Both follow
            // B's width.
            z = pbColorBar.Location;
			z.X = pb3DViewB.Location.X;
            z.Y = vsize + pb3DViewB.Location.Y + 6;
			pbColorBar.Location = z;
			pbColorBar.Width = rpanelwidth;

            Point pmm = pbScaleZ.Location;
            pmm.X = pb3DViewB.Location.X - 10;
            pmm.Y = pbColorBar.Location.Y + 20;
			pbScaleZ.Location = pmm;
			pbScaleZ.Width = rpanelwidth + 20;

			// The overlays follow their boxes' new sizes so the mouse fractions still reach 0..1
			// across the whole image.
			pb3DViewACursol.Width = pb3DViewA.Width - 2;
			pb3DViewACursol.Height = pb3DViewA.Height - 2;
			pb3DViewBCursol.Width = pb3DViewB.Width - 2;
			pb3DViewBCursol.Height = pb3DViewB.Height - 2;
			pb2DViewXCursol.Width = pb2DViewX.Width - 2;
			pb2DViewXCursol.Height = pb2DViewX.Height - 2;
			pb2DViewYCursol.Width = pb2DViewY.Width - 2;
			pb2DViewYCursol.Height = pb2DViewY.Height - 2;
			pbAModeCursol.Width = pbAMode.Width - 2;
			pbAModeCursol.Height = pbAMode.Height - 2;

			// SetCurPos rebuilds the bitmaps and repaints the cursors at the new size. The colour
			// bar is refreshed on its own because SetCurPos does not refresh it.
			SetCurPos();
			pbColorBar.Refresh();
		}
		/// <summary>
		/// 表示開始深さの設定可能な最大値（表示終了深さ－表示幅）
		/// </summary>
		private void SetViewTopMax()
		{
			// Keeps top + width within GetMaxDepth. With depth 60 and width 20, the top can go no
			// further than 40.
			barViewTop.Maximum = data3D.GetMaxDepth() - barViewWidth.Value;
		}
		/// <summary>
		/// 表示幅の設定可能な最大値（解析最大深さ－表示開始深さ）
		/// </summary>
		private void SetViewWidthMax()
		{
			// The mirror rule for the width. With depth 60 and top 10, the width can reach 50.
			barViewWidth.Maximum = data3D.GetMaxDepth() - barViewTop.Value;
		}

		/// <summary>
		/// 表示開始深さ　バー変更動作
		/// </summary>
		private void barViewTop_Scroll(object sender, System.EventArgs e)
		{
			// The bar's Minimum is already 0. This only guards the value before it is copied to
			// the text box.
			if( barViewTop.Value < 0)
			{
				barViewTop.Value = 0;
			}
			// Writing the text raises TextChanged, which parses the same number back into the bar.
			// When the text changes, SetViewWidthMax and SetCurPos run once more from there.
			tbViewTopText.Text = barViewTop.Value.ToString();
			SetViewWidthMax();
			SetCurPos();
		}
		/// <summary>
		/// 表示開始深さ　－ボタンクリック
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			// At the bar's limit the click does nothing. Each step refits the other bar's maximum
			// and redraws.
			if( barViewTop.Value > barViewTop.Minimum)
			{
				barViewTop.Value = barViewTop.Value -1;
				tbViewTopText.Text = barViewTop.Value.ToString();
				SetViewWidthMax();
				SetCurPos();
			}
		}

		/// <summary>
		/// 表示開始深さ　＋ボタンクリック
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			if( barViewTop.Value < barViewTop.Maximum)
			{
				barViewTop.Value = barViewTop.Value + 1;
				tbViewTopText.Text = barViewTop.Value.ToString();
				SetViewWidthMax();
				SetCurPos();
			}
		}
		/// <summary>
		/// 表示開始深さ　数字のみ受け付ける
		/// </summary>
		private void tbViewTopText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//数値と BackSpace 以外の入力の場合はイベントをキャンセル
			if (e.KeyChar < '0' || '9' < e.KeyChar) 
			{
				// Character 8 is Backspace. Marking any other non-digit as handled stops it from
				// being inserted, so typing can give only unsigned whole numbers.
				if (e.KeyChar != 8) 
				{
					e.Handled = true;
				}
			}
		}
		/// <summary>
		/// 表示開始深さ　数値の範囲外、空白のときは直前の値に戻す
		/// </summary>
		private void tbViewTopText_TextChanged(object sender, System.EventArgs e)
		{
			int ii;
            String str = tbViewTopText.Text;
			// Empty text is left alone so the user can clear the box and type a new number.
			if( 0 < str.Length)
			{
				// Pasted text passes the key filter. When it is no number, it counts as below the
				// minimum, so the box returns to the bar's value.
				ii = Int32.TryParse(str, out ii) ? ii : barViewTop.Minimum - 1;
				// Example: with depth 60 and width 20 the top maximum is 40. Typing "45" fails the
				// check and the box returns to the bar's value.
				if(barViewTop.Minimum <= ii && ii <= barViewTop.Maximum)
				{
					barViewTop.Value = ii;
					SetViewWidthMax();
					SetCurPos();
				}
				else
				{
					// Writing the bar's value back raises TextChanged once more, and that time the
					// check passes.
					tbViewTopText.Text = barViewTop.Value.ToString();
				}
			}
		}

		/// <summary>
		/// 表示幅　バー変更動作
		/// </summary>
		private void barViewWidth_Scroll(object sender, System.EventArgs e)
		{
			// The width bar's Scroll refits the top maximum, mirroring barViewTop_Scroll.
			tbViewWidthText.Text = barViewWidth.Value.ToString();
			SetViewTopMax();
			SetCurPos();
		}
		/// <summary>
		/// 表示幅　－ボタンクリック
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			// The width steps down to its minimum of 1 and no lower.
			if( barViewWidth.Value > barViewWidth.Minimum)
			{
				barViewWidth.Value = barViewWidth.Value -1;
				tbViewWidthText.Text = barViewWidth.Value.ToString();
				SetViewTopMax();
				SetCurPos();
			}
		}
		/// <summary>
		/// 表示幅　＋ボタンクリック
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
		{
			// The width steps up only while it is below its maximum, which is the depth minus the
			// top.
			if( barViewWidth.Value < barViewWidth.Maximum)
			{
				barViewWidth.Value = barViewWidth.Value + 1;
				tbViewWidthText.Text = barViewWidth.Value.ToString();
				SetViewTopMax();
				SetCurPos();
			}
		}
		/// <summary>
		/// 表示幅　数字のみ受け付ける
		/// </summary>
		private void tbViewWidthText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//数値と BackSpace 以外の入力の場合はイベントをキャンセル
			if (e.KeyChar < '0' || '9' < e.KeyChar) 
			{
				if (e.KeyChar != 8) 
				{
					e.Handled = true;
				}
			}
		}
		/// <summary>
		/// 表示幅　数値の範囲外、空白のときは直前の値に戻す
		/// </summary>
		private void tbViewWidthText_TextChanged(object sender, System.EventArgs e)
		{
			int ii;
            String str = tbViewWidthText.Text;
			if( 0 < str.Length)
			{
				// Same scheme as the top box. Text that is not a number maps to Minimum − 1, which
				// is out of range, so the box returns to the bar's value.
				ii = Int32.TryParse(str, out ii) ? ii : barViewWidth.Minimum - 1;
				if(barViewWidth.Minimum <= ii && ii <= barViewWidth.Maximum)
				{
					barViewWidth.Value = ii;
					SetViewTopMax();
					SetCurPos();
				}
				else
				{
					tbViewWidthText.Text = barViewWidth.Value.ToString();
				}
			}
		}

		/// <summary>
		/// 感度　偏差補正値　バー変更動作
		/// </summary>
		private void barSens_Scroll(object sender, System.EventArgs e)
		{
			// The bar value minus 2 is the number shown. The bar's 0..7 is shown as −2..+5.
			tbSensText.Text = String.Format("{0:0;-0;0}", barSens.Value - 2);
			SetCurPos();
		}
		/// <summary>
		/// 感度　偏差補正値　－ボタンクリック
		/// </summary>
		private void button5_Click(object sender, System.EventArgs e)
		{
			// The sensitivity steps need no refitting of other bars, only a redraw.
			if( barSens.Value > barSens.Minimum)
			{
				barSens.Value = barSens.Value -1;
				tbSensText.Text = String.Format("{0:0;-0;0}", barSens.Value - 2);
				SetCurPos();
			}
		}
		/// <summary>
		/// 感度　偏差補正値　＋ボタンクリック
		/// </summary>
		private void button6_Click(object sender, System.EventArgs e)
		{
			if( barSens.Value < barSens.Maximum)
			{
				barSens.Value = barSens.Value + 1;
				tbSensText.Text = String.Format("{0:0;-0;0}", barSens.Value - 2);
				SetCurPos();
			}
		}
		/// <summary>
		/// 感度　偏差補正値　数字のみ受け付ける
		/// </summary>
		private void tbSensText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//数値と BackSpace 以外の入力の場合はイベントをキャンセル
			if (e.KeyChar < '0' || '9' < e.KeyChar) 
			{
				if (e.KeyChar != 8) 
				{
					e.Handled = true;
				}
			}
		}
		/// <summary>
		/// 感度　偏差補正値　数値の範囲外、空白のときは直前の値に戻す
		/// </summary>
		private void tbSensText_TextChanged(object sender, System.EventArgs e)
		{
			int ii;
            String str = tbSensText.Text;
			if( 0 < str.Length)
			{
				// Typed digits are the shown value, so 2 is added to reach the bar value: typing
				// "3" sets the bar to 5. The key filter blocks '-', so typed input can reach only
				// bar values 2..7.
				ii = Int32.TryParse(str, out ii) ? ii + 2 : barSens.Minimum - 1;
				if(barSens.Minimum <= ii && ii <= barSens.Maximum)
				{
					barSens.Value = ii;
					SetCurPos();
				}
				else
				{
					// Returns the text to the shown form of the current bar value.
					tbSensText.Text = String.Format("{0:0;-0;0}", barSens.Value - 2);
				}
			}
		}

		/// <summary>
		/// コアサイズ　バー変更動作
		/// </summary>
		private void barCoreSize_Scroll(object sender, System.EventArgs e)
		{
			// The core size is read only when drawing (DrawCoreMark and the report), so a redraw
			// is all that is needed.
			tbCoreSizeText.Text = barCoreSize.Value.ToString();
			SetCurPos();
		}
		/// <summary>
		/// コアサイズ　－ボタンクリック
		/// </summary>
		private void button7_Click(object sender, System.EventArgs e)
		{
			// The core size steps within the bar's 1..25.
			if( barCoreSize.Value > barCoreSize.Minimum)
			{
				barCoreSize.Value = barCoreSize.Value -1;
				tbCoreSizeText.Text = barCoreSize.Value.ToString();
				SetCurPos();
			}
		}
		/// <summary>
		/// コアサイズ　＋ボタンクリック
		/// </summary>
		private void button8_Click(object sender, System.EventArgs e)
		{
			if( barCoreSize.Value < barCoreSize.Maximum)
			{
				barCoreSize.Value = barCoreSize.Value + 1;
				tbCoreSizeText.Text = barCoreSize.Value.ToString();
				SetCurPos();
			}
		}
		/// <summary>
		/// コアサイズ　数字のみ受け付ける
		/// </summary>
		private void tbCoreSizeText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//数値と BackSpace 以外の入力の場合はイベントをキャンセル
			if (e.KeyChar < '0' || '9' < e.KeyChar) 
			{
				if (e.KeyChar != 8) 
				{
					e.Handled = true;
				}
			}
		}
		/// <summary>
		/// コアサイズ　数値の範囲外、空白のときは直前の値に戻す
		/// </summary>
		private void tbCoreSizeText_TextChanged(object sender, System.EventArgs e)
		{
			int ii;
            String str = tbCoreSizeText.Text;
			if( 0 < str.Length)
			{
				// The same pattern as the depth boxes. The value is in centimetres, as the label
				// says.
				ii = Int32.TryParse(str, out ii) ? ii : barCoreSize.Minimum - 1;
				if(barCoreSize.Minimum <= ii && ii <= barCoreSize.Maximum)
				{
					barCoreSize.Value = ii;
					SetCurPos();
				}
				else
				{
					tbCoreSizeText.Text = barCoreSize.Value.ToString();
				}
			}
		}

		/// <summary>
		/// 比誘電率　バー変更動作
		/// </summary>
		private void barEr_Scroll(object sender, System.EventArgs e)
		{
			// Every Er control checks the key again. On a negative result the bar snaps back to
			// the Er data3D is using and a warning shows, and the text box keeps whatever it held.
			HKey cHKey = new HKey();
			int nKey = cHKey.KeyCheck();
			if (nKey < 0)
			{																//ライセンスを失った場合
				barEr.Value = Convert.ToInt32(data3D.GetEr() * 10);
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				// On this path HKey is disposed only when the check passes.
				IDisposable oDisp = cHKey as IDisposable;
				if (oDisp != null)
				{
					oDisp.Dispose();
				}
				// The bar holds Er×10, so bar 85 means 8.5. The text turns red while it differs
				// from the Er in use, because the new value takes effect only through btnEr_Click.
				double z = barEr.Value / 10.0;
				tbErText.Text = String.Format("{0:0.0}", z);	//小数点第２位以下を表示しない
	            Color a;
	            // Black means the shown value equals the Er in data3D, red means it is not yet
	            // applied.
	            if (z == data3D.GetEr())
				{
	                Color b = Color.Black;
	                this.tbErText.ForeColor = b;
				}
				else
				{
	                a = Color.Red;
	                this.tbErText.ForeColor = a;
				}
			}
		}

		/// <summary>
		/// 比誘電率　－ボタンクリック
		/// </summary>
		private void button9_Click(object sender, System.EventArgs e)
		{
			// The same key check as the bar handler, then one step of −0.1 in Er.
			HKey cHKey = new HKey();
			int nKey = cHKey.KeyCheck();
			if (nKey < 0)
			{																//ライセンスを失った場合
				barEr.Value = Convert.ToInt32(data3D.GetEr() * 10);
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				IDisposable oDisp = cHKey as IDisposable;
				if (oDisp != null)
				{
					oDisp.Dispose();
				}
				// At the bar minimum nothing changes and the colour stays as it was.
				if (barEr.Value > barEr.Minimum)
				{
					barEr.Value = barEr.Value - 1;
					double z = barEr.Value / 10.0;
					tbErText.Text = String.Format("{0:0.0}", z);	//小数点第２位以下を表示しない
                    Color a;
                    if (z == data3D.GetEr())
					{
                        Color b = Color.Black;
                        this.tbErText.ForeColor = b;
					}
					else
					{
                        a = Color.Red;
                        this.tbErText.ForeColor = a;
					}
				}
			}
		}

		/// <summary>
		/// 比誘電率　＋ボタンクリック
		/// </summary>
		private void button10_Click(object sender, System.EventArgs e)
		{
			// The same key check, then one step of +0.1 in Er.
			HKey cHKey = new HKey();
			int nKey = cHKey.KeyCheck();
			if (nKey < 0)
			{																//ライセンスを失った場合
				barEr.Value = Convert.ToInt32(data3D.GetEr() * 10);
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				IDisposable oDisp = cHKey as IDisposable;
				if (oDisp != null)
				{
					oDisp.Dispose();
				}
				// At the bar maximum the click is ignored.
				if (barEr.Value < barEr.Maximum)
				{
					barEr.Value = barEr.Value + 1;
					double z = barEr.Value / 10.0;
					tbErText.Text = String.Format("{0:0.0}", z);	//小数点第２位以下を表示しない
                    Color a;
                    if (z == data3D.GetEr())
					{
                        Color b = Color.Black;
                        this.tbErText.ForeColor = b;
					}
					else
					{
                        a = Color.Red;
                        this.tbErText.ForeColor = a;
					}
				}
			}
		}
		/// <summary>
		/// 比誘電率　数字と小数点のみ受け付ける
		/// </summary>
		private void tbErText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//数値,backspace、pointの入力の場合は入力を許可する
			if ( e.KeyChar < '0' || '9' < e.KeyChar) 
			{
				// A decimal point is let through here, unlike the integer boxes, so values such as
				// "8.5" can be typed.
				if (e.KeyChar != 8 && e.KeyChar != '.') 
				{
					e.Handled = true;
				}
			}
		}
		/// <summary>
		/// 比誘電率　数値の範囲外、空白のときは直前の値に戻す
		/// </summary>
		private void tbErText_TextChanged(object sender, System.EventArgs e)
		{
            double val;
            String str = tbErText.Text;
			// Text that cannot be parsed is ignored and left as typed, not reset. Only a parsed
			// number that is out of range is replaced.
			if( 0 < str.Length && Double.TryParse(str, out val))
			{
				// Scaled to bar units: "8.5" becomes 85, checked against the range as a double
				// before rounding.
				val = val * 10.0;
				if(barEr.Minimum <= val && val <= barEr.Maximum)
				{
					// Convert.ToInt32 rounds to the nearest integer, with halves going to the even
					// neighbour. The colour is not updated on this path.
					barEr.Value = Convert.ToInt32(val);
				}
				else
				{
					// An out-of-range number is replaced by the bar's value. Rewriting the text
					// raises this handler once more, and that time it passes.
					double z = barEr.Value / 10.0;
					tbErText.Text = String.Format("{0:0.0}", z);	//小数点第２位以下を表示しない
                    Color a;
                    if (z == data3D.GetEr())
					{
                        Color b = Color.Black;
                        this.tbErText.ForeColor = b;
					}
					else
					{
                        a = Color.Red;
                        this.tbErText.ForeColor = a;
					}
				}
			}
		}
		/// <summary>
		/// 比誘電率　更新ボタン
		/// </summary>
		private void btnEr_Click(object sender, System.EventArgs e)
		{
            // This button alone hands the bar's Er to data3D. The other Er controls only move the
            // bar.
            HKey cHKey = new HKey();
			int nKey = cHKey.KeyCheck();
			if (nKey < 0)
			{																//ライセンスを失った場合
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				IDisposable oDisp = cHKey as IDisposable;
				if (oDisp != null)
				{
					oDisp.Dispose();
				}
				// Example: bar 85 gives Er 8.5.
				double ww = barEr.Value / 10.0;
				ChangeEr(ww);
			}
		}
		/// <summary>
		/// 比誘電率を変更
		/// </summary>
		private void ChangeEr(double er)
		{
			// Sets Er in data3D, then refits the depth window to the depth data3D reports and
			// redraws.
			data3D.SetEr((float)er);
            // GetMaxDepth is read after SetEr, and the depth bars below are fitted to this new
            // value.
            int maxdep= data3D.GetMaxDepth();
            // If the current window still fits, only the two maxima are recomputed and the values
            // stay.
            if( barViewWidth.Value + barViewTop.Value < maxdep )
			{
				barViewTop.Maximum = maxdep - barViewWidth.Value;
				// For example, depth 60, top 10 and width 20 give a top maximum of 40 and a width
				// maximum of 50.
				barViewWidth.Maximum = maxdep - barViewTop.Value;
			}
			else
			{
				// The top lies at or beyond the new depth: it moves to the last centimetre with a
				// width of 1. Example: depth 30 and top 35 give top 29 and width 1. Each Value is
				// set before its Maximum is lowered, so neither assignment is out of range.
				if( barViewTop.Value >= maxdep )
				{
                    int z = maxdep - 1;
					barViewTop.Value = z;
					barViewTop.Maximum = z;
					barViewWidth.Value = 1;
					barViewWidth.Maximum = 1;
				}
				else
				{
					// The top still fits but the window does not, so the width shrinks to fill
					// what remains. Example: depth 40, top 10, width 35 become width 30 with a top
					// maximum of 10.
					barViewWidth.Value = maxdep - barViewTop.Value;
					barViewWidth.Maximum = maxdep - barViewTop.Value;
					barViewTop.Maximum = maxdep - barViewWidth.Value;
				}
			}
			// The boxes are resynced because the bars were changed in code and no Scroll event
			// fired.
			tbViewTopText.Text = barViewTop.Value.ToString();
			tbViewWidthText.Text = barViewWidth.Value.ToString();
			SetCurPos();

            // Black marks the shown Er as the one now in use.
            this.tbErText.ForeColor = Color.Black;
		}

		#endregion

		#region 解析データ読み込みメニュー
		/// <summary>
		/// 断面データ読込み　メニュー選択
		/// </summary>
		private void MenuFileRead2D_Click(object sender, System.EventArgs e)
		{
			// Empty filter and name, so the dialog offers any file and starts with a blank name.
			openFile1.DefaultExt = "";
			openFile1.Filter = "";
			openFile1.FileName = "";
			if( openFile1.ShowDialog() != DialogResult.Cancel )
			{
				if( openFile1.FileName != null)
				{
					FileName = openFile1.FileName;
					SetDataInfo cSetDataInfo = new SetDataInfo();
					// The parameter dialog opens with data3D's current line counts and pitch as
					// defaults.
					cSetDataInfo.SetParam(data3D.GetVCount(),data3D.GetHCount(),data3D.GetPitch());
					if (cSetDataInfo.ShowDialog() != DialogResult.Cancel)
					{
						// Repaints the form where the dialog was before the read starts.
						this.Refresh();

						int vcount= cSetDataInfo.VCount;
						int hcount= cSetDataInfo.HCount;
						int pitch= cSetDataInfo.Pitch;
						int mode = cSetDataInfo.Mode;
						String subfile = cSetDataInfo.SubtractFile;
						double subline = cSetDataInfo.SubtractLine;
						// Old data and images are dropped before reading, so a failed read leaves
						// empty views, not stale ones.
						data3D.ClearData();
						pb3DViewA.Image = null;
						pb3DViewA.Refresh();
						pb3DViewB.Image = null;
						pb3DViewB.Refresh();
						pb2DViewX.Image = null;
						pb2DViewX.Refresh();
						pb2DViewY.Image = null;
						pb2DViewY.Refresh();
						pbAMode.Refresh();
						// The title loses the old file name here. It gets the new one only once
						// data3D reports data.
						this.Text = "3D_MAKER200 Win";
						// The mode and subtraction settings chosen in the dialog go into data3D
						// before the read, which comes next.
						data3D.SetMode(cSetDataInfo.Mode2);
                        data3D.mSubtractFile = subfile;
						data3D.mSubtractLine = subline;
						if (cSetDataInfo != null) {cSetDataInfo.Dispose();}
						// Ver7 reads with Read2D_ver7, Ver8 with Read2D, and neither falls back to
						// Read2D_ver7. The designer checks Ver8 and hides the group.
						if (radioButtonVer7.Checked)
						{
							data3D.Read2D_ver7(vcount,hcount,pitch,mode,FileName);
						}
						else if (radioButtonVer8.Checked)
						{
							data3D.Read2D(vcount,hcount,pitch,mode,FileName);
						}
						else
						{
							data3D.Read2D_ver7(vcount,hcount,pitch,mode,FileName);
						}

                        // The old Er bar value is kept. The bar is parked at 80 while the new
                        // range is set, and TrackBar moves a Value that falls outside a new
                        // Minimum or Maximum onto that limit.
                        int etmp = barEr.Value;
                        barEr.Value = 80;
						barEr.Minimum = Convert.ToInt32(data3D.GetErMin() * 10);
						barEr.Maximum = Convert.ToInt32(data3D.GetErMax() * 10);
                        // If GetEr returns 0 after the read, the earlier bar value comes back.
                        // Otherwise the bar and the text take the Er from the read.
                        if (data3D.GetEr() == 0)
						{
							barEr.Value = etmp;
						}
						else
						{
							barEr.Value = Convert.ToInt32(data3D.GetEr() * 10);
							tbErText.Text = String.Format("{0:0.0}", data3D.GetEr());	//小数点第２位以下を表示しない
						}
						// The depth window resets to the top. Its width is 20 cm, or the whole
						// depth when that is shallower: a depth of 15 gives width 15 and a top
						// maximum of 0.
						barViewTop.Value = 0;
						tbViewTopText.Text = "0";
						// The top maximum is depth − width, so the window always ends within the
						// data.
						int dep = data3D.GetMaxDepth();
						int vw;
						if( dep < 20)
						{
							vw = dep;
						}
						else
						{
							vw = 20;
						}
						barViewTop.Maximum = dep - vw;
						// The width is set to 1 first so that Value stays valid however Maximum
						// changes. Only then is the final width assigned.
						barViewWidth.Value = 1;
						barViewWidth.Maximum = dep;
						barViewWidth.Value = vw;
						tbViewWidthText.Text = vw.ToString();
						// SetWindowSize fits the layout to the new aspect ratio and draws
						// everything through SetCurPos.
						SetWindowSize();
						// The file name goes into the title only when the read produced data.
						if( data3D.HasData() )
						{
							this.Text = "3D_MAKER200 Win  " + FileName;
						}
					}
					else
					{
						cSetDataInfo.Dispose();
					}
				}
			}
		}
		#endregion

		#region マウスイベント
		/// <summary>
		/// ３次元ビューAカーソルドラッグイベント
		/// </summary>
		private void pb3DViewACursol_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// MouseMode records which overlay started the drag: 1 is view A, 2 the X-section, 3
			// the Y-section. Moves over any other overlay are ignored until the button is
			// released.
			if( data3D.HasData() )
			{
				if( MouseMode == 1 )
				{
					// Points outside the overlay are dropped, so the cursor fractions stay within
					// 0..1.
					if( (e.X >= 0) && (e.X < pb3DViewACursol.Width) && (e.Y >= 0) && (e.Y < pb3DViewACursol.Height) )
					{
                        double v1 = e.X;
                        // X is measured from the right edge: e.X 0 gives 1 and the last column
                        // gives 0. On a 308 px overlay, e.X 77 gives 1 − 77/307 ≈ 0.749.
                        curPosX = 1d - (v1 / (pb3DViewACursol.Width - 1));
                        double v2 = e.Y;
                        // Y is measured from the bottom edge in the same way.
                        curPosY = 1d - v2 / (pb3DViewACursol.Height - 1);
						SetCurPos();
					}
				}
			}
		}
		/// <summary>
		/// ３次元ビューAカーソルマウスダウンイベント
		/// </summary>
		private void pb3DViewACursol_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() )
			{
				// A click both starts the drag and moves the cursor, by running the move handler
				// at once.
				MouseMode = 1;
				pb3DViewACursol_MouseMove(sender,e);
			}
		}
		/// <summary>
		/// ３次元ビューAカーソルマウスアップイベント
		/// </summary>
		private void pb3DViewACursol_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing ends the drag, so later moves with no button held do nothing.
			MouseMode = 0;
		}
		/// <summary>
		/// ２次元ビュー(x)カーソルドラッグイベント
		/// </summary>
		private void pb2DViewXCursol_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() )
			{
				if( MouseMode == 2 )
				{
					if( (e.X >= 0) && (e.X < pb2DViewXCursol.Width) && (e.Y >= 0) && (e.Y < pb2DViewXCursol.Height) )
					{
                        double v1 = e.X;
                        // In the X-section the horizontal axis is depth, running from 0 at the
                        // left. The vertical axis is Y, measured from the bottom as in view A.
                        curPosZ = v1 / (pb2DViewXCursol.Width - 1);
                        double v2 = e.Y;
                        // The same Y mapping as view A, so the two views stay in line.
                        curPosY = 1d - v2 / (pb2DViewXCursol.Height - 1);
						SetCurPos();
					}
				}
			}
		}
		/// <summary>
		/// ２次元ビュー(x)カーソルマウスダウンイベント
		/// </summary>
		private void pb2DViewXCursol_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() )
			{
				MouseMode = 2;
				pb2DViewXCursol_MouseMove(sender,e);
			}
		}
		/// <summary>
		/// ２次元ビュー(x)カーソルマウスアップイベント
		/// </summary>
		private void pb2DViewXCursol_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseMode = 0;
		}
		/// <summary>
		/// ２次元ビュー(y)カーソルドラッグイベント
		/// </summary>
		private void pb2DViewYCursol_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() )
			{
				if( MouseMode == 3 )
				{
					if( (e.X >= 0) && (e.X < pb2DViewYCursol.Width) && (e.Y >= 0) && (e.Y < pb2DViewYCursol.Height) )
					{
                        double v1 = e.X;
                        // In the Y-section the horizontal axis is X, measured from the right as in
                        // view A.
                        curPosX = 1d - v1 / (pb2DViewYCursol.Width - 1);
                        double v2 = e.Y;
                        // Depth runs downward in this section, from 0 at the top.
                        curPosZ = v2 / (pb2DViewYCursol.Height - 1);
						SetCurPos();
					}
				}
			}
		}
		/// <summary>
		/// ２次元ビュー(y)カーソルマウスダウンイベント
		/// </summary>
		private void pb2DViewYCursol_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() )
			{
				MouseMode = 3;
				pb2DViewYCursol_MouseMove(sender,e);
			}
		}
		/// <summary>
		/// ２次元ビュー(y)カーソルマウスアップイベント
		/// </summary>
		private void pb2DViewYCursol_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseMode = 0;
		}
		#endregion

		#region 解析位置カーソルの設定
		/// <summary>
		/// カーソルの位置設定
		/// </summary>
		private void SetCurPos()
		{
			// Under a 90° rotation the screen's horizontal axis shows the data's Y, so the labels
			// read each fraction through the other axis's converter.
			if( this.MenuViewRotateRight.Checked || this.MenuViewRotateLeft.Checked )
			{
                tbCursolX.Text = String.Format("{0:0.0}", data3D.GetYcm((float)curPosX));
                tbCursolY.Text = String.Format("{0:0.0}", data3D.GetXcm((float)curPosY));
			}
			else
			{
                tbCursolX.Text = String.Format("{0:0.0}", data3D.GetXcm((float)curPosX));
                tbCursolY.Text = String.Format("{0:0.0}", data3D.GetYcm((float)curPosY));
			}
            // The depth label does not depend on rotation.
            tbCursolZ.Text = String.Format("{0:0.0}", data3D.GetZcm((float)curPosZ));

			// The overlays repaint even without data. Each Paint handler checks HasData itself.
			pb3DViewACursol.Refresh();
			pb3DViewBCursol.Refresh();
			pb2DViewXCursol.Refresh();
			pb2DViewYCursol.Refresh();
			pbAModeCursol.Refresh();

			// The migration flag and the raw 0..7 sensitivity value go to every image request
			// below.
			Boolean mig = this.MenuView2DMig.Checked;
			if( data3D.HasData() )
			{
				pbAMode.Refresh();
                // Views A and B cover the depth window from top to top + width.
                Bitmap bmpA = data3D.GetViewA(barViewTop.Value, barViewWidth.Value + barViewTop.Value, barSens.Value, mig);
                Bitmap bmpB = data3D.GetViewB(barViewTop.Value, barViewWidth.Value + barViewTop.Value, barSens.Value, MenuViewCoreMark.Checked, mig);
				Bitmap bmpY,bmpX;
				// Twelve cases, one for each rotation (none, right, left, 180) combined with each
				// reversal (none, X, Y). A and B always get the same RotateFlip. The section
				// bitmaps use GetXSlice or GetYSlice, with the cursor fraction or its mirror 1 −
				// f, and get their own RotateFlip so they line up with the turned views.
				if( MenuViewRotateRight.Checked )
				{
					if( MenuViewReverseX.Checked )
					{
						bmpA.RotateFlip(RotateFlipType.Rotate90FlipX);
						bmpB.RotateFlip(RotateFlipType.Rotate90FlipX);
						// Under a 90° rotation the right-hand panel shows a GetYSlice image and
						// the lower panel a GetXSlice image, the reverse of the unrotated case.
						bmpX = data3D.GetYSlice((float)curPosX,barSens.Value,mig);
						bmpX.RotateFlip(RotateFlipType.Rotate90FlipX);
						bmpY = data3D.GetXSlice((float)curPosY,barSens.Value,mig);
						bmpY.RotateFlip(RotateFlipType.Rotate90FlipX);
					}
					else
						if( MenuViewReverseY.Checked )
						{
							bmpA.RotateFlip(RotateFlipType.Rotate270FlipX);
							bmpB.RotateFlip(RotateFlipType.Rotate270FlipX);
							bmpX = data3D.GetYSlice((float)(1-curPosX),barSens.Value,mig);
							bmpX.RotateFlip(RotateFlipType.Rotate270FlipNone);
							bmpY = data3D.GetXSlice((float)(1-curPosY),barSens.Value,mig);
							bmpY.RotateFlip(RotateFlipType.Rotate90FlipNone);
						}
						else
						{
							bmpA.RotateFlip(RotateFlipType.Rotate90FlipNone);
							bmpB.RotateFlip(RotateFlipType.Rotate90FlipNone);
							bmpX = data3D.GetYSlice((float)(1-curPosX),barSens.Value,mig);
							bmpX.RotateFlip(RotateFlipType.Rotate90FlipX);
							bmpY = data3D.GetXSlice((float)curPosY,barSens.Value,mig);
							bmpY.RotateFlip(RotateFlipType.Rotate90FlipNone);
						}
				}
				else
					if( MenuViewRotateLeft.Checked )
					{
						if( MenuViewReverseX.Checked )
						{
							bmpA.RotateFlip(RotateFlipType.Rotate270FlipX);
							bmpB.RotateFlip(RotateFlipType.Rotate270FlipX);
							bmpX = data3D.GetYSlice((float)(1-curPosX),barSens.Value,mig);
							bmpX.RotateFlip(RotateFlipType.Rotate270FlipNone);
							bmpY = data3D.GetXSlice((float)(1-curPosY),barSens.Value,mig);
							bmpY.RotateFlip(RotateFlipType.Rotate90FlipNone);
						}
						else
							if( MenuViewReverseY.Checked )
							{
								bmpA.RotateFlip(RotateFlipType.Rotate90FlipX);
								bmpB.RotateFlip(RotateFlipType.Rotate90FlipX);
								bmpX = data3D.GetYSlice((float)(curPosX),barSens.Value,mig);
								bmpX.RotateFlip(RotateFlipType.Rotate90FlipX);
								bmpY = data3D.GetXSlice((float)(curPosY),barSens.Value,mig);
								bmpY.RotateFlip(RotateFlipType.Rotate90FlipX);
							}
							else
							{
								bmpA.RotateFlip(RotateFlipType.Rotate270FlipNone);
								bmpB.RotateFlip(RotateFlipType.Rotate270FlipNone);
								bmpX = data3D.GetYSlice((float)(curPosX),barSens.Value,mig);
								bmpX.RotateFlip(RotateFlipType.Rotate270FlipNone);
								bmpY = data3D.GetXSlice((float)(1-curPosY),barSens.Value,mig);
								bmpY.RotateFlip(RotateFlipType.Rotate90FlipX);
							}
					}
					else
						if( MenuViewRotate180.Checked )
						{
							// The 180° cases keep the unrotated assignment: GetXSlice on the
							// right, GetYSlice below.
							if( MenuViewReverseX.Checked )
							{
								bmpA.RotateFlip(RotateFlipType.Rotate180FlipX);
								bmpB.RotateFlip(RotateFlipType.Rotate180FlipX);
								bmpX = data3D.GetXSlice((float)curPosX,barSens.Value,mig);
								bmpX.RotateFlip(RotateFlipType.Rotate180FlipX);
								bmpY = data3D.GetYSlice((float)(1-curPosY),barSens.Value,mig);
							}
							else
								if( MenuViewReverseY.Checked )
								{
									bmpA.RotateFlip(RotateFlipType.RotateNoneFlipX);
									bmpB.RotateFlip(RotateFlipType.RotateNoneFlipX);
									bmpX = data3D.GetXSlice((float)(1-curPosX),barSens.Value,mig);
									bmpY = data3D.GetYSlice((float)(curPosY),barSens.Value,mig);
									bmpY.RotateFlip(RotateFlipType.RotateNoneFlipX);
								}
								else
								{
									bmpA.RotateFlip(RotateFlipType.Rotate180FlipNone);
									bmpB.RotateFlip(RotateFlipType.Rotate180FlipNone);
									bmpX = data3D.GetXSlice((float)(1-curPosX),barSens.Value,mig);
									bmpX.RotateFlip(RotateFlipType.Rotate180FlipX);
									bmpY = data3D.GetYSlice((float)(1-curPosY),barSens.Value,mig);
									bmpY.RotateFlip(RotateFlipType.RotateNoneFlipX);
								}
						}
						else
						{
							if( MenuViewReverseX.Checked )
							{
								bmpA.RotateFlip(RotateFlipType.RotateNoneFlipX);
								bmpB.RotateFlip(RotateFlipType.RotateNoneFlipX);
								bmpX = data3D.GetXSlice((float)(1-curPosX),barSens.Value,mig);
								bmpY = data3D.GetYSlice((float)(curPosY),barSens.Value,mig);
								bmpY.RotateFlip(RotateFlipType.RotateNoneFlipX);
							}
							else
								if( MenuViewReverseY.Checked )
								{
									bmpA.RotateFlip(RotateFlipType.Rotate180FlipX);
									bmpB.RotateFlip(RotateFlipType.Rotate180FlipX);
									bmpX = data3D.GetXSlice((float)curPosX,barSens.Value,mig);
									bmpX.RotateFlip(RotateFlipType.Rotate180FlipX);
									bmpY = data3D.GetYSlice((float)(1-curPosY),barSens.Value,mig);
								}
								else
								{
									// The unrotated, unreversed case uses every bitmap as
									// returned.
									bmpX = data3D.GetXSlice((float)curPosX,barSens.Value,mig);
									bmpY = data3D.GetYSlice((float)curPosY,barSens.Value,mig);
								}
						}

				// Every box gets its new image before any old bitmap is disposed, so no box paints
				// a disposed image.
				pb3DViewA.Image = bmpA;
				pb3DViewA.Refresh();
				pb3DViewB.Image = bmpB;
				pb3DViewB.Refresh();
				pb2DViewX.Image = bmpX;
				pb2DViewX.Refresh();
				pb2DViewY.Image = bmpY;
				pb2DViewY.Refresh();

				pbScaleY.Refresh();
				pbScaleX.Refresh();
				pbScaleZ.Refresh();

				// The previous set is released only now. On the first call the fields are null and
				// nothing is disposed.
				if (bmpALast != null)
				{
					bmpALast.Dispose();
					bmpALast = null;
				}
				if (bmpBLast != null)
				{
					bmpBLast.Dispose();
					bmpBLast = null;
				}
				if (bmpXLast != null)
				{
					bmpXLast.Dispose();
					bmpXLast = null;
				}
				if (bmpYLast != null)
				{
					bmpYLast.Dispose();
					bmpYLast = null;
				}

				// These bitmaps now belong to the boxes and are released on the next call.
				bmpALast = bmpA;
				bmpBLast = bmpB;
				bmpXLast  = bmpX;
				bmpYLast = bmpY;
			}
		}
		/// <summary>
		/// ３次元ビューAカーソルの描画
		/// </summary>
		private void pb3DViewACursol_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            // Draws the grid under the red cursor lines on view A, only when data exists.
            if (data3D.HasData() )
			{
				if( MenuViewGrid.Checked)
				{
					DrawGrid(e.Graphics, 0, 0);
				}
                int yy, xx;
                Pen redpen = new Pen(Color.Red);
                // The inverse of the MouseMove mapping: fraction 0.749 on a 308 px overlay gives
                // column round(307 × 0.251) ≈ 77.
                xx = Convert.ToInt32((pb3DViewACursol.Width - 1) * (1d - curPosX));
                e.Graphics.DrawLine(redpen, xx, 0, xx, pb3DViewACursol.Height - 1);
                yy = Convert.ToInt32((pb3DViewACursol.Height - 1) * (1d - curPosY));
                e.Graphics.DrawLine(redpen, 0, yy, pb3DViewACursol.Width - 1, yy);
                redpen.Dispose();
            }
		}
		private void DrawGrid(Graphics g,int ofsX, int ofsY)
		{
			// Draws grid lines every 5 cm, dashed at odd multiples of 5 and solid at each 10 cm.
			// The lines are counted from the right and bottom edges, as the cursor is. The sizes
			// come from overlay A, which matches view B and the export images because those use
			// A's size.
			Pen p = new Pen(Color.SkyBlue);
			int i;
			int w;
			int j;
			int y;
			int x;
			int xx;
            double range = 0;
			// range is pixels per 5 cm along the horizontal extent, and x is the number of 5 cm
			// steps it holds. Example: a 60 cm extent on 300 px gives range 25 and x 12.
			if( MenuViewRotateRight.Checked || MenuViewRotateLeft.Checked)
			{
				range = pb3DViewACursol.Width / data3D.GetYcm(1) * 5.0;
				x = Convert.ToInt32(data3D.GetYcm(1) / 5.0);
			}
			else
			{
				range = pb3DViewACursol.Width / data3D.GetXcm(1) * 5.0;
				x = Convert.ToInt32(data3D.GetXcm(1) / 5.0);
			}
			// Lines are drawn at i = 1..x−1, so the edges get none.
			i = 1;
			// If the extent rounds to at most one 5 cm step (under 7.5 cm), no vertical lines are
			// drawn.
			if( 1 < x )
			{
				do
				{
					w = pb3DViewACursol.Width - Convert.ToInt32(i * range) -1;
					// Odd i is an odd multiple of 5 cm, drawn dashed. Even i is a whole 10 cm,
					// drawn solid.
					if((i & 1) == 1 )
					{
						p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					}
					else
					{
						p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					}
					g.DrawLine(p,w+ofsX,ofsY,w+ofsX,pb3DViewACursol.Height+ofsY-1);
					i++;
				} while(i < x);
			}
			// The line count for the vertical axis uses the other extent. The spacing reuses the
			// horizontal range, which assumes equal pixels per centimetre on both axes.
			if( MenuViewRotateRight.Checked || MenuViewRotateLeft.Checked)
			{
				y = Convert.ToInt32(data3D.GetXcm(1) / 5.0);
			}
			else
			{
				y = Convert.ToInt32(data3D.GetYcm(1) / 5.0);
			}
			j = 1;
			// The same cut-off as the vertical lines: under 7.5 cm of extent, no horizontal lines.
			if( 1 < y)
			{
				xx = ofsX-1;
				do
				{
					// Horizontal lines are counted from the bottom edge, to match the Y mapping.
					w = pb3DViewACursol.Height - Convert.ToInt32(j * range) -1;
					if((j & 1) == 1 )
					{
						p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					}
					else
					{
						p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					}
					g.DrawLine(p,ofsX,w+ofsY,pb3DViewACursol.Width+xx,w+ofsY);
					j++;
				} while(j < y);
			}
			p.Dispose();
		}
		private void DrawCoreMark(Graphics g,int ofsX, int ofsY)
		{
			int x, y;
            Color c;
            int w;
            int z;
            double range;
            // The mark is centred on the cursor crossing of view B, using the same edge-relative
            // mapping as the cursor lines.
            x = Convert.ToInt32((pb3DViewBCursol.Width - 1) * (1d - curPosX));
			y = Convert.ToInt32((pb3DViewBCursol.Height - 1) * (1d - curPosY));
            // Pixels per centimetre across B's width, taken from the full X extent GetXcm(1).
            range = pb3DViewBCursol.Width / (double)data3D.GetXcm(1);
            // The diameter is the core size in cm times pixels per cm. A core of 10 cm with 300 px
            // for 60 cm gives 50 px.
            z = Convert.ToInt32(barCoreSize.Value * range);
            c = Color.White;
            w = z / 2;
            SolidBrush cb = new SolidBrush(c);
            // Offsets let the same routine draw onto the clipboard or JPEG bitmap at the views'
            // positions.
            g.FillEllipse(cb, x - w + ofsX, y - w + ofsY, z, z);
            cb.Dispose();
		}
		/// <summary>
		/// ２次元ビュー(x)カーソルの描画
		/// </summary>
		private void pb2DViewXCursol_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            if (data3D.HasData())
            {
                int yy;
                int zz;
                Pen redpen = new Pen(Color.Red);
                Pen yellowpen = new Pen(Color.Yellow);
                // The cursor is a red vertical line at the depth fraction and a red horizontal
                // line at Y, drawn over the X-section.
                zz = Convert.ToInt32((pb2DViewXCursol.Width - 1) * curPosZ);
				e.Graphics.DrawLine(redpen,zz,0,zz,pb2DViewXCursol.Height - 1);
                yy = Convert.ToInt32((pb2DViewXCursol.Height - 1) * (1d - curPosY));
				e.Graphics.DrawLine(redpen,0,yy,pb2DViewXCursol.Width - 1,yy);
                double dep1,tmpzoom,dep2;
                int xx;
                double bmppos2, zms;
                int z;
                // Yellow lines mark the shown depth window as fractions of the full depth. With
                // depth 60, top 10, width 20 and a 98 px overlay, they fall at 16 and 49.
                dep1 = barViewTop.Value;
                tmpzoom = data3D.GetMaxDepth();
                zms = dep1 / tmpzoom;
                z = Convert.ToInt32(pb2DViewXCursol.Width * zms);
                e.Graphics.DrawLine(yellowpen, z, 0, z, pb2DViewXCursol.Height - 1);
                dep2 = barViewWidth.Value + barViewTop.Value;
                tmpzoom = data3D.GetMaxDepth();
                bmppos2 = dep2 / tmpzoom;
                xx = Convert.ToInt32(pb2DViewXCursol.Width * bmppos2);
                e.Graphics.DrawLine(yellowpen, xx, 0, xx, pb2DViewXCursol.Height - 1);
                redpen.Dispose();
                yellowpen.Dispose();
            }
		}
		/// <summary>
		/// ２次元ビュー(y)カーソルの描画
		/// </summary>
		private void pb2DViewYCursol_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int yy;
			int zz;
			int xx;
			double bmppos2;
            
            if (data3D.HasData() )
			{
                Pen redpen = new Pen(Color.Red);
                Pen yellowpen = new Pen(Color.Yellow);

                // The same marks as the X-section, turned: depth runs down this overlay, so the
                // window bounds are horizontal lines.
                zz = Convert.ToInt32((pb2DViewYCursol.Height - 1) * curPosZ);  //カーソルで指示されたz値をイメージの座標に変換
                e.Graphics.DrawLine(redpen, 0, zz, pb2DViewYCursol.Width - 1, zz);  //その位置に描画（横方向の線のみ）
                yy = Convert.ToInt32((pb2DViewYCursol.Width - 1) * (1d - curPosX));  //カーソルで指示されたX値をイメージの座標に変換
                e.Graphics.DrawLine(redpen, yy, 0, yy, pb2DViewYCursol.Height - 1);  //その位置に描画（縦の線のみ）

                double dep1, tmpzoom, dep2;
                double zms;
                int z;
                // With depth 60 and top 10 on a 98 px tall overlay, the top mark falls at row 16.
                dep1 = barViewTop.Value;  //対象深さ
                tmpzoom = data3D.GetMaxDepth();  //最大深さ
                zms = dep1 / tmpzoom;
                z = Convert.ToInt32(pb2DViewYCursol.Height * zms);  
                e.Graphics.DrawLine(yellowpen, 0, z, pb2DViewYCursol.Width - 1, z);

                dep2 = barViewWidth.Value + barViewTop.Value;
                tmpzoom = data3D.GetMaxDepth();
                bmppos2 = dep2 / tmpzoom;
                xx = Convert.ToInt32(pb2DViewYCursol.Height * bmppos2);
                e.Graphics.DrawLine(yellowpen, 0, xx, pb2DViewYCursol.Width - 1, xx);
                redpen.Dispose();
                yellowpen.Dispose();
            }
		}
		/// <summary>
		/// AMode表示カーソルの描画
		/// </summary>
		private void pbAModeCursol_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            int yy;
            Pen redpen;

            if (data3D.HasData() )
			{
				redpen = new Pen(Color.Red);
				// The A-mode box marks only the cursor depth, as a horizontal line at the depth
				// fraction of its height.
				yy = Convert.ToInt32((pbAModeCursol.Height - 1) * curPosZ);
				e.Graphics.DrawLine(redpen,0,yy,pbAModeCursol.Width - 1,yy);
				redpen.Dispose();
			}
		}
		/// <summary>
		/// ３次元ビューBのカーソル＋コア位置の描画
		/// </summary>
		private void pb3DViewBCursol_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            int yy,xx;
            Pen whitepen;

            if (data3D.HasData())
            {
                if (MenuViewGrid.Checked)
				{
					DrawGrid(e.Graphics,0,0);
				}
				whitepen = new Pen(Color.White);
				// White cursor lines on view B, using the same mapping as view A.
				xx = Convert.ToInt32((pb3DViewBCursol.Width - 1) * (1d - curPosX));
				e.Graphics.DrawLine(whitepen,xx,0,xx,pb3DViewBCursol.Height - 1);
				yy = Convert.ToInt32((pb3DViewBCursol.Height - 1) * (1d - curPosY));
				e.Graphics.DrawLine(whitepen,0,yy,pb3DViewBCursol.Width - 1,yy);
				whitepen.Dispose();

				// The core mark is drawn last so it covers the cursor crossing.
				if(MenuViewCoreMark.Checked)
				{
					DrawCoreMark(e.Graphics, 0, 0);
				}
			}
		}
		/// <summary>
		/// The grid lives only in the overlays, so the overlays are repainted and the bitmaps are
		/// kept.
		/// </summary>
		private void MenuViewGrid_Click(object sender, System.EventArgs e)
		{
			pb3DViewACursol.Refresh();
			pb3DViewBCursol.Refresh();
		}
		/// <summary>
		/// The migration flag changes which bitmaps data3D returns, so they are rebuilt.
		/// </summary>
		private void MenuView2DMig_Click(object sender, System.EventArgs e)
		{
			SetCurPos();
		}
		/// <summary>
		/// The three reverse items work as a group. Each handler sets all three check marks by
		/// hand, then lays out and redraws.
		/// </summary>
		private void MenuViewReverseNone_Click(object sender, System.EventArgs e)
		{
			MenuViewReverseNone.Checked = true;
			MenuViewReverseX.Checked = false;
			MenuViewReverseY.Checked = false;
			SetWindowSize();
		}
		private void MenuViewReverseX_Click(object sender, System.EventArgs e)
		{
			MenuViewReverseNone.Checked = false;
			MenuViewReverseX.Checked = true;
			MenuViewReverseY.Checked = false;
			SetWindowSize();
		}
		private void MenuViewReverseY_Click(object sender, System.EventArgs e)
		{
			MenuViewReverseNone.Checked = false;
			MenuViewReverseX.Checked = false;
			MenuViewReverseY.Checked = true;
			SetWindowSize();
		}
		private void MenuViewRotateNone_Click(object sender, System.EventArgs e)
		{
			// The four rotate items work the same way. Here SetWindowSize matters because a 90°
			// turn inverts the aspect ratio.
			MenuViewRotateNone.Checked = true;
			MenuViewRotateRight.Checked = false;
			MenuViewRotateLeft.Checked = false;
			MenuViewRotate180.Checked = false;
			SetWindowSize();
		}
		private void MenuViewRotateRight_Click(object sender, System.EventArgs e)
		{
			MenuViewRotateNone.Checked = false;
			MenuViewRotateRight.Checked = true;
			MenuViewRotateLeft.Checked = false;
			MenuViewRotate180.Checked = false;
			SetWindowSize();
		}
		private void MenuViewRotateLeft_Click(object sender, System.EventArgs e)
		{
			MenuViewRotateNone.Checked = false;
			MenuViewRotateRight.Checked = false;
			MenuViewRotateLeft.Checked = true;
			MenuViewRotate180.Checked = false;
			SetWindowSize();
		}
		private void MenuViewRotate180_Click(object sender, System.EventArgs e)
		{
			MenuViewRotateNone.Checked = false;
			MenuViewRotateRight.Checked = false;
			MenuViewRotateLeft.Checked = false;
			MenuViewRotate180.Checked = true;
			SetWindowSize();
		}
		/// <summary>
		/// GetViewB takes the core-mark flag, so view B has to be rebuilt, not only repainted.
		/// </summary>
		private void MenuViewCoreMark_Click(object sender, System.EventArgs e)
		{
			SetCurPos();
		}
		#endregion

		#region 保存
		/// <summary>
		/// 断面図のクリップボードコピー
		/// </summary>
		private void MenuImageClip_Click(object sender, System.EventArgs e)
		{
            // Builds one image with both plan views, their grid and core mark, the colour bar and
            // all scales, at the current screen sizes, and puts it on the clipboard.
            if (data3D.HasData())
            {
                Graphics g;
                SolidBrush b;
                Font f;
                Bitmap bmp;
                Point p;
                p = pbScaleZ.Location;
                // The canvas is wide enough for A, the Y scale, the Z scale area and margin, and
                // tall enough to reach the bottom of the Z scale.
                bmp = new Bitmap(pb3DViewA.Width + pbScaleY.Width + pbScaleZ.Width + 40, pbScaleZ.Height + p.Y);

                g = Graphics.FromImage(bmp);
                f = new Font("Arial", 9);
                b = new SolidBrush(Color.Black);

                g.DrawString(lbViewA.Text, f, b, 25, 10);
                // Images start at (25, 30) so the headings fit above them.
                g.DrawImage(pb3DViewA.Image, 25, 30, pb3DViewA.Width - 2, pb3DViewA.Height - 2);

                g.DrawString(lbViewB.Text, f, b, (pb3DViewA.Width + pbScaleY.Width + 33), 10);
                g.DrawImage(pb3DViewB.Image, pb3DViewA.Width + pbScaleY.Width + 33, 30, pb3DViewA.Width - 2, pb3DViewA.Height - 2);

                // DrawGrid takes the image origin as its offset, so the lines land on the copied
                // views.
                if (MenuViewGrid.Checked)
                {
                    DrawGrid(g, 25, 30);
                    DrawGrid(g, pb3DViewA.Width + pbScaleY.Width + 33, 30);
                }
                if (MenuViewCoreMark.Checked)
                {
                    DrawCoreMark(g, pb3DViewA.Width + pbScaleY.Width + 33, 30);
                }
                // The colour bar and scales reuse the drawing routines behind the screen boxes,
                // with offsets into the composed image.
                DrawColorBar(g, pb3DViewA.Width + pbScaleY.Width + 33, pb3DViewB.Height + 40);
                DrawScaleX(g, 4, pb3DViewA.Height + 30);
                DrawScaleY(g, pb3DViewA.Width + 24, 9);
                DrawScaleZ(g, pb3DViewA.Width + pbScaleY.Width + 22, pb3DViewB.Height + pbColorBar.Height + 40);
                Clipboard.SetImage(bmp);
                // bmp stays undisposed: Mono's clipboard keeps it and reads it when asked.
                g.Dispose();
                f.Dispose();
                b.Dispose();
                MessageBox.Show(data3D.GetMessage("MsgClipEnd"), "3D_MAKER200 Win", MessageBoxButtons.OK);
            }
		}
		#endregion
		#region Ａモード描画
		/// <summary>
		/// Ａモード描画
		/// </summary>
		private void pbAMode_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Drawn at zero offset, which also selects the screen background colour in DrawAMode.
			DrawAMode(e.Graphics,0,0);
		}
		/// <summary>
		/// Ａモード描画
		/// </summary>
		private void DrawAMode(Graphics g,int ofsX, int ofsY)
		{
            double tmpposx=0,tmpposy=0;
            bool migrate;
            int k;
            Point [] points;
			float s;
			float xx;
			float yy;
			Pen p = new Pen(Color.Black);
			
            Color c;
			// Positive offsets mean an exported image, which gets a white background. Zero offsets
			// mean the screen box, which uses the control colour.
			if( ofsX > 0 && ofsY > 0 )
			{
				c = Color.White;
				g.Clear(c);
			}				
			else
			{
				c = SystemColors.Control;
				g.Clear(c);
			}
			// The vertical centre line is drawn even without data.
			s = pbAMode.Width * 0.5f;
			yy = ofsY;

			xx = ofsX + s;
			g.DrawLine(p, xx, yy, xx, yy + pbAMode.Height);
			if( data3D.HasData() )
			{
				// Maps the on-screen cursor back to data fractions by undoing the rotation and
				// reversal. Example: rotated right with no reversal gives data x = curPosY and
				// data y = 1 − curPosX. MakeReport's A-mode block uses the same table.
				if( MenuViewRotateRight.Checked )
				{
					if( MenuViewReverseX.Checked )
					{
						tmpposx = curPosY;
						tmpposy = curPosX;
					}
					else if( MenuViewReverseY.Checked )
					{
						tmpposx = (1 - curPosY);
						tmpposy = (1 - curPosX);
					}
					else
					{
						tmpposx = curPosY;
						tmpposy = (1 - curPosX);
					}
				}
				else if( MenuViewRotateLeft.Checked )
				{
					if( MenuViewReverseX.Checked )
					{
						tmpposx = (1 - curPosY);
						tmpposy = (1 - curPosX);
					}
					else if( MenuViewReverseY.Checked )
					{
						tmpposx = curPosY;
						tmpposy = curPosX;
					}
					else
					{
						tmpposx = (1 - curPosY);
						tmpposy = curPosX;
					}
				}
				else if( MenuViewRotate180.Checked )
				{
					if( MenuViewReverseX.Checked )
					{
						tmpposx = curPosX;
						tmpposy = (1 - curPosY);
					}
					else if( MenuViewReverseY.Checked )
					{
						tmpposx = (1 - curPosX);
						tmpposy = curPosY;
					}
					else
					{
						tmpposx = (1 - curPosX);
						tmpposy = (1 - curPosY);
					}
				}
				else
				{
					if( MenuViewReverseX.Checked )
					{
						tmpposx = (1 - curPosX);
						tmpposy = curPosY;
					}
					else if( MenuViewReverseY.Checked )
					{
						tmpposx = curPosX;
						tmpposy = (1 - curPosY);
					}
					else
					{
						tmpposx = curPosX;
						tmpposy = curPosY;
					}
				}
				

				// The trace follows the same migration flag as the images.
				migrate = this.MenuView2DMig.Checked;

                // GetAMode returns a polyline already scaled to the box's client size. The trace
                // is drawn in black over the cleared box.
                points = data3D.GetAMode((float)tmpposx, (float)tmpposy, pbAMode.ClientSize.Width, pbAMode.ClientSize.Height, barSens.Value, migrate);
				// The points are shifted only when drawing into an exported image.
				if( ofsX > 0 ){
					k = 0;
					if(0<points.Length){
						do{
							points[k].X += ofsX;
							points[k].Y += ofsY;
							k++;
						} while(k<points.Length );
					}
				}
				g.DrawLines(p, points);
			}
			p.Dispose();
		}
		#endregion
		#region スケール描画
		/// <summary>
		/// Ｙ軸スケール
		/// </summary>
		private void pbScaleY_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Without data the scale boxes stay blank.
			if( data3D.HasData() )
			{
				DrawScaleY(e.Graphics,0,0);
			}
		}
		/// <summary>
		/// Ｘ軸スケール
		/// </summary>
		private void pbScaleX_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if( data3D.HasData() )
			{
				DrawScaleX(e.Graphics,0,0);
			}
		}
		/// <summary>
		/// Ｚ軸スケール
		/// </summary>
		private void pbScaleZ_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            if (data3D.HasData() )
            {
				DrawScaleZ(e.Graphics,0,0);
			}
		}
		/// <summary>
		/// Ｘ軸スケール描画
		/// </summary>
		private void DrawScaleX(Graphics g,int ofsX, int ofsY)
		{
            // Draws the horizontal scale, with a tick and label every 10 cm counted leftward from
            // the zero tick at the scale's right end. This matches the cursor's X, which is
            // measured from the right.
            if (data3D.HasData() )
			{
				int p,k;
				float x,y;
				int klen;
				float zms;
				Pen zeroline = new Pen(Color.Black);
				Font scale = new Font("MS Gothic",9);
				SolidBrush scalebrush = new SolidBrush(Color.Black);
                // Under a 90° rotation the horizontal scale shows the Y extent.
                if (this.MenuViewRotateRight.Checked || this.MenuViewRotateLeft.Checked)
                {
                    k = Convert.ToInt32(data3D.GetYcm(1));
                    zms = (float)(pb3DViewA.Width - 2) / (float)data3D.GetYcm(1);
                }
                else
                {
                    k = Convert.ToInt32(data3D.GetXcm(1));
                    zms = (float)(pb3DViewA.Width - 2) / (float)data3D.GetXcm(1);
                }
                // Whole 10 cm steps: an extent of 60 cm gives six steps, so seven ticks from 0 to
                // 60.
                klen = k / 10;
				int tick;
				tick = 0;
				if( 0 <= klen){
					p = 0;
					do{
						if(p<=k){
							// The zero tick sits 21 px in from the scale's right end, and each
							// step is 10 cm times pixels per cm.
							x = pbScaleX.Width - 21 - (tick * 10 * zms) + ofsX;
							y = ofsY;
							g.DrawLine(zeroline,x,y,x,y+10);
							g.DrawString(p.ToString(),scale,scalebrush,x-2,y+11);
						}
						tick++;
						p += 10;
					}while(tick <= klen);
				}
				g.DrawString("X(cm)",scale,scalebrush,ofsX,ofsY+20);
			}
		}
		/// <summary>
		/// Ｙ軸スケール描画
		/// </summary>
		private void DrawScaleY(Graphics g,int ofsX, int ofsY)
		{
            // The vertical scale has ticks every 10 cm counted upward from its bottom, matching Y
            // measured from the bottom.
            if (data3D.HasData() )
            {
                int p, k;
                float x, y;
                int klen;
                float zms;
                Pen zeroline = new Pen(Color.Black);
                Font scale = new Font("MS Gothic", 9);
                SolidBrush scalebrush = new SolidBrush(Color.Black);
                if (this.MenuViewRotateRight.Checked || this.MenuViewRotateLeft.Checked)
                {
                    k = Convert.ToInt32(data3D.GetXcm(1));
                    zms = (float)(pb3DViewA.Height - 2) / (float)data3D.GetXcm(1);
                }
                else
                {
                    k = Convert.ToInt32(data3D.GetYcm(1));
                    zms = (float)(pb3DViewA.Height - 2) / (float)data3D.GetYcm(1);
                }
                klen = k / 10;
				int tick;
				tick = 0;
				if( 0 <= klen){
					p = 0;
					do{
						if(p<=k){
							// Here the scale runs along the y axis, so the names x and y are
							// swapped: x holds the vertical position of the tick.
							x = (float)(pbScaleY.Height - 21 - tick * 10.0 * zms + ofsY);
							y = ofsX;
							g.DrawLine(zeroline, y, x, y + 10, x);
							g.DrawString(p.ToString(), scale, scalebrush, y + 12, x - 2);
						}
						tick++;
						p += 10;
					}while(tick <= klen);
				}
				g.DrawString("Y(cm)",scale,scalebrush,ofsX,ofsY+5);
			}
		}
		/// <summary>
		/// Ｚ軸スケール描画
		/// </summary>
		private void DrawScaleZ(Graphics g,int ofsX, int ofsY)
		{
			int klen;
			int n;
			float z;
			float tmpzms,zoom;
			int i;
			int d;
			Pen zeroline = new Pen(Color.Black);
			Font scale = new Font("MS Gothic",9);
			SolidBrush scalebrush = new SolidBrush(Color.Black);
			float x,y,y2,y3;
            if (data3D.HasData() )
			{
				// The Z scale labels depth across view B's width. Each centimetre of the window
				// first gets tmpzms pixels.
				n= barViewWidth.Value;
				tmpzms= (float)(pb3DViewB.Width - 2) / (float)n; //横幅をn分割する
				zoom= tmpzms;
				i= 1;
				// Ticks are thinned until they are at least 20 px apart. Example: width 50 on 300
				// px gives 6 px per cm. i goes up to 4 (24 px), so there are 13 ticks labelled
				// top, top+4, … top+48.
				if(tmpzms<20 ){ 	//目盛の間隔が20以上になるまで間引く
					do{
						i++;
						n = barViewWidth.Value / i;
						zoom= (float)(i * tmpzms);
					}while(zoom<20);
				}

				// n counts the steps of i cm, so the loop draws n + 1 ticks, starting at the left.
				klen=0;
				if( 0 <= n ){
					x = ofsX;
					y = ofsY;
					y2 = y + 8;
					y3 = y + 9;

					d= 0;
					do{
						z = (float)(klen * zoom + 11 + x);
						g.DrawLine(zeroline, z, y, z, y2);
						// Labels are absolute depths, offset by the view top.
						int bb = barViewTop.Value + d;
						g.DrawString(bb.ToString(), scale, scalebrush, z - 10, y3);
						klen++;
						d += i;
					} while(klen <= n);
				}
				g.DrawString("Z(cm)",scale,scalebrush,ofsX,ofsY+20);
			}
		}
		#endregion
		#region 描画処理
		/// <summary>
		/// カラーバー描画
		/// </summary>
		private void pbColorBar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The screen box draws at zero offset. Exports call DrawColorBar with their own
			// offsets.
			DrawColorBar(e.Graphics,0,0);
		}
		/// <summary>
		/// カラーバー描画
		/// </summary>
		private void DrawColorBar(Graphics g,int ofsX, int ofsY)
		{
            int k;
            float z;
            // Sixteen equal bands across the bar's inner width. A 308 px bar gives bands of 19.25
            // px.
            double w = (pbColorBar.Width - 2) * 0.0625; //16段階
            Color zc;
            double nusewidth;
            int height = pbColorBar.Height;
            k = 0;
            // Each band is one pixel wider than its step, so rounding leaves no gaps between
            // bands.
            nusewidth = w + 1;

            do
            {
                z = k;
                // Dividing by 15 makes the first band GetColor(0) and the last GetColor(1).
                zc = data3D.GetColor((float)(z / 15.0));
                SolidBrush zb = new SolidBrush(zc);
                g.FillRectangle(zb,
                    Convert.ToInt32(z * w) + ofsX, ofsY, Convert.ToInt32(nusewidth), height);
                zb.Dispose();
                k++;

            } while (k < 16);
        }

        #endregion

        #region 印刷系
        /// <summary>
        /// プリントイベント
        /// </summary>
        private void MenuImagePrint_Click(object sender, System.EventArgs e)
		{
            // Print raises PrintPage, which draws MakeReport's image. The message shows after
            // Print returns.
            if (data3D.HasData())
            {
                if (printDialog1.ShowDialog() == DialogResult.OK)
                {
                    // 印刷を実行する
                    printDocument1.Print();
                    MessageBox.Show(data3D.GetMessage("MsgPrintEnd"), "3D_MAKER200 Win", MessageBoxButtons.OK);
				}
            }
		}
		/// <summary>
		/// 印刷処理 PrintPageイベント
		/// </summary>
		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
            if (data3D.HasData())
            {
				// The report is built at a fixed large size and then scaled to the page.
				Graphics g = e.Graphics;
				Bitmap bmp= MakeReport();
                float ztmp;
                ztmp = 1;

                // Leaves a 50-unit margin on each side. The image is only ever shrunk.
                float pwidth = e.PageBounds.Width - 100;
                float pheight = e.PageBounds.Height - 100;

                // Width is fitted first, then height if it still overflows. Example: a 2480×3507
                // report on an 850×1100 page gives 750/2480 ≈ 0.302. Its height of about 1061
                // exceeds 1000, so the factor becomes 1000/3507 ≈ 0.285.
                if (pwidth < bmp.Width)
                {
                    ztmp = pwidth / bmp.Width;
                }
                // The height check uses the width-scaled height, so the smaller factor wins and
                // the aspect ratio is kept.
                if (pheight < bmp.Height * ztmp)
                {
                    ztmp = pheight / bmp.Height;
                }
                g.DrawImage(bmp, 50, 50, bmp.Width * ztmp, bmp.Height * ztmp);
                bmp.Dispose();

                e.HasMorePages = false;
            }
		}
        #endregion

        #region jpegで保存

		/// <summary>
		/// jpegで保存
		/// </summary>
		private void MenuImageSave_Click(object sender, System.EventArgs e)
		{
            // The JPEG is the screen-sized composite from MakePrintBMP, not the page report.
            if (data3D.HasData())
            {
                saveDialog1.DefaultExt = "jpg";
				saveDialog1.Filter = "JPEGファイル(*.jpeg;*.jpg)|*.jpeg;*.jpg";
				if( saveDialog1.ShowDialog() == DialogResult.OK )
				{
					// The bitmap is disposed once written.
					Bitmap tobmp= MakePrintBMP();
					tobmp.Save(saveDialog1.FileName,System.Drawing.Imaging.ImageFormat.Jpeg);
					tobmp.Dispose();
					MessageBox.Show(saveDialog1.FileName + "\r\n" + data3D.GetMessage("MsgJpegEnd"), "3D_MAKER200 Win", MessageBoxButtons.OK);
				}
			}
		}
		/// <summary>
		/// 保存用画像の作成
		/// </summary>
		private Bitmap MakePrintBMP()
		{
			Graphics g;
			Pen linepen;
			Pen reppen;
			Pen imgpen;
			SolidBrush b;
			Font f;
			// noddx and noddy add room for the two sections when the BMode setting is checked, and
			// stay 0 otherwise.
			int noddx = 0, noddy = 0;
            int pbwidth;
			int syx,syy;
			// This setting decides whether the sections, and with them the A-mode box, go into the
			// image.
			if(MenuImageSettingsBMode.Checked)
			{
				noddx = pb2DViewX.Width;
				noddy = pb2DViewY.Height;
			}

            Point q;
            q= pbScaleZ.Location;
            pbwidth = pb3DViewA.Width + pbScaleY.Width;
            Bitmap bmp;
            // The extra 220 px in height leaves room for the text block written at the end.
            bmp = new Bitmap(noddx + pbScaleZ.Width + pbwidth + 40,
                noddy + pbScaleZ.Height + q.Y + 220);

            g = Graphics.FromImage(bmp);
            linepen = new Pen(Color.Black);
            reppen = new Pen(Color.Red);
            imgpen = new Pen(Color.White);
            f = new Font("Arial", 9);
            b = new SolidBrush(Color.Black);

            g.Clear(Color.White);
            // The sections and A-mode box are copied only when BMode is checked, which is why the
            // settings menu ties the other two options to it.
            if (MenuImageSettingsBMode.Checked)
			{
				if(MenuImageSettingsAMode.Checked)
				{
                    // Positive offsets make DrawAMode paint a white background. The four lines
                    // then frame the box.
                    DrawAMode(g,(pb3DViewA.Width+25),(pb3DViewA.Height+30));
                    g.DrawLine(linepen,(pb3DViewA.Width+25),(pb3DViewA.Height+30),(pb3DViewA.Width+pbAMode.Width+23),(pb3DViewA.Height+30));
                    g.DrawLine(linepen,(pb3DViewA.Width+25),(pb3DViewA.Height+pbAMode.Height+28),(pb3DViewA.Width+pbAMode.Width+23),(pb3DViewA.Height+pbAMode.Height+28));
                    g.DrawLine(linepen,(pb3DViewA.Width+25),(pb3DViewA.Height+30),(pb3DViewA.Width+25),(pb3DViewA.Height+pbAMode.Height+28));
                    g.DrawLine(linepen,(pb3DViewA.Width+pbAMode.Width+23),(pb3DViewA.Height+30),(pb3DViewA.Width+pbAMode.Width+23),(pb3DViewA.Height+pbAMode.Height+28));
                }

				// The sections go where they sit on screen: right of view A and below it.
				g.DrawImage(pb2DViewX.Image,pb3DViewA.Width+25,30,pb2DViewX.Width - 2,pb2DViewX.Height - 2);
				g.DrawImage(pb2DViewY.Image,25,pb3DViewA.Height+30,pb2DViewY.Width - 2,pb2DViewY.Height - 2);
			}
			
			g.DrawString(lbViewA.Text,f,b,25,10);
			g.DrawImage(pb3DViewA.Image,25,30,pb3DViewA.Width - 2,pb3DViewA.Height - 2);

			g.DrawString(lbViewB.Text,f,b,noddx+pbScaleY.Width+pb3DViewA.Width+33,10);
			g.DrawImage(pb3DViewB.Image,noddx+pbScaleY.Width+pb3DViewA.Width+33,30,pb3DViewA.Width - 2,pb3DViewA.Height - 2);

			// The grid is drawn on both plan views using A's geometry, which B shares.
			if( MenuViewGrid.Checked)					//３次元画像上のグリッドの表示
			{
				DrawGrid(g, 25, 30);
				DrawGrid(g, noddx+pbScaleY.Width+pb3DViewA.Width+33, 30);
			}
			// The cursor is red on view A and white on view B, so it shows on both colour schemes.
			if(MenuImageSettingsCursol.Checked)
			{
				syx = Convert.ToInt32((pb3DViewA.Width - 2) * (1 -curPosX)) + 25;

				g.DrawLine(reppen,syx,30,syx,pb3DViewA.Height + 30);				//縦線の表示

				g.DrawLine(reppen,25,Convert.ToInt32((pb3DViewA.Height - 2) * (1 -curPosY)) +30,
					pb3DViewA.Width + 25,Convert.ToInt32((pb3DViewA.Height - 2) * (1 -curPosY)) + 30);
                //横線の表示


                syx = pbScaleY.Width + Convert.ToInt32((pb3DViewA.Width - 2) * (1 -curPosX));
                // Both ends use the same offset, so the line on B is vertical at the cursor's X.
                syy = pbScaleY.Width + Convert.ToInt32((pb3DViewA.Width - 2) * (1 -curPosX));

                g.DrawLine(imgpen,noddx + pb3DViewA.Width + syy + 33,30,noddx + pb3DViewA.Width + syx + 33,pb3DViewA.Height + 30);
				//縦線の表示(BModeの線との色の違いを出している)


                syx = pb3DViewA.Width + pbScaleY.Width;
				g.DrawLine(imgpen,noddx+pbScaleY.Width+pb3DViewA.Width+33,Convert.ToInt32((pb3DViewA.Height - 2) * (1-curPosY)) + 30,
					noddx + pb3DViewA.Width + syx + 33,Convert.ToInt32((pb3DViewA.Height - 2) * (1-curPosY)) + 30);
                //横線の表示(BModeの線との色の違いを出している)
            }
			// The core mark goes on view B only, as on screen.
			if(MenuViewCoreMark.Checked)					//コアマーク表示フラグ
			{
				DrawCoreMark(g,noddx+pbScaleY.Width+pb3DViewA.Width+33,30);
			}

			// The colour bar and scales sit at the same positions relative to view B as on screen.
			DrawColorBar(g, noddx+pbScaleY.Width+pb3DViewA.Width+33, pb3DViewB.Height+40);

			DrawScaleX(g, 4, noddy + pb3DViewA.Height + 30);

			DrawScaleY(g, noddx + pb3DViewA.Width + 24, 9);

			DrawScaleZ(g,noddx+pbScaleY.Width+pb3DViewA.Width+22,pb3DViewB.Height+pbColorBar.Height+40);

            float pt;

            // The text block starts below the Z scale, lower still when the sections add noddy.
            pt = (float)(noddy +pb3DViewB.Height + pbColorBar.Height + pbScaleZ.Height+50);

            // Labels come from data3D.GetMessage, so their text follows data3D's message table.
            g.DrawString(data3D.GetMessage("MjInfo"), f, b, 10, pt);
            g.DrawString(data3D.GetMessage("MjDate") + " : " + data3D.GetMjDate(), f, b, 20, (pt + 15));
            g.DrawString(data3D.GetMessage("VCount") + " : " + data3D.GetVCount().ToString() + " 本", f, b, 20, (pt + 30));
            g.DrawString(data3D.GetMessage("HCount") + " : " + data3D.GetHCount().ToString() + " 本", f, b, 20, pt + 45);
            g.DrawString(data3D.GetMessage("Pitch") + " : " + data3D.GetPitch().ToString() + " cm", f, b, 20, (pt + 60));
            g.DrawString(data3D.GetMessage("AnaInfo"), f, b, 10, pt + 80);
            g.DrawString(data3D.GetMessage("Er") + " : " + String.Format("{0:0.0}", data3D.GetEr()), f, b, 20, (pt + 95));
            g.DrawString(data3D.GetMessage("Sens") + " : " + (barSens.Value - 2).ToString(), f, b, 20, (pt + 110));
            g.DrawString(data3D.GetMessage("ViewInfo"), f, b, 10, pt + 130);
            String mt;
            // The range line shows the window as "top - top+width (cm)".
            g.DrawString(data3D.GetMessage("ViewWidth") + " : " + barViewTop.Value.ToString() + " - " + (barViewWidth.Value + barViewTop.Value).ToString() + " (cm)", f, b, 20, pt + 145);

            // The rotation and reversal names are joined into one line, such as "<rotation> ,
            // <reversal>".
            if (MenuViewRotateRight.Checked)
            {
                mt = data3D.GetMessage("RotateRight");
            }
            else if (MenuViewRotateLeft.Checked)
			{
                mt = data3D.GetMessage("RotateLeft");
            }
            else if (MenuViewRotate180.Checked)
            {
                mt = data3D.GetMessage("Rotate180");
            }
            else
            {
                mt = data3D.GetMessage("RotateNone");
            }
            mt = mt + " , ";
            if (MenuViewReverseX.Checked)
            {
                mt = mt + data3D.GetMessage("ReverseX");
            }
            else if (MenuViewReverseY.Checked)
            {
                mt = mt + data3D.GetMessage("ReverseY");
            }
            else
            {
                mt = mt + data3D.GetMessage("ReverseNone");
            }
            g.DrawString(mt, f, b, 20, pt + 160);
            if (MenuViewCoreMark.Checked)
            {
                g.DrawString(data3D.GetMessage("CorePos"), f, b, 10, pt + 180);
                g.DrawString("X : " + tbCursolX.Text + " cm , Y : " + tbCursolY.Text + " cm , SIZE : " + tbCoreSizeText.Text + " cm", f, b, 20, pt + 195);
            }
            g.Dispose();
            linepen.Dispose();
            reppen.Dispose();
            imgpen.Dispose();
            f.Dispose();
            b.Dispose();
            return bmp;
		}
		/// <summary>
		/// 印刷用レポートの作成
		/// </summary>
		private Bitmap MakeReport()
		{
			// Draws the page report on a fixed 2480×3507 canvas. py walks down the page as each
			// block is drawn. Images sit at x = 810 and text labels at 10, with values at 410.
			Graphics g;
			Pen zp = new Pen(Color.Black);
			Pen rp = new Pen(Color.Red);
			Pen ip = new Pen(Color.White);
			Pen blp = new Pen(Color.SkyBlue);
			SolidBrush b;
			Font f1;
			Font f2;
			Font f2s;
			Font f3s;
			SizeF txtr;
			SizeF tsize;
			String txt;
			String txt2;
			float py;
			double right;		// 画像右端
			double bottom;		// 画像下端
			double ytop = 0;	// 断面(Y)画像の上端
			double xleft = 0;	// 断面(X)画像の左端
			float cx, cy;
			float pos;
			int cm;
			double ticks = 810 - 100.0 / 3.0;	// 深さ目盛の左端

			// A fixed canvas size, so printing and layout do not depend on the screen size.
			Bitmap bit = new Bitmap(2480, 3507);
			g = Graphics.FromImage(bit);
			b = new SolidBrush(Color.Black);
			f1 = new Font("Arial", 60);
			f2 = new Font("Arial", 40);
			f2s = new Font("Arial", 30);
			f3s = new Font("Arial", 20);
			g.Clear(Color.White);

			// タイトル
			txt2 = data3D.GetMessage("ReportTitle");
			// The title is centred from its measured width.
			txtr = g.MeasureString(txt2, f1);
			g.DrawString(txt2, f1, b, (float)((bit.Width - txtr.Width) * 0.5), 10);
			txtr = g.MeasureString(txt2, f1);
			// The next block starts 60 px under the title's height.
			py = (float)(txtr.Height + 50.0 + 10.0);

			// 測定情報
			txt2 = data3D.GetMessage("ReportUser");
			g.DrawString(txt2, f2, b, 10, py);
			// Company and user are joined with a full-width space.
			txt2 = data3D.mCompany + "　" + data3D.mUser;
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("ReportMjDate");
			g.DrawString(txt2, f2, b, 10, py);
			// The last four characters of GetMjDate are dropped.
			int ll = data3D.GetMjDate().Length - 4;
			txt2 = data3D.GetMjDate().Substring(0, ll);
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("ReportSite");
			g.DrawString(txt2, f2, b, 10, py);
			txt2 = data3D.mSite + "  " + data3D.mRegion;
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(" ", f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("ReportDevice");
			g.DrawString(txt2, f2, b, 10, py);
			// A device string of at least six characters adds "ED" plus its last six characters. A
			// shorter one shows only the label.
			if (data3D.mDevice.Length >= 6)
			{
				int ss = data3D.mDevice.Length - 6;   //　データファイルの名前から機器番号を割り出し
				txt2 = data3D.GetMessage("ReportDeviceA") + "  ED" + data3D.mDevice.Substring(ss);
			}
			else
			{
				txt2 = data3D.GetMessage("ReportDeviceA");
			}
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(" ", f2);
			py = (float)(txtr.Height + 20.0 + py);

			// 解析結果
			txt2 = data3D.GetMessage("ReportResult");
			g.DrawString(txt2, f2, b, 10, py);
			// The chosen depth range goes beside the result heading, and view A's heading to the
			// right of it.
			txt = data3D.GetMessage("ReportSelectDepth") + "\r\n" + barViewTop.Value.ToString() + " - " + (barViewWidth.Value + barViewTop.Value).ToString() + " (cm)";
			g.DrawString(txt, f2s, b, 410, py);
			g.DrawString(lbViewA.Text, f2s, b, 810, py);
			txtr = g.MeasureString(txt, f2s);
			py = (float)(txtr.Height + 10.0 + py);
			// The depth bar graphic is drawn under the range text.
			MakeReportDepthBMP(g, 410, py + 10);

			float bsize;			// 断面画像の幅
			// The sections and the A-mode box take 300 px strips when BMode is checked, and
			// nothing otherwise.
			if (MenuImageSettingsBMode.Checked)
			{
				bsize = 300;
			}
			else
			{
				bsize = 0;
			}
			float cmX, cmY;
			// The horizontal and vertical extents in cm swap under a 90° rotation, as on screen.
			if (!MenuViewRotateRight.Checked && !MenuViewRotateLeft.Checked)
			{
				cmX = Convert.ToSingle(data3D.GetXcm(1));
				cmY = Convert.ToSingle(data3D.GetYcm(1));
			}
			else
			{
				cmX = Convert.ToSingle(data3D.GetYcm(1));
				cmY = Convert.ToSingle(data3D.GetXcm(1));
			}
			// The plan image may use 1390 px of width minus the strip and margin. Half of the
			// height left after the text lines and the strip goes to each of the two plan images.
			float maxw = (float)(1390.0 - bsize - 100.0);
			SizeF msize = g.MeasureString("M", f2);
			float maxh = (float)(3400.0 - py - (msize.Height + 20.0) * 7.0 - bsize - 300.0) * 0.5f;
			double zx = (double)maxw / (double)cmX;
			double zy = (double)maxh / (double)cmY;
			float zms;				// 1cmあたりのドット数
			// One pixels-per-cm factor is used for both axes, the smaller of the two fits, so the
			// image keeps its aspect ratio. Example: 60×40 cm with maxw 990 and maxh 800 gives
			// 16.5 and 20, so 16.5 is used, for 990×660 px.
			if (zx > zy)
			{
				zms = (float)zy;
			}
			else
			{
				zms = (float)zx;
			}
			// imgw and imgh are the drawn size of each plan image. Every later position is derived
			// from them.
			double imgh = (double)zms * (double)cmY;
			double imgw = (double)zms * (double)cmX;

			// 反射強度画像
			g.DrawImage(pb3DViewA.Image, 810f, py, (float)imgw, (float)imgh);
			// Report grid lines are drawn every 10 cm from the right and bottom edges, in sky blue
			// on the reflection image.
			if (MenuViewGrid.Checked)					//３次元画像上のグリッドの表示
			{
				// The loop stops before the far edge, so no line is drawn at the full extent.
				cm = 0;
				if (0 < cmX)
				{
					right = imgw + 810;
					float gbottom = (float)(py + imgh);
					pos = 0;
					do
					{
						cx = (float)(right - (double)zms * pos);
						g.DrawLine(blp, cx, py, cx, gbottom);
						cm += 10;
						pos = cm;
					} while (pos < cmX);
				}
				cm = 0;
				if (0 < cmY)
				{
					bottom = py + imgh;
					float gright = (float)(imgw + 810);
					pos = 0;
					do
					{
						cy = (float)(bottom - (double)zms * pos);
						g.DrawLine(blp, 810f, cy, gright, cy);
						cm += 10;
						pos = cm;
					} while (pos < cmY);
				}
			}
			// The report cursor is placed from the centimetre values shown in the text boxes,
			// converted back with the same factor and measured from the right and bottom.
			if (MenuImageSettingsCursol.Checked)		//３次元画像上のカーソルの表示
			{
				right = imgw + 810;
				cx = (float)(right - (double)Convert.ToSingle(tbCursolX.Text) * zms);
				bottom = py + imgh;
				cy = (float)(bottom - (double)Convert.ToSingle(tbCursolY.Text) * zms);
				// With the section strip present, the cursor lines run on across it.
				if (MenuImageSettingsBMode.Checked)
				{
					g.DrawLine(rp, cx, py, cx, (float)(bsize + bottom + 5));
					g.DrawLine(rp, 810f, cy, (float)(bsize + right + 5), cy);
				}
				else
				{
					g.DrawLine(rp, cx, py, cx, (float)bottom);
					g.DrawLine(rp, 810f, cy, (float)right, cy);
				}
			}

			// 断面画像
			if (MenuImageSettingsBMode.Checked)
			{
				// The Y-section goes 5 px under the image and the X-section 5 px to its right,
				// each as thick as the strip.
				bottom = py + imgh;
				ytop = bottom + 5;
				float ytopf = (float)ytop;
				g.DrawImage(pb2DViewY.Image, 810f, ytopf, (float)imgw, bsize);
				right = imgw + 810;
				xleft = right + 5;
				float xleftf = (float)xleft;
				g.DrawImage(pb2DViewX.Image, xleftf, py, bsize, (float)imgh);
				if (MenuImageSettingsCursol.Checked)
				{
					cx = (float)(right - (double)Convert.ToSingle(tbCursolX.Text) * zms);
					cy = (float)(bottom - (double)Convert.ToSingle(tbCursolY.Text) * zms);
					g.DrawLine(rp, cx, ytopf, cx, (float)(bsize + bottom + 5));
					g.DrawLine(rp, xleftf, cy, (float)(bsize + right + 5), cy);
				}
				// 深さ目盛
				int dep = 0;
				cm = 0;
				// Walks the strip's rows and draws a depth tick at the first row whose depth
				// reaches each next multiple of 10 cm.
				if (0 < bsize)
				{
					pos = 0;
					do
					{
						// GetZcm turns a row fraction into centimetres. Once a tick is drawn the
						// target moves up 10 cm.
						if ((double)data3D.GetZcm((float)((double)pos / (double)bsize)) >= (double)dep)
						{
							cy = (float)(pos + ytop);
							g.DrawLine(zp, 810f, cy, (float)ticks, cy);
							txt = dep.ToString();
							tsize = g.MeasureString(txt, f3s);
							g.DrawString(txt, f3s, b, (float)(ticks - tsize.Width - 5), (float)(cy - tsize.Height * 0.5));
							dep += 10;
						}
						cm++;
						pos = cm;
					} while (pos < bsize);
				}
				// Finds the first row whose depth reaches the cursor's Z. If none does, no depth
				// line is drawn.
				if (MenuImageSettingsCursol.Checked)
				{
					float zcur = Convert.ToSingle(tbCursolZ.Text);
					int row = 0;
					bool found = false;
					while (row < bsize)
					{
						if ((double)data3D.GetZcm((float)(row / (double)bsize)) >= (double)zcur)
						{
							found = true;
							break;
						}
						row++;
					}
					// The depth line crosses the Y-section horizontally and the X-section
					// vertically, at the same row offset.
					if (found)
					{
						cy = (float)(row + ytop);
						g.DrawLine(rp, 810f, cy, (float)right, cy);
						cx = (float)(row + xleft);
						g.DrawLine(rp, cx, py, cx, (float)bottom);
					}
				}
			}

			// Ａモード
			if (MenuImageSettingsAMode.Checked)
			{
				// The same screen-to-data mapping as DrawAMode, so the printed trace matches the
				// screen one.
				float ax, ay;
				if (MenuViewRotateRight.Checked)
				{
					if (MenuViewReverseX.Checked)
					{
						ax = (float)curPosY;
						ay = (float)curPosX;
					}
					else if (MenuViewReverseY.Checked)
					{
						ax = (float)(1 - curPosY);
						ay = (float)(1 - curPosX);
					}
					else
					{
						ax = (float)curPosY;
						ay = (float)(1 - curPosX);
					}
				}
				else if (MenuViewRotateLeft.Checked)
				{
					if (MenuViewReverseX.Checked)
					{
						ax = (float)(1 - curPosY);
						ay = (float)(1 - curPosX);
					}
					else if (MenuViewReverseY.Checked)
					{
						ax = (float)curPosY;
						ay = (float)curPosX;
					}
					else
					{
						ax = (float)(1 - curPosY);
						ay = (float)curPosX;
					}
				}
				else if (MenuViewRotate180.Checked)
				{
					if (MenuViewReverseX.Checked)
					{
						ax = (float)curPosX;
						ay = (float)(1 - curPosY);
					}
					else if (MenuViewReverseY.Checked)
					{
						ax = (float)(1 - curPosX);
						ay = (float)curPosY;
					}
					else
					{
						ax = (float)(1 - curPosX);
						ay = (float)(1 - curPosY);
					}
				}
				else
				{
					if (MenuViewReverseX.Checked)
					{
						ax = (float)(1 - curPosX);
						ay = (float)curPosY;
					}
					else if (MenuViewReverseY.Checked)
					{
						ax = (float)curPosX;
						ay = (float)(1 - curPosY);
					}
					else
					{
						ax = (float)curPosX;
						ay = (float)curPosY;
					}
				}
				// The trace is requested at strip size, square, and then moved into the corner
				// beside both sections.
				Point[] points = data3D.GetAMode(ax, ay, Convert.ToInt32(bsize), Convert.ToInt32(bsize), barSens.Value, MenuView2DMig.Checked);
				// The corner lies 5 px right of and 5 px below the plan image.
				xleft = imgw + 810 + 5;
				float left = (float)xleft;
				ytop = py + imgh + 5;
				float top = (float)ytop;
				int k = 0;
				if (0 < points.Length)
				{
					do
					{
						points[k].X += Convert.ToInt32(left);
						points[k].Y += Convert.ToInt32(top);
						k++;
					} while (k < points.Length);
				}
				// The trace is drawn, then a frame and a centre line as in the screen box.
				g.DrawLines(zp, points);
				float aright = (float)((double)left + bsize);
				g.DrawLine(zp, left, top, aright, top);
				float abottom = (float)((double)top + bsize);
				g.DrawLine(zp, aright, top, aright, abottom);
				g.DrawLine(zp, aright, abottom, left, abottom);
				g.DrawLine(zp, left, abottom, left, top);
				float mid = (float)(bsize * 0.5 + left);
				g.DrawLine(zp, mid, top, mid, abottom);
				if (MenuImageSettingsCursol.Checked)
				{
					float zcur = Convert.ToSingle(tbCursolZ.Text);
					int row = 0;
					bool found = false;
					while (row < bsize)
					{
						if ((double)data3D.GetZcm((float)(row / (double)bsize)) >= (double)zcur)
						{
							found = true;
							break;
						}
						row++;
					}
					if (found)
					{
						cy = (float)(row + ytop);
						g.DrawLine(rp, (float)xleft, cy, (float)(bsize + xleft), cy);
					}
				}
			}

			// 反射強度画像のX目盛
			cm = 0;
			// X ticks every 10 cm run leftward from the image's right edge, below the section
			// strip. The "<=" check also ticks the far end when it is a whole 10 cm.
			if (0 <= cmX)
			{
				float sx = (float)(imgw + 810);
				float sy = (float)(py + imgh + bsize + 5);
				// Each tick is a third of 100 px long, and its label sits 5 px past the tick.
				double tickEnd = sy + 100.0 / 3.0;
				float ty = (float)tickEnd;
				float ly = (float)(tickEnd + 5);
				pos = 0;
				do
				{
					double lx = sx - (double)zms * pos;
					g.DrawLine(zp, (float)lx, sy, (float)lx, ty);
					txt = cm.ToString();
					tsize = g.MeasureString(txt, f3s);
					g.DrawString(txt, f3s, b, (float)(lx - tsize.Width * 0.5), ly);
					cm += 10;
					pos = cm;
				} while (pos <= cmX);
			}
			// 反射強度画像のY目盛
			cm = 0;
			// Y ticks run upward from the bottom, to the right of the X-section strip.
			if (0 <= cmY)
			{
				float sx = (float)(imgw + 810 + bsize + 5);
				float sy = (float)(py + imgh);
				double tickEnd = sx + 100.0 / 3.0;
				float tx = (float)tickEnd;
				float lx = (float)(tickEnd + 5);
				pos = 0;
				do
				{
					double ly = sy - (double)zms * pos;
					g.DrawLine(zp, sx, (float)ly, tx, (float)ly);
					txt = cm.ToString();
					tsize = g.MeasureString(txt, f3s);
					g.DrawString(txt, f3s, b, lx, (float)(ly - tsize.Height * 0.5));
					cm += 10;
					pos = cm;
				} while (pos <= cmY);
			}

			// 深さ画像
			py = (float)(bsize + imgh + 100.0 + 10.0 + py);
			g.DrawString(lbViewB.Text, f2s, b, 810, py);
			txtr = g.MeasureString(txt, f2s);
			py = (float)(txtr.Height + 10.0 + py);
			// It is drawn at the same size as the first image, so the shared factor and cursor
			// positions still apply.
			g.DrawImage(pb3DViewB.Image, 810f, py, (float)imgw, (float)imgh);

			// A white grid on the depth image, the same lines as on the first image.
			if (MenuViewGrid.Checked)					//３次元画像上のグリッドの表示
			{
				cm = 0;
				if (0 < cmX)
				{
					right = imgw + 810;
					float gbottom = (float)(py + imgh);
					pos = 0;
					do
					{
						cx = (float)(right - (double)zms * pos);
						g.DrawLine(ip, cx, py, cx, gbottom);
						cm += 10;
						pos = cm;
					} while (pos < cmX);
				}
				cm = 0;
				if (0 < cmY)
				{
					bottom = py + imgh;
					float gright = (float)(imgw + 810);
					pos = 0;
					do
					{
						cy = (float)(bottom - (double)zms * pos);
						g.DrawLine(ip, 810f, cy, gright, cy);
						cm += 10;
						pos = cm;
					} while (pos < cmY);
				}
			}
			// The cursor on the depth image is white, from the same centimetre values.
			if (MenuImageSettingsCursol.Checked)		//３次元画像上のカーソルの表示
			{
				right = imgw + 810;
				cx = (float)(right - (double)Convert.ToSingle(tbCursolX.Text) * zms);
				bottom = py + imgh;
				cy = (float)(bottom - (double)Convert.ToSingle(tbCursolY.Text) * zms);
				g.DrawLine(ip, cx, py, cx, (float)bottom);
				g.DrawLine(ip, 810f, cy, (float)right, cy);
			}

			// 深さ画像のX目盛
			cm = 0;
			// The depth image has no section strip, so its ticks sit right at its bottom and right
			// edges.
			if (0 <= cmX)
			{
				float sx = (float)(imgw + 810);
				float sy = (float)(py + imgh);
				double tickEnd = sy + 100.0 / 3.0;
				float ty = (float)tickEnd;
				float ly = (float)(tickEnd + 5);
				pos = 0;
				do
				{
					double lx = sx - (double)zms * pos;
					g.DrawLine(zp, (float)lx, sy, (float)lx, ty);
					txt = cm.ToString();
					tsize = g.MeasureString(txt, f3s);
					g.DrawString(txt, f3s, b, (float)(lx - tsize.Width * 0.5), ly);
					cm += 10;
					pos = cm;
				} while (pos <= cmX);
			}
			// 深さ画像のY目盛
			cm = 0;
			// The vertical ticks start at the image's right edge.
			if (0 <= cmY)
			{
				float sx = (float)(imgw + 810);
				float sy = (float)(py + imgh);
				double tickEnd = sx + 100.0 / 3.0;
				float tx = (float)tickEnd;
				float lx = (float)(tickEnd + 5);
				pos = 0;
				do
				{
					double ly = sy - (double)zms * pos;
					g.DrawLine(zp, sx, (float)ly, tx, (float)ly);
					txt = cm.ToString();
					tsize = g.MeasureString(txt, f3s);
					g.DrawString(txt, f3s, b, lx, (float)(ly - tsize.Height * 0.5));
					cm += 10;
					pos = cm;
				} while (pos <= cmY);
			}

			// The core mark is a semi-transparent white disc, alpha 192, centred on the cursor
			// fractions with the core size as diameter.
			if (MenuViewCoreMark.Checked)				//コアマーク表示フラグ
			{
				float mx = (float)(Convert.ToSingle((1 - curPosX) * imgw) + 810.0);
				float my = (float)((double)Convert.ToSingle((1 - curPosY) * imgh) + py);
				float msz = (float)((double)barCoreSize.Value * zms);
				double half = msz * 0.5;
				// The alpha lets the depth image show through the mark.
				SolidBrush mb = new SolidBrush(Color.FromArgb(192, 255, 255, 255));
				g.FillEllipse(mb, (float)(mx - half), (float)(my - half), msz, msz);
				mb.Dispose();
			}

			// カラーバー
			float cw = (float)(imgw * 0.0625);
			double bartop = py + imgh + 100;
			int kc = 0;
			do
			{
				float z = kc;
				Color zc = data3D.GetColor((float)(z / 15.0));
				SolidBrush zb = new SolidBrush(zc);
				g.FillRectangle(zb, (float)((double)cw * z + 10 + 800), (float)bartop, cw + 1, 30);
				zb.Dispose();
				kc++;
			} while (kc < 16);

			// カラーバーの深さ目盛
			int dtop = barViewTop.Value;
			int dbottom = barViewWidth.Value + barViewTop.Value;
			int dstep;
			// The label step depends on the window width: up to 10 cm every 1, up to 20 cm every
			// 2, wider every 5. Example: top 10 and width 20 label 10, 12, … 30.
			if (barViewWidth.Value <= 10)
			{
				dstep = 1;
			}
			else if (barViewWidth.Value > 20)
			{
				dstep = 5;
			}
			else
			{
				dstep = 2;
			}
			// Each centimetre of the window gets imgw/width pixels, counted from the left end of
			// the colour bar.
			float dzms = (float)(imgw / (float)barViewWidth.Value);
			int dcm = dtop;
			if (dtop <= dbottom)
			{
				int di = 0;
				do
				{
					// Only depths that are multiples of the step are labelled. The position still
					// moves for every centimetre.
					if (dcm % dstep == 0)
					{
						float tx = (float)(di * (double)dzms + 810);
						float ty0 = (float)(bartop + 30);
						double tickEnd = ty0 + 100.0 / 3.0;
						g.DrawLine(zp, tx, ty0, tx, (float)tickEnd);
						txt = dcm.ToString();
						tsize = g.MeasureString(txt, f3s);
						g.DrawString(txt, f3s, b, (float)(tx - tsize.Width * 0.5), (float)(tickEnd + 5));
					}
					dcm++;
					di++;
				} while (dcm <= dbottom);
			}

			// 測定条件
			py = (float)(imgh + 200.0 + 30.0 + 30.0 + py);
			txt2 = data3D.GetMessage("ReportMjCount");
			g.DrawString(txt2, f2, b, 10, py);
			txt2 = data3D.GetMessage("ReportV") + " : " + data3D.GetVCount().ToString() + data3D.GetMessage("ReportU");
			txt2 = txt2 + " " + data3D.GetMessage("ReportH") + " : " + data3D.GetHCount().ToString() + data3D.GetMessage("ReportU");
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("Pitch");
			g.DrawString(txt2, f2, b, 10, py);
			txt2 = data3D.GetPitch().ToString() + " cm";
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("ReportViewMode");
			g.DrawString(txt2, f2, b, 10, py);
			// Mode 0 prints the ReportViewA text and any other mode ReportViewB.
			if (data3D.GetMode() == 0)
			{
				txt2 = data3D.GetMessage("ReportViewA");
			}
			else
			{
				txt2 = data3D.GetMessage("ReportViewB");
			}
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("Er");
			g.DrawString(txt2, f2, b, 10, py);
			txt2 = String.Format("{0:0.0}", data3D.GetEr());
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("Sens");
			g.DrawString(txt2, f2, b, 10, py);
			txt2 = (barSens.Value - 2).ToString();
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);
			txt2 = data3D.GetMessage("ViewInfo");
			g.DrawString(txt2, f2, b, 10, py);
			// Rotation and reversal are printed as on the JPEG.
			if (this.MenuViewRotateRight.Checked)
			{
				txt2 = data3D.GetMessage("RotateRight");
			}
			else if (this.MenuViewRotateLeft.Checked)
			{
				txt2 = data3D.GetMessage("RotateLeft");
			}
			else if (this.MenuViewRotate180.Checked)
			{
				txt2 = data3D.GetMessage("Rotate180");
			}
			else
			{
				txt2 = data3D.GetMessage("RotateNone");
			}
			txt2 = txt2 + " , ";

			if (this.MenuViewReverseX.Checked)
			{
				txt2 = txt2 + data3D.GetMessage("ReverseX");
			}
			else if (this.MenuViewReverseY.Checked)
			{
				txt2 = txt2 + data3D.GetMessage("ReverseY");
			}
			else
			{
				txt2 = txt2 + data3D.GetMessage("ReverseNone");
			}
			g.DrawString(txt2, f2, b, 410, py);
			txtr = g.MeasureString(txt2, f2);
			py = (float)(txtr.Height + 20.0 + py);

			// With the core mark on, the last line gives its X, Y and size. Otherwise it gives the
			// cursor's X, Y and Z.
			if (this.MenuViewCoreMark.Checked)
			{
				txt2 = data3D.GetMessage("CorePos");
			}
			else
			{
				txt2 = data3D.GetMessage("ReportCurPos");
			}
			g.DrawString(txt2, f2, b, 10, py);

			if (MenuViewCoreMark.Checked)
			{
				txt2 = "X : " + tbCursolX.Text + " cm , Y : " + tbCursolY.Text + " cm , SIZE : " + tbCoreSizeText.Text + " cm";
			}
			else
			{
				txt2 = "X : " + tbCursolX.Text + " cm , Y : " + tbCursolY.Text + " cm , Z : " + tbCursolZ.Text + " cm";
			}
			g.DrawString(txt2, f2, b, 410, py);

			// The drawing objects are released. The bitmap belongs to the caller, which disposes
			// it after printing.
			g.Dispose();
			b.Dispose();
			f1.Dispose();
			f2.Dispose();
			f2s.Dispose();
			f3s.Dispose();
			zp.Dispose();
			rp.Dispose();
			ip.Dispose();
			blp.Dispose();
			return bit;
		}
        /// <summary>
        /// レポートの表示深さ範囲の描画
        /// </summary>
        void MakeReportDepthBMP(Graphics g,float x, float y)
        {
            Pen p3;
            Font f3;
            Brush v1, v2;
            p3 = new Pen(Color.Black, 3);
            f3 = new Font("Arial", 50);

            v1 = new SolidBrush(Color.FromArgb(255, 0, 128, 255));
            v2 = new SolidBrush(Color.FromArgb(255, 255, 0, 128));
            SolidBrush v3 = new SolidBrush(Color.Black);
            Font f3s = new Font("Arial", 40);
            // A vertical bar 450 px tall, starting 50 px down, stands for 0 to the maximum depth.
            // The visible window is filled in a second colour.
            int aa= data3D.GetMaxDepth();
            float max1= (float)aa;
            // Subtracting the negative product adds top/max × 450. Depth 60 with top 10 gives 125,
            // and top + width 30 gives 275, so the band is 150 px tall.
            int yhp = 50 - (int)(barViewTop.Value / max1 * (-450.0));
            int view4mxdep = 50 - (int)((barViewWidth.Value + barViewTop.Value) / max1 * (-450.0));

            // The full-depth bar is drawn first and the window band over it.
            g.FillRectangle(v1, x, y + 50, 175, 450);

            double cp = (double)yhp + y; //解析深さ位置
            // The band height is the difference of the two positions.
            g.FillRectangle(v2, x, (float)cp, 175f, (float)(view4mxdep - yhp));

            // With no depth there are no ticks or labels. Only the two rectangles are drawn.
            if (aa > 0)
            {
                int i;
                float p;

                double xx1 = x + 175.0;
                float xx2 = (float)(xx1 + 20);
                float xx3 = (float)xx1;
                float xx4 = (float)(xx1 + 25.0);
                i = 0;
                do
                {
                    // Ticks every 10 cm on the right of the bar, at the same scale as the band.
                    double txty = (double)(50 - (int)(i * (-450.0) / max1)) + y;
                    p = (float) txty;
                    g.DrawLine(p3, xx3, p, xx2, p);
                    String txt = Convert.ToString(i);
                    SizeF txtsize = g.MeasureString(txt, f3s);
                    g.DrawString(txt, f3s, v3, xx4, (float)(txty - txtsize.Height * 0.5));
                    i += 10;
                } while (i <= aa);
                // The top value sits just above the band and the bottom value just under it,
                // centred on the bar.
                String txt0 = barViewTop.Value.ToString();
                SizeF txtsize0 = g.MeasureString(txt0, f3);
                g.DrawString(txt0, f3, v3, (float)((175 - txtsize0.Width) * 0.5 + x), (float)(cp - txtsize0.Height));
                String txt1 = (barViewWidth.Value + barViewTop.Value).ToString();
                SizeF txtsize2 = g.MeasureString(txt1, f3);
                g.DrawString(txt1, f3, v3, (float)((175 - txtsize2.Width) * 0.5 + x), (float)((double)view4mxdep + y));
            }
            p3.Dispose();
            f3.Dispose();
            f3s.Dispose();
            v1.Dispose();
            v2.Dispose();
            v3.Dispose();
        }
		#endregion

		#region データインデックス
		/// <summary>
		/// 解析データ　読込み
		/// </summary>
		private void MenuRead3D_Click(object sender, System.EventArgs e)
		{
			// Read3DData fills these arrays: xyz with the cursor fractions and param with the six
			// view settings.
			int [] param = new int[6];
			float [] xyz = new float[3];
			int mm;
			String [] filenames = new String[3];

			// Only .r3d7 files are offered.
			openFile1.DefaultExt = "r3d7";
            openFile1.Filter = "3D_MAKER200 Winファイル(*.r3d7)|*.r3d7";
			if( openFile1.ShowDialog() == DialogResult.OK)
			{
				data3D.ClearData();
				pb3DViewA.Image = null;
				pb3DViewA.Refresh();
				pb3DViewB.Image = null;
				pb3DViewB.Refresh();
				pb2DViewX.Image = null;
				pb2DViewX.Refresh();
				pb2DViewY.Image = null;
				pb2DViewY.Refresh();
				pbAMode.Refresh();
				this.Text = "3D_MAKER200 Win";
				// A negative result stops here. The views stay cleared and the title has no file
				// name.
				if( data3D.Read3DData(openFile1.FileName,xyz,param,filenames) < 0)
					return;
				FileName = openFile1.FileName;
				// param follows Save3DData's argument order: top, width, raw sensitivity bar
				// (0..7), core size, reversal code, rotation code. The depth bars' maxima are first
				// fitted to the loaded depth and the stored window, as SetViewTopMax and
				// SetViewWidthMax give them.
				barViewTop.Maximum = data3D.GetMaxDepth() - param[1];
				barViewWidth.Maximum = data3D.GetMaxDepth() - param[0];
				barViewTop.Value = param[0];
				barViewWidth.Value = param[1];
				// The raw bar value is stored, so no shift by 2 is applied.
				barSens.Value = param[2];
				barCoreSize.Value = param[3];
				mm = param[4];
				// Reversal code 0 is none, 1 X and 2 Y, the same codes MenuSave3D writes.
				switch( mm)
				{
					case 0:
						MenuViewReverseNone.Checked = true;
						MenuViewReverseX.Checked = false;
						MenuViewReverseY.Checked = false;
						break;
					case 1:
						MenuViewReverseNone.Checked = false;
						MenuViewReverseX.Checked = true;
						MenuViewReverseY.Checked = false;
						break;
					case 2:
						MenuViewReverseNone.Checked = false;
						MenuViewReverseX.Checked = false;
						MenuViewReverseY.Checked = true;
						break;
				}
				// Rotation code 0 is none, 1 right, 2 left and 3 180.
				switch( param[5])
				{
					case 0:
						MenuViewRotateNone.Checked = true;
						MenuViewRotateRight.Checked = false;
						MenuViewRotateLeft.Checked = false;
						MenuViewRotate180.Checked = false;
						break;
					case 1:
						MenuViewRotateNone.Checked = false;
						MenuViewRotateRight.Checked = true;
						MenuViewRotateLeft.Checked = false;
						MenuViewRotate180.Checked = false;
						break;
					case 2:
						MenuViewRotateNone.Checked = false;
						MenuViewRotateRight.Checked = false;
						MenuViewRotateLeft.Checked = true;
						MenuViewRotate180.Checked = false;
						break;
					case 3:
						MenuViewRotateNone.Checked = false;
						MenuViewRotateRight.Checked = false;
						MenuViewRotateLeft.Checked = false;
						MenuViewRotate180.Checked = true;
						break;
				}
				// The cursor comes back as fractions, the form the mouse handlers use.
				curPosX = xyz[0];
				curPosY = xyz[1];
				curPosZ = xyz[2];
                tbViewTopText.Text = barViewTop.Value.ToString();
                tbViewWidthText.Text = barViewWidth.Value.ToString();
                tbSensText.Text = String.Format("{0:0;-0;0}",barSens.Value - 2);
                tbCoreSizeText.Text = barCoreSize.Value.ToString();
				// The Er range is set before the value so the value is checked against this data's
				// limits.
				barEr.Minimum = Convert.ToInt32(data3D.GetErMin() * 10);
				barEr.Maximum = Convert.ToInt32(data3D.GetErMax() * 10);
				tbErText.Text = String.Format("{0:0.0}",data3D.GetEr());	//小数点第２位以下を表示しない
				barEr.Value = Convert.ToInt32(data3D.GetEr() * 10);
				// Lays out for the restored rotation and draws the restored state.
				SetWindowSize();
				this.Text = "3D_MAKER200 Win  " + openFile1.FileName;
			}
		}
		/// <summary>
		/// 解析データ　保存
		/// </summary>
		private void MenuSave3D_Click(object sender, System.EventArgs e)
		{

			// The save is reached only when MenuFile_Click has enabled the item, which takes a
			// passing key check and loaded data.
			saveDialog1.DefaultExt = "r3d7";
			saveDialog1.Filter = "3D_MAKER200 Winファイル(*.r3d7)|*.r3d7";
			if( saveDialog1.ShowDialog() == DialogResult.OK)
			{
				int mode;
				int mm;
				// Encodes rotation as 0 to 3 and reversal as 0 to 2, the codes MenuRead3D_Click
				// decodes.
				if( MenuViewRotateRight.Checked)
				{
					mode = 1;
				}
				else if( MenuViewRotateLeft.Checked)
				{
					mode = 2;
				}
				else if( MenuViewRotate180.Checked)
				{
					mode = 3;
				}
				else
				{
					mode = 0;
				}
				if( MenuViewReverseX.Checked)
				{
					mm = 1;
				}
				else if( MenuViewReverseY.Checked)
				{
					mm = 2;
				}
				else
				{
					mm = 0;
				}
                String st;
                st = "";
                // Saves the cursor fractions and raw bar values, so loading brings back the same
                // view. The three text fields are saved empty.
                data3D.Save3DData(saveDialog1.FileName,(float)curPosX,(float)curPosY,(float)curPosZ,
                    barViewTop.Value,barViewWidth.Value,barSens.Value,barCoreSize.Value,mm,mode,st,st,st);
                MessageBox.Show(data3D.GetMessage("Saved"), "3D_MAKER200 Win",MessageBoxButtons.OK);
			}
		}
		#endregion

		#region メニューヘルプ
		/// <summary>
		/// バージョン情報ダイアログの表示
		/// </summary>
		private void MenuHelpInfo_Click(object sender, System.EventArgs e)
		{
			// The version shown comes from the assembly's product version.
			MessageBox.Show("3D_MAKER200 Win Ver." + Application.ProductVersion, "3D_MAKER200 Win Version Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// 取扱説明書の表示
		/// </summary>
		private void MenuHelpManual_Click(object sender, System.EventArgs e)
		{
            String str;
            str = Application.ExecutablePath;
            // The manual is looked for in the executable's folder.
            str = str.Substring(0, str.LastIndexOf(Path.DirectorySeparatorChar));
            string currentCultureName = Thread.CurrentThread.CurrentCulture.Name;
            // A ja-JP culture opens the Japanese PDF and any other culture the English one.
            if (currentCultureName.CompareTo("ja-JP") == 0)
			{
				str = str+"\\Manual_Jp.pdf";
			}
			else
			{
				str = str+"\\Manual_En.pdf";
			}
            // Process.Start opens the file with whatever program the system associates with it.
            Process.Start(str);
		}
		/// <summary>
		/// 簡易取扱説明書の表示
		/// </summary>
		private void MenuHelpManualS_Click(object sender, System.EventArgs e)
		{
            String str;
            str = Application.ExecutablePath;
            str = str.Substring(0, str.LastIndexOf(Path.DirectorySeparatorChar));
            string currentCultureName = Thread.CurrentThread.CurrentCulture.Name;
            if (currentCultureName.CompareTo("ja-JP") == 0)
			{
				str = str+"\\sManual_Jp.pdf";
			}
			else
			{
				str = str+"\\sManual_En.pdf";
			}
            Process.Start(str);
		}
		#endregion

		#region ファイルメニュー
		/// <summary>
		/// ファイルメニュー操作可能状態の設定
		/// </summary>
		private void MenuFile_Click(object sender, System.EventArgs e)
		{
            // Item states are worked out each time the File menu is clicked. Reading sections
            // needs a passing key check, and saving also needs loaded data.
            HKey cHKey = new HKey();
            int nKey = cHKey.KeyCheck();
            // On a negative result both items are disabled, whatever data is loaded.
            if (nKey < 0)
			{
				MenuFileRead2D.Enabled = false;
				MenuSave3D.Enabled = false;
			}
			else
			{
				MenuFileRead2D.Enabled = true;
				MenuSave3D.Enabled = false;
				// Save is enabled only once data exists, so there is always something to write.
				if( data3D != null && data3D.HasData() )
				{
					MenuSave3D.Enabled = true;
				}
			}
			IDisposable oDisp = cHKey as IDisposable;
			if (oDisp != null)
			{
				oDisp.Dispose();
			}

		}
		#endregion

		#region モードメニュー
		/// <summary>
		/// 解析モード　標準
		/// </summary>
		private void MenuModeNormal_Click(object sender, System.EventArgs e)
		{
			// Normal mode resets the window to the top: top maximum depth − 20, or half the depth
			// when that is negative, and width 20, or half the width maximum when that is below
			// 20.
			data3D.SetMode(0);
			MenuModeNormal.Checked = true;
			MenuModeSurface.Checked = false;
			barViewTop.Value = 0;
			tbViewTopText.Text = "0";
			// Example: depth 15 gives −5, so the top maximum becomes 7. The width maximum is 15,
			// which is under 20, so the width becomes 7.
			int dep = data3D.GetMaxDepth() - 20;
			if( dep < 0 )
			{
				dep = data3D.GetMaxDepth() / 2;
			}
			barViewTop.Maximum = dep;
			barViewWidth.Maximum = data3D.GetMaxDepth() - barViewTop.Value;
			// The width is set after its maximum, so the new value is within range.
			if( barViewWidth.Maximum < 20)
			{
				barViewWidth.Value = barViewWidth.Maximum / 2;
			}
			else
			{
				barViewWidth.Value = 20;
			}
			tbViewWidthText.Text = barViewWidth.Value.ToString();
			SetCurPos();
		}
		/// <summary>
		/// 解析モード　表層
		/// </summary>
		private void MenuModeSurface_Click(object sender, System.EventArgs e)
		{
			// Surface mode fixes the window at 0 to 3 cm. The bar maxima are not refitted here.
			data3D.SetMode(1);
			MenuModeNormal.Checked = false;
			MenuModeSurface.Checked = true;
			barViewTop.Value = 0;
			tbViewTopText.Text = "0";
			// The text boxes are set directly. Their TextChanged handlers parse the same values
			// back into the bars.
			barViewWidth.Value = 3;
			tbViewWidthText.Text = "3";
			SetCurPos();
		}
		/// <summary>
		/// モードメニュー操作可能状態の設定
		/// </summary>
		private void MenuMode_Click(object sender, System.EventArgs e)
		{
            // Both mode items are enabled or disabled by a fresh key check each time the menu is
            // opened.
            HKey cHKey = new HKey();
            int nKey = cHKey.KeyCheck();
            if (nKey < 0)
			{
				MenuModeNormal.Enabled = false;
				MenuModeSurface.Enabled = false;
			}
			else
			{
				MenuModeNormal.Enabled = true;
				MenuModeSurface.Enabled = true;
			}
			IDisposable oDisp = cHKey as IDisposable;
			if (oDisp != null)
			{
				oDisp.Dispose();
			}

		}
		#endregion

		#region 終了
		/// <summary>
		/// プログラム終了
		/// </summary>
		private void MenuQuit_Click(object sender, System.EventArgs e)
		{
			// Environment.Exit ends the process at once, so no FormClosing or FormClosed handlers
			// run.
			System.Environment.Exit(0);
		}
		#endregion

		#region おまけ
		/// <summary>
		/// The A-mode and cursor print options depend on the section strip. Unchecking BMode clears
		/// them as well.
		/// </summary>
		private void MenuImageSettingsBMode_Click(object sender, System.EventArgs e)
		{
			if( !this.MenuImageSettingsBMode.Checked )
			{
				this.MenuImageSettingsAMode.Checked = false;
				this.MenuImageSettingsCursol.Checked = false;
			}
		}

		/// <summary>
		/// Enables the two dependent options only while BMode is checked, and clears them when it
		/// is not.
		/// </summary>
		private void MenuImageSettings_Click(object sender, System.EventArgs e)
		{
			if( !this.MenuImageSettingsBMode.Checked )
			{
				this.MenuImageSettingsAMode.Checked = false;
                this.MenuImageSettingsAMode.Enabled = false;
                this.MenuImageSettingsCursol.Checked = false;
                this.MenuImageSettingsCursol.Enabled = false;
            }
            else
			{
				this.MenuImageSettingsAMode.Enabled = true;
                this.MenuImageSettingsCursol.Enabled = true;
            }
		}

		/// <summary>
		/// Repeats the update on hover, so the submenu is correct even before the item is clicked.
		/// </summary>
		private void MenuImageSettings_MouseEnter(object sender, System.EventArgs e)
		{
			MenuImageSettings_Click(sender,e);
        }
        #endregion

		/// <summary>
		/// Exports the loaded volume as a .vox file at the current raw sensitivity.
		/// </summary>
		private void MenuExportVox_Click(object sender, System.EventArgs e)
		{
            if (data3D.HasData())
            {
                String stsave;
                saveDialog1.DefaultExt = "vox";
				saveDialog1.Filter = "VOXファイル(*.vox)|*.vox";
				// The dialog suggests the loaded file's name with its extension changed to .vox.
				saveDialog1.FileName = Path.GetFileName(FileName);
				saveDialog1.FileName = Path.ChangeExtension(saveDialog1.FileName,"vox");
				if( saveDialog1.ShowDialog() == DialogResult.OK )
				{
					// The raw 0..7 bar value is passed, as for the images.
					data3D.SaveVox(saveDialog1.FileName,barSens.Value);
					stsave = saveDialog1.FileName + "\r\n\r\n" + "VOXファイルを保存しました";
                    MessageBox.Show(stsave, "3D_MAKER200 Win", MessageBoxButtons.OK);
				}
			}
        }
        /// <summary>
        /// 深さデータベース更新
        /// </summary>
        private void MenuDevelopMakeDepthTable_Click(object sender, System.EventArgs e)
		{
			// Runs data3D.MakeDepthTable with no arguments and shows no result.
			data3D.MakeDepthTable();
        }

        /// <summary>
        /// Development item: calls DevelopReadSTC three times with the sizes shown.
        /// </summary>
        private void readSTCToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			data3D.DevelopReadSTC(1024);
            data3D.DevelopReadSTC(512);
            data3D.DevelopReadSTC(143);
        }

        private void readSTC2ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			data3D.DevelopReadSTC2(512);
            data3D.DevelopReadSTC2(512);
            data3D.DevelopReadSTC2(143);
        }

        /// <summary>
        /// Development item: a single DevelopReadSTC call.
        /// </summary>
        private void sTCToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			data3D.DevelopReadSTC(1024);
		}

        /// <summary>
        /// Invoke runs the refresh on the UI thread and blocks the timer thread until it finishes.
        /// </summary>
        private void OnTimer(object obj, ElapsedEventArgs args)
        {
            this.Invoke(new UpdateBitmapADelegate(UpdateBitmapA));
        }
        /// <summary>
        /// A parameterless delegate type, so Invoke can take UpdateBitmapA.
        /// </summary>
        delegate void UpdateBitmapADelegate();
        /// <summary>
        /// Rebuilds only plan view A from the current bar values and migration flag, then repaints
        /// it.
        /// </summary>
        void UpdateBitmapA()
        {
            // Asks for the same window, from top to top + width, as SetCurPos does.
            Bitmap bmp = data3D.GetViewA(barViewTop.Value, barViewWidth.Value + barViewTop.Value, barSens.Value, MenuView2DMig.Checked);
            pb3DViewA.Image = bmp;
            pb3DViewA.Refresh();
        }

    }
}
