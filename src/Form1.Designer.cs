namespace Installer
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.label_heading = new System.Windows.Forms.Label();
			this.progress_install = new System.Windows.Forms.ProgressBar();
			this.button_install = new System.Windows.Forms.Button();
			this.combo_languages = new System.Windows.Forms.ComboBox();
			this.picture_splash = new System.Windows.Forms.PictureBox();
			this.label_feedback = new System.Windows.Forms.Label();
			this.button_play = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.picture_splash)).BeginInit();
			this.SuspendLayout();
			// 
			// label_heading
			// 
			this.label_heading.Location = new System.Drawing.Point(12, 9);
			this.label_heading.Name = "label_heading";
			this.label_heading.Size = new System.Drawing.Size(431, 23);
			this.label_heading.TabIndex = 1;
			this.label_heading.Text = "Install";
			this.label_heading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// progress_install
			// 
			this.progress_install.Location = new System.Drawing.Point(12, 303);
			this.progress_install.Name = "progress_install";
			this.progress_install.Size = new System.Drawing.Size(431, 15);
			this.progress_install.TabIndex = 2;
			// 
			// button_install
			// 
			this.button_install.Location = new System.Drawing.Point(307, 371);
			this.button_install.Name = "button_install";
			this.button_install.Size = new System.Drawing.Size(136, 23);
			this.button_install.TabIndex = 3;
			this.button_install.Text = "Install";
			this.button_install.UseVisualStyleBackColor = true;
			this.button_install.Click += new System.EventHandler(this.button_install_Click);
			// 
			// combo_languages
			// 
			this.combo_languages.FormattingEnabled = true;
			this.combo_languages.Location = new System.Drawing.Point(15, 372);
			this.combo_languages.Name = "combo_languages";
			this.combo_languages.Size = new System.Drawing.Size(136, 21);
			this.combo_languages.TabIndex = 4;
			this.combo_languages.SelectedIndexChanged += new System.EventHandler(this.combo_languages_SelectedIndexChanged);
			// 
			// picture_splash
			// 
			this.picture_splash.Image = global::Installer.Properties.Resources.splash;
			this.picture_splash.Location = new System.Drawing.Point(0, 40);
			this.picture_splash.Name = "picture_splash";
			this.picture_splash.Size = new System.Drawing.Size(455, 256);
			this.picture_splash.TabIndex = 5;
			this.picture_splash.TabStop = false;
			// 
			// label_feedback
			// 
			this.label_feedback.Location = new System.Drawing.Point(12, 326);
			this.label_feedback.Name = "label_feedback";
			this.label_feedback.Size = new System.Drawing.Size(431, 38);
			this.label_feedback.TabIndex = 6;
			// 
			// button_play
			// 
			this.button_play.Location = new System.Drawing.Point(165, 371);
			this.button_play.Name = "button_play";
			this.button_play.Size = new System.Drawing.Size(136, 23);
			this.button_play.TabIndex = 7;
			this.button_play.Text = "Play";
			this.button_play.UseVisualStyleBackColor = true;
			this.button_play.Click += new System.EventHandler(this.button_play_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(455, 406);
			this.Controls.Add(this.button_play);
			this.Controls.Add(this.label_feedback);
			this.Controls.Add(this.picture_splash);
			this.Controls.Add(this.combo_languages);
			this.Controls.Add(this.button_install);
			this.Controls.Add(this.progress_install);
			this.Controls.Add(this.label_heading);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "Installer";
			((System.ComponentModel.ISupportInitialize)(this.picture_splash)).EndInit();
			this.ResumeLayout(false);

		}

        #endregion

        private System.Windows.Forms.Label label_heading;
        private System.Windows.Forms.ProgressBar progress_install;
        private System.Windows.Forms.Button button_install;
        private System.Windows.Forms.ComboBox combo_languages;
        private System.Windows.Forms.PictureBox picture_splash;
        private System.Windows.Forms.Label label_feedback;
		private System.Windows.Forms.Button button_play;
    }
}
