/*
 * Shows a title, a step line, a percent bar and a stop button for a long read. The int array
 * passed in belongs to the caller and is shared, so a click writes straight into it. The caller
 * sees the request only when it next reads element 0. SetMessage is what gives the click a chance
 * to be handled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Progress window of a section read. The stop button sets cancel[0] to 1; the reader checks it
/// between its steps.
/// </summary>
public class ProcMessage : System.Windows.Forms.Form
{
    private System.Windows.Forms.Label lblText;
    private System.Windows.Forms.Label lblMessage;
    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Button btnStop;
    private int[] cancel;

    public ProcMessage(int[] cancel, string title, string button)
    {
        InitializeComponent();
        this.cancel = cancel;
        this.Text = title;
        this.btnStop.Text = button;
    }

    private void InitializeComponent()
    {
        this.lblText = new System.Windows.Forms.Label();
        this.lblMessage = new System.Windows.Forms.Label();
        this.progressBar1 = new System.Windows.Forms.ProgressBar();
        this.btnStop = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // lblText
        // 
        this.lblText.Location = new System.Drawing.Point(12, 9);
        this.lblText.Name = "lblText";
        this.lblText.Size = new System.Drawing.Size(320, 20);
        this.lblText.TabIndex = 0;
        // 
        // lblMessage
        // 
        this.lblMessage.Location = new System.Drawing.Point(12, 34);
        this.lblMessage.Name = "lblMessage";
        this.lblMessage.Size = new System.Drawing.Size(320, 20);
        this.lblMessage.TabIndex = 1;
        // 
        // progressBar1
        // 
        this.progressBar1.Location = new System.Drawing.Point(12, 59);
        this.progressBar1.Name = "progressBar1";
        this.progressBar1.Size = new System.Drawing.Size(320, 20);
        this.progressBar1.TabIndex = 2;
        // 
        // btnStop
        // 
        this.btnStop.Location = new System.Drawing.Point(132, 88);
        this.btnStop.Name = "btnStop";
        this.btnStop.Size = new System.Drawing.Size(80, 26);
        this.btnStop.TabIndex = 3;
        this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
        // 
        // ProcMessage
        // 
        this.ClientSize = new System.Drawing.Size(344, 124);
        this.ControlBox = false;
        this.Controls.Add(this.lblText);
        this.Controls.Add(this.lblMessage);
        this.Controls.Add(this.progressBar1);
        this.Controls.Add(this.btnStop);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "ProcMessage";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.ResumeLayout(false);
    }

    public void SetlblText(string text)
    {
        this.lblText.Text = text;
    }

    /// <summary>
    /// Shows the step and its percent (0 to 100), then lets the window repaint and handle the
    /// stop button, since the read runs on this thread.
    /// </summary>
    public void SetMessage(string text, int percent)
    {
        this.lblMessage.Text = text;
        // ProgressBar keeps its default range of 0 to 100, so a percent outside it throws
        // ArgumentOutOfRangeException.
        this.progressBar1.Value = percent;
        this.Refresh();
        Application.DoEvents();
    }

    private void btnStop_Click(object sender, System.EventArgs e)
    {
        // Only ever set here; nothing in this window clears it back to 0.
        this.cancel[0] = 1;
    }
}
