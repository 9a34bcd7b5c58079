/*
 * Shows the text from HaltOption.WriteUsage in a read-only, unwrapped monospace box, with one
 * Close button that acts as both accept and cancel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Smdn.Applications.SimpleHalt {
  /// <summary>コマンドラインオプションの一覧を表示するダイアログ</summary>
  public class UsageDialog : Form {
    public UsageDialog()
    {
      InitializeComponent();

      // The usage is written once, at construction, into a StringWriter whose whole text fills the
      // box.
      using (var writer = new StringWriter()) {
        HaltOption.WriteUsage(writer);

        textBoxUsage.Text = writer.ToString();
      }
    }

    #region Windows Form Designer generated code
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.textBoxUsage = new System.Windows.Forms.TextBox();
      this.buttonClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // textBoxUsage
      // 
      this.textBoxUsage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      // WriteUsage lines its columns up by Shift_JIS bytes, so a fixed-width font is used.
      this.textBoxUsage.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
      this.textBoxUsage.Location = new System.Drawing.Point(12, 12);
      this.textBoxUsage.Multiline = true;
      this.textBoxUsage.Name = "textBoxUsage";
      this.textBoxUsage.ReadOnly = true;
      this.textBoxUsage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.textBoxUsage.Size = new System.Drawing.Size(600, 400);
      this.textBoxUsage.TabIndex = 0;
      this.textBoxUsage.WordWrap = false;
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonClose.Location = new System.Drawing.Point(537, 418);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(75, 23);
      this.buttonClose.TabIndex = 1;
      this.buttonClose.Text = "閉じる";
      this.buttonClose.UseVisualStyleBackColor = true;
      // 
      // UsageDialog
      // 
      this.AcceptButton = this.buttonClose;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonClose;
      this.ClientSize = new System.Drawing.Size(624, 453);
      this.Controls.Add(this.textBoxUsage);
      this.Controls.Add(this.buttonClose);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "UsageDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "コマンドラインオプション";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.TextBox textBoxUsage;
    private System.Windows.Forms.Button buttonClose;
    #endregion
  }
}
