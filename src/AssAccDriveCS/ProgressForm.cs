/*
 * Shows a modeless progress dialog with a header label, a progress bar and a count label, and
 * turns any close attempt made while it is shown into an abort request instead of a close. Show
 * clears the abort flag and marks the dialog as shown. While it is shown, FormClosing cancels
 * every close and sets the abort flag, which is exposed through IsAborting. Only this class's own
 * Close clears the shown flag first, so only that call really closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace AssAccDriveCS
{
	/// <summary>
	/// Progress_Window の概要の説明です。
	/// </summary>
	public class ProgressForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ProgressBar progressBar1;


		private System.Windows.Forms.Label HeadComment;
		/// <summary>
		/// Set only by Abort, when a close is attempted while shown, and reset to false by each
		/// Show.
		/// </summary>
		private bool bAborting;
		/// <summary>
		/// True from Show until this class's Close; while true, FormClosing cancels the close.
		/// </summary>
		private bool bShowing;
		private System.Windows.Forms.Label StringCount;

		protected override void Dispose( bool disposing )
		{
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
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.HeadComment = new System.Windows.Forms.Label();
            this.StringCount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 41);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(224, 29);
            this.progressBar1.TabIndex = 0;
            // 
            // HeadComment
            // 
            this.HeadComment.AutoSize = true;
            this.HeadComment.Location = new System.Drawing.Point(104, 15);
            this.HeadComment.Name = "HeadComment";
            this.HeadComment.Size = new System.Drawing.Size(41, 12);
            this.HeadComment.TabIndex = 1;
            this.HeadComment.Text = "更新中";
            this.HeadComment.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StringCount
            // 
            this.StringCount.AutoSize = true;
            this.StringCount.Location = new System.Drawing.Point(97, 86);
            this.StringCount.Name = "StringCount";
            this.StringCount.Size = new System.Drawing.Size(55, 12);
            this.StringCount.TabIndex = 2;
            this.StringCount.Text = "100 / 100";
            this.StringCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(248, 108);
            this.ControlBox = false;
            this.Controls.Add(this.StringCount);
            this.Controls.Add(this.HeadComment);
            this.Controls.Add(this.progressBar1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.ProgressForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		public bool IsShowing
		{
			get { return bShowing; }
		}

		public bool IsAborting
		{
			get { return bAborting; }
		}
		public string Comment
		{
			set { HeadComment.Text = value; }
		}
		public string stringCount
		{
			set { StringCount.Text = value; }
		}
		public int ProgressValue
		{
			// ProgressBar throws ArgumentOutOfRangeException for a value outside Minimum..Maximum,
			// so set the range before the value.
			set { progressBar1.Value = value; }
		}
		public int ProgressMax
		{
			set { progressBar1.Maximum = value; }
		}
		public int ProgressMin
		{
			set { progressBar1.Minimum = value; }
		}
		public int ProgressStep
		{
			set { progressBar1.Step = value; }
		}
		public ProgressForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// このフォームを表示するとき、このプログレスダイアログを
		/// アボートすることができるようにします。
		/// </summary>
		new public void Show(IWin32Window owner)
		{
			bAborting = false;
			bShowing = true;
			base.Show(owner);
		}

		/// <summary>
		/// プログレスダイアログを表示します。
		/// </summary>
		new public void Show()
		{
			bAborting = false;
			bShowing = true;
			base.Show();
		}

		/// <summary>
		/// プログレスダイアログを閉じます。
		/// Form.Close() を隠しているので、ここで閉じきる
		/// ようにしてください。
		/// </summary>
		new public void Close()
		{
			//  ここで、ダイアログを完全に閉じきります。
			bShowing = false;
			// The flag is cleared before base.Close so that FormClosing lets this close through
			// instead of cancelling it.
			base.Close();
		}

		/// <summary>
		/// このプログレスダイアログを、"アボート" されたと見なします。
		/// </summary>
		private void Abort()
		{
			bAborting = true;
			DialogResult = DialogResult.Abort;
		}

		public void PerformStep()
		{
			// Advances by Step without passing Maximum; for example Min 0, Max 100, Step 10
			// reaches 100 after ten calls. The Update calls then repaint at once, so progress
			// shows even while the UI thread is busy in a long loop.
			progressBar1.PerformStep();
			HeadComment.Update();
			StringCount.Update();
			Invalidate();
			//  再描画を強制
			Update();
		}

		private void ProgressForm_Load(object sender, System.EventArgs e)
		{
			Update();
		}

		private void ProgressForm_FormClosing(object sender,
			FormClosingEventArgs e)
		{
			if (bShowing)   //  ダイアログが表示状態の場合
			{
				//  とりあえずアボートします
				Abort();
				//  でも、ダイアログは閉じずに表示状態のままにしておきます
				e.Cancel = true;
				return;
			}
			//  ダイアログが非表示状態の場合は、そのまま閉じます
			e.Cancel = false;
		}
	}
}
