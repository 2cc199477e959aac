/*
 * A modal settings dialog that gathers three measurement counts, two analysis choices and
 * subtraction settings, and leaves them in public fields for the caller to read. The caller is
 * expected to call SetParam before showing the form, so that the track bars, their value labels
 * and the fields start in agreement. Each track bar is changed by dragging or by its pair of step
 * buttons, and every path writes the new value to both the field and the label. On load the start
 * and cancel buttons are given dialog results, so ShowDialog returns OK or Cancel and the form
 * closes itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Radar3D_Light
{
	/// <summary>
	/// SetDataInfo の概要の説明です。
	/// </summary>
	public class SetDataInfo : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.GroupBox gbox;
		private System.Windows.Forms.RadioButton ErOption2;
		private System.Windows.Forms.RadioButton ErOption1;
		private System.Windows.Forms.Label tbD;
		private System.Windows.Forms.TrackBar barD;
		private System.Windows.Forms.Label lbD;
		private System.Windows.Forms.TrackBar barH;
		private System.Windows.Forms.Label tbH;
		private System.Windows.Forms.Label lbH;
		private System.Windows.Forms.Label tbV;
		private System.Windows.Forms.TrackBar barV;
		private System.Windows.Forms.Label lbV;
        private System.Windows.Forms.GroupBox gbox2;
        private System.Windows.Forms.RadioButton ModeOption2;
        private System.Windows.Forms.RadioButton ModeOption1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonSubTractFileReference;
        private System.Windows.Forms.TextBox textBoxSubtractFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxSubtractLine;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// These three fields hold the values of barV, barH and barD. The caller reads them after
		/// the dialog returns; they stay 0 until SetParam or user input sets them.
		/// </summary>
		public int VCount;
		public int HCount;
		public int Pitch;
        /// <summary>
        /// Mode is 0 while ErOption1 is checked and 1 otherwise; Mode2 follows ModeOption1 in the
        /// same way.
        /// </summary>
        public int Mode;
        public int Mode2;
        /// <summary>
        /// SubtractFile changes only through the file picker; SubtractLine changes only in SetParam
        /// and when the start button is clicked.
        /// </summary>
        public string SubtractFile;
        public double SubtractLine;

		public SetDataInfo()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
            this.VCount = 0;
			InitializeComponent();
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成のコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetDataInfo));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.gbox = new System.Windows.Forms.GroupBox();
            this.ErOption2 = new System.Windows.Forms.RadioButton();
            this.ErOption1 = new System.Windows.Forms.RadioButton();
            this.tbD = new System.Windows.Forms.Label();
            this.barD = new System.Windows.Forms.TrackBar();
            this.lbD = new System.Windows.Forms.Label();
            this.barH = new System.Windows.Forms.TrackBar();
            this.tbH = new System.Windows.Forms.Label();
            this.lbH = new System.Windows.Forms.Label();
            this.tbV = new System.Windows.Forms.Label();
            this.barV = new System.Windows.Forms.TrackBar();
            this.lbV = new System.Windows.Forms.Label();
            this.gbox2 = new System.Windows.Forms.GroupBox();
            this.ModeOption2 = new System.Windows.Forms.RadioButton();
            this.ModeOption1 = new System.Windows.Forms.RadioButton();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxSubtractLine = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonSubTractFileReference = new System.Windows.Forms.Button();
            this.textBoxSubtractFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.gbox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barH)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barV)).BeginInit();
            this.gbox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(208, 572);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 40);
            this.btnCancel.TabIndex = 49;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnRead
            // 
            this.btnRead.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnRead.Location = new System.Drawing.Point(61, 572);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(100, 40);
            this.btnRead.TabIndex = 48;
            this.btnRead.Text = "開始";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // gbox
            // 
            this.gbox.Controls.Add(this.ErOption2);
            this.gbox.Controls.Add(this.ErOption1);
            this.gbox.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.gbox.Location = new System.Drawing.Point(15, 219);
            this.gbox.Name = "gbox";
            this.gbox.Size = new System.Drawing.Size(349, 103);
            this.gbox.TabIndex = 47;
            this.gbox.TabStop = false;
            this.gbox.Text = "解析オプション";
            // 
            // ErOption2
            // 
            this.ErOption2.AutoSize = true;
            this.ErOption2.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.ErOption2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ErOption2.Location = new System.Drawing.Point(19, 64);
            this.ErOption2.Name = "ErOption2";
            this.ErOption2.Size = new System.Drawing.Size(134, 20);
            this.ErOption2.TabIndex = 1;
            this.ErOption2.TabStop = true;
            this.ErOption2.Text = "比誘電率を解析";
            this.ErOption2.UseVisualStyleBackColor = true;
            // 
            // ErOption1
            // 
            this.ErOption1.AutoSize = true;
            this.ErOption1.Checked = true;
            this.ErOption1.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.ErOption1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ErOption1.Location = new System.Drawing.Point(19, 31);
            this.ErOption1.Name = "ErOption1";
            this.ErOption1.Size = new System.Drawing.Size(196, 20);
            this.ErOption1.TabIndex = 0;
            this.ErOption1.TabStop = true;
            this.ErOption1.Text = "設定済み比誘電率を使用";
            this.ErOption1.UseVisualStyleBackColor = true;
            this.ErOption1.CheckedChanged += new System.EventHandler(this.ErOption1_CheckedChanged);
            // 
            // tbD
            // 
            this.tbD.BackColor = System.Drawing.Color.White;
            this.tbD.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbD.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.tbD.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tbD.Location = new System.Drawing.Point(314, 145);
            this.tbD.Name = "tbD";
            this.tbD.Size = new System.Drawing.Size(50, 20);
            this.tbD.TabIndex = 46;
            this.tbD.Text = "5";
            this.tbD.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // barD
            // 
            this.barD.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.barD.LargeChange = 1;
            this.barD.Location = new System.Drawing.Point(20, 168);
            this.barD.Maximum = 30;
            this.barD.Minimum = 1;
            this.barD.Name = "barD";
            this.barD.Size = new System.Drawing.Size(335, 45);
            this.barD.TabIndex = 45;
            this.barD.Value = 5;
            this.barD.Scroll += new System.EventHandler(this.barD_Scroll);
            // 
            // lbD
            // 
            this.lbD.AutoSize = true;
            this.lbD.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.lbD.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbD.Location = new System.Drawing.Point(12, 147);
            this.lbD.Name = "lbD";
            this.lbD.Size = new System.Drawing.Size(110, 16);
            this.lbD.TabIndex = 44;
            this.lbD.Text = "測定間隔(cm)";
            // 
            // barH
            // 
            this.barH.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.barH.LargeChange = 1;
            this.barH.Location = new System.Drawing.Point(20, 99);
            this.barH.Maximum = 61;
            this.barH.Name = "barH";
            this.barH.Size = new System.Drawing.Size(335, 45);
            this.barH.TabIndex = 43;
            this.barH.Value = 11;
            this.barH.Scroll += new System.EventHandler(this.barH_Scroll);
            // 
            // tbH
            // 
            this.tbH.BackColor = System.Drawing.Color.White;
            this.tbH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbH.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.tbH.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tbH.Location = new System.Drawing.Point(314, 76);
            this.tbH.Name = "tbH";
            this.tbH.Size = new System.Drawing.Size(50, 20);
            this.tbH.TabIndex = 42;
            this.tbH.Text = "11";
            this.tbH.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbH
            // 
            this.lbH.AutoSize = true;
            this.lbH.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.lbH.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbH.Location = new System.Drawing.Point(12, 78);
            this.lbH.Name = "lbH";
            this.lbH.Size = new System.Drawing.Size(145, 16);
            this.lbH.TabIndex = 41;
            this.lbH.Text = "測定本数（横方向）";
            // 
            // tbV
            // 
            this.tbV.BackColor = System.Drawing.Color.White;
            this.tbV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbV.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.tbV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tbV.Location = new System.Drawing.Point(314, 7);
            this.tbV.Name = "tbV";
            this.tbV.Size = new System.Drawing.Size(50, 20);
            this.tbV.TabIndex = 40;
            this.tbV.Text = "11";
            this.tbV.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // barV
            // 
            this.barV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.barV.LargeChange = 1;
            this.barV.Location = new System.Drawing.Point(20, 30);
            this.barV.Maximum = 61;
            this.barV.Name = "barV";
            this.barV.Size = new System.Drawing.Size(335, 45);
            this.barV.TabIndex = 39;
            this.barV.Value = 11;
            this.barV.Scroll += new System.EventHandler(this.barV_Scroll);
            // 
            // lbV
            // 
            this.lbV.AutoSize = true;
            this.lbV.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.lbV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbV.Location = new System.Drawing.Point(12, 9);
            this.lbV.Name = "lbV";
            this.lbV.Size = new System.Drawing.Size(145, 16);
            this.lbV.TabIndex = 38;
            this.lbV.Text = "測定本数（縦方向）";
            // 
            // gbox2
            // 
            this.gbox2.Controls.Add(this.ModeOption2);
            this.gbox2.Controls.Add(this.ModeOption1);
            this.gbox2.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold);
            this.gbox2.Location = new System.Drawing.Point(14, 330);
            this.gbox2.Name = "gbox2";
            this.gbox2.Size = new System.Drawing.Size(349, 103);
            this.gbox2.TabIndex = 50;
            this.gbox2.TabStop = false;
            this.gbox2.Text = "解析モード";
            // 
            // ModeOption2
            // 
            this.ModeOption2.AutoSize = true;
            this.ModeOption2.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.ModeOption2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ModeOption2.Location = new System.Drawing.Point(19, 64);
            this.ModeOption2.Name = "ModeOption2";
            this.ModeOption2.Size = new System.Drawing.Size(127, 20);
            this.ModeOption2.TabIndex = 1;
            this.ModeOption2.TabStop = true;
            this.ModeOption2.Text = "表層解析モード";
            this.ModeOption2.UseVisualStyleBackColor = true;
            // 
            // ModeOption1
            // 
            this.ModeOption1.AutoSize = true;
            this.ModeOption1.Checked = true;
            this.ModeOption1.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.ModeOption1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ModeOption1.Location = new System.Drawing.Point(19, 31);
            this.ModeOption1.Name = "ModeOption1";
            this.ModeOption1.Size = new System.Drawing.Size(127, 20);
            this.ModeOption1.TabIndex = 0;
            this.ModeOption1.TabStop = true;
            this.ModeOption1.Text = "標準解析モード";
            this.ModeOption1.UseVisualStyleBackColor = true;
            this.ModeOption1.CheckedChanged += new System.EventHandler(this.ModeOption1_CheckedChanged);
            // 
            // button2
            // 
            this.button2.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
            this.button2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button2.Location = new System.Drawing.Point(349, 30);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(15, 25);
            this.button2.TabIndex = 52;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button1.Location = new System.Drawing.Point(11, 30);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(15, 25);
            this.button1.TabIndex = 51;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button4
            // 
            this.button4.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
            this.button4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button4.Location = new System.Drawing.Point(349, 99);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(15, 25);
            this.button4.TabIndex = 54;
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
            this.button3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button3.Location = new System.Drawing.Point(11, 99);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(15, 25);
            this.button3.TabIndex = 53;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button6
            // 
            this.button6.Image = ((System.Drawing.Image)(resources.GetObject("button6.Image")));
            this.button6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button6.Location = new System.Drawing.Point(349, 168);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(15, 25);
            this.button6.TabIndex = 56;
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button5
            // 
            this.button5.Image = ((System.Drawing.Image)(resources.GetObject("button5.Image")));
            this.button5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button5.Location = new System.Drawing.Point(11, 168);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(15, 25);
            this.button5.TabIndex = 55;
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.textBoxSubtractLine);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.buttonSubTractFileReference);
            this.groupBox1.Controls.Add(this.textBoxSubtractFile);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.groupBox1.Location = new System.Drawing.Point(15, 439);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(348, 108);
            this.groupBox1.TabIndex = 57;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "減算処理設定";
            this.groupBox1.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label3.Location = new System.Drawing.Point(260, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(23, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "mm";
            // 
            // textBoxSubtractLine
            // 
            this.textBoxSubtractLine.Location = new System.Drawing.Point(154, 72);
            this.textBoxSubtractLine.Name = "textBoxSubtractLine";
            this.textBoxSubtractLine.Size = new System.Drawing.Size(100, 23);
            this.textBoxSubtractLine.TabIndex = 4;
            this.textBoxSubtractLine.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(17, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(131, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "減算処理に使用するライン";
            // 
            // buttonSubTractFileReference
            // 
            this.buttonSubTractFileReference.Location = new System.Drawing.Point(299, 30);
            this.buttonSubTractFileReference.Name = "buttonSubTractFileReference";
            this.buttonSubTractFileReference.Size = new System.Drawing.Size(29, 23);
            this.buttonSubTractFileReference.TabIndex = 2;
            this.buttonSubTractFileReference.Text = "...";
            this.buttonSubTractFileReference.UseVisualStyleBackColor = true;
            this.buttonSubTractFileReference.Click += new System.EventHandler(this.buttonSubTractFileReference_Click);
            // 
            // textBoxSubtractFile
            // 
            this.textBoxSubtractFile.Enabled = false;
            this.textBoxSubtractFile.Location = new System.Drawing.Point(74, 32);
            this.textBoxSubtractFile.Name = "textBoxSubtractFile";
            this.textBoxSubtractFile.Size = new System.Drawing.Size(219, 23);
            this.textBoxSubtractFile.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(17, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "ファイル名";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // SetDataInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(371, 624);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.gbox2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.gbox);
            this.Controls.Add(this.tbD);
            this.Controls.Add(this.barD);
            this.Controls.Add(this.lbD);
            this.Controls.Add(this.barH);
            this.Controls.Add(this.tbH);
            this.Controls.Add(this.lbH);
            this.Controls.Add(this.tbV);
            this.Controls.Add(this.barV);
            this.Controls.Add(this.lbV);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SetDataInfo";
            this.Text = "解析設定";
            this.Load += new System.EventHandler(this.SetDataInfo_Load);
            this.gbox.ResumeLayout(false);
            this.gbox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barH)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barV)).EndInit();
            this.gbox2.ResumeLayout(false);
            this.gbox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
        /// <summary>
        /// Takes the values into the fields, then copies them onto the bars and labels. A TrackBar
        /// throws ArgumentOutOfRangeException for a value outside its range: 0 to 61 for V and H, 1
        /// to 30 for D. Only the fields are reset for Mode and Mode2; the radio buttons are left as
        /// they are.
        /// </summary>
        public void SetParam(int V, int H, int D)
        {
            // DATA BACKUP
            this.VCount = V;
            this.HCount = H;
            this.Pitch = D;
            // NEW DATA SET
            this.barV.Value = V;
            this.barH.Value = this.HCount;
            this.barD.Value = this.Pitch;
            this.tbV.Text = this.VCount.ToString();
            this.tbH.Text = this.HCount.ToString();
            this.tbD.Text = this.Pitch.ToString();
            this.Mode = 0;
            this.Mode2 = 0;
            this.SubtractFile = "";
            this.SubtractLine = 2.5;
            // This seeds the text box with "2.5", so btnRead_Click has a number to parse even
            // though the subtraction group starts hidden.
            this.textBoxSubtractLine.Text = this.SubtractLine.ToString();
        }

        /// <summary>
        /// Runs when the user drags the bar, and copies the bar's value into the field and the
        /// label.
        /// </summary>
        private void barV_Scroll(object sender,System.EventArgs e)
        {
            this.VCount = this.barV.Value;
            this.tbV.Text = this.VCount.ToString();
        }

        /// <summary>
        /// Setting Value from code does not raise Scroll, so this handler updates the field and the
        /// label itself. For example, with barV at 11 a click gives 10 and label "10"; at the
        /// minimum of 0 nothing happens.
        /// </summary>
        private void button1_Click(object sender,System.EventArgs e)
        {
            if (this.barV.Value > this.barV.Minimum)
            {
                this.barV.Value -= 1;
                this.VCount = this.barV.Value;
                this.tbV.Text = this.VCount.ToString();
            }
        }

        private void button2_Click(object sender,System.EventArgs e)
        {
            if (this.barV.Value < this.barV.Maximum)
            {
                this.barV.Value += 1;
                this.VCount = this.barV.Value;
                this.tbV.Text = this.VCount.ToString();
            }
        }

        private void barH_Scroll(object sender,System.EventArgs e)
        {
            this.HCount = this.barH.Value;
            this.tbH.Text = this.HCount.ToString();
        }

        private void button3_Click(object sender,System.EventArgs e)
        {
            if (this.barH.Value > this.barH.Minimum)
            {
                this.barH.Value -= 1;
                this.HCount = this.barH.Value;
                this.tbH.Text = this.HCount.ToString();
            }
        }

        private void button4_Click(object sender,System.EventArgs e)
        {
            if (this.barH.Value < this.barH.Maximum)
            {
                this.barH.Value += 1;
                this.HCount = this.barH.Value;
                this.tbH.Text = this.HCount.ToString();
            }
        }

        private void barD_Scroll(object sender,System.EventArgs e)
        {
            this.Pitch = this.barD.Value;
            this.tbD.Text = this.Pitch.ToString();
        }

        /// <summary>
        /// barD's minimum is 1, so the pitch can never be stepped down to 0.
        /// </summary>
        private void button5_Click(object sender,System.EventArgs e)
        {
            if (this.barD.Value > this.barD.Minimum)
            {
                this.barD.Value -= 1;
                this.Pitch = this.barD.Value;
                this.tbD.Text = this.Pitch.ToString();
            }
        }

        private void button6_Click(object sender,System.EventArgs e)
        {
            if (this.barD.Value < this.barD.Maximum)
            {
                this.barD.Value += 1;
                this.Pitch = this.barD.Value;
                this.tbD.Text = this.Pitch.ToString();
            }
        }

        /// <summary>
        /// Only ErOption1 is wired. Both options share gbox, so choosing ErOption2 unchecks
        /// ErOption1, raises this event and sets Mode to 1.
        /// </summary>
        private void ErOption1_CheckedChanged(object sender,EventArgs e)
        {
            if (this.ErOption1.Checked)
            {
                this.Mode = 0;
            }
            else
            {
                this.Mode = 1;
            }
        }

        private void ModeOption1_CheckedChanged(object sender,EventArgs e)
        {
            if (this.ModeOption1.Checked)
            {
                this.Mode2 = 0;
            }
            else
            {
                this.Mode2 = 1;
            }
        }

        private void SetDataInfo_Load(object sender,EventArgs e)
        {
            this.btnRead.DialogResult = DialogResult.OK;
            this.btnCancel.DialogResult = DialogResult.Cancel;
        }

        private void buttonSubTractFileReference_Click(object sender, System.EventArgs e)
        {
            string fileStr;
            // The default extension, filter and file name are cleared so the dialog opens with no
            // filter and no preset name.
            this.openFileDialog1.DefaultExt = "";
            this.openFileDialog1.Filter = "";
            this.openFileDialog1.FileName = "";
            // Any result other than Cancel is taken as a choice, and the path is then shown in the
            // disabled text box.
            if (this.openFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                if(this.openFileDialog1.FileName != null)
                {
                    fileStr = this.openFileDialog1.FileName;
                    this.SubtractFile = fileStr;
                    this.textBoxSubtractFile.Text = fileStr;
                }
            }
        }

        private void btnRead_Click(object sender,System.EventArgs e)
        {
            // SUBTRACT
            this.SubtractLine = double.Parse(this.textBoxSubtractLine.Text);
        }
	}
}
