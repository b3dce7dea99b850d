namespace VSS_Setup
{
    partial class Setup
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tB_DIR = new System.Windows.Forms.TextBox();
            this.bt_Open = new System.Windows.Forms.Button();
            this.bt_EXIT = new System.Windows.Forms.Button();
            this.bt_Install = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.bt_Uninsatall = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tB_DIR
            // 
            this.tB_DIR.Location = new System.Drawing.Point(12, 46);
            this.tB_DIR.Name = "tB_DIR";
            this.tB_DIR.ReadOnly = true;
            this.tB_DIR.Size = new System.Drawing.Size(634, 20);
            this.tB_DIR.TabIndex = 1;
            // 
            // bt_Open
            // 
            this.bt_Open.Location = new System.Drawing.Point(652, 44);
            this.bt_Open.Name = "bt_Open";
            this.bt_Open.Size = new System.Drawing.Size(51, 23);
            this.bt_Open.TabIndex = 2;
            this.bt_Open.Text = "Open";
            this.bt_Open.UseVisualStyleBackColor = true;
            this.bt_Open.Click += new System.EventHandler(this.bt_Open_Click);
            // 
            // bt_EXIT
            // 
            this.bt_EXIT.Location = new System.Drawing.Point(251, 81);
            this.bt_EXIT.Name = "bt_EXIT";
            this.bt_EXIT.Size = new System.Drawing.Size(75, 34);
            this.bt_EXIT.TabIndex = 3;
            this.bt_EXIT.Text = "Exit";
            this.bt_EXIT.UseVisualStyleBackColor = true;
            this.bt_EXIT.Click += new System.EventHandler(this.bt_EXIT_Click);
            // 
            // bt_Install
            // 
            this.bt_Install.Location = new System.Drawing.Point(364, 81);
            this.bt_Install.Name = "bt_Install";
            this.bt_Install.Size = new System.Drawing.Size(75, 34);
            this.bt_Install.TabIndex = 4;
            this.bt_Install.Text = "Install";
            this.bt_Install.UseVisualStyleBackColor = true;
            this.bt_Install.Click += new System.EventHandler(this.bt_Install_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(206, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(249, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "CoSpace Robot Studio Folder";
            // 
            // timer1
            // 
            this.timer1.Interval = 32;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // bt_Uninsatall
            // 
            this.bt_Uninsatall.Location = new System.Drawing.Point(628, 81);
            this.bt_Uninsatall.Name = "bt_Uninsatall";
            this.bt_Uninsatall.Size = new System.Drawing.Size(75, 34);
            this.bt_Uninsatall.TabIndex = 5;
            this.bt_Uninsatall.Text = "Uninstall";
            this.bt_Uninsatall.UseVisualStyleBackColor = true;
            this.bt_Uninsatall.Visible = false;
            this.bt_Uninsatall.Click += new System.EventHandler(this.bt_Uninsatall_Click);
            // 
            // Setup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(706, 137);
            this.ControlBox = false;
            this.Controls.Add(this.bt_Uninsatall);
            this.Controls.Add(this.bt_Install);
            this.Controls.Add(this.bt_EXIT);
            this.Controls.Add(this.bt_Open);
            this.Controls.Add(this.tB_DIR);
            this.Controls.Add(this.label2);
            this.Name = "Setup";
            this.Text = "CoSpace Robot Installer";
            this.Load += new System.EventHandler(this.Setup_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox tB_DIR;
        private System.Windows.Forms.Button bt_Open;
        private System.Windows.Forms.Button bt_EXIT;
        private System.Windows.Forms.Button bt_Install;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button bt_Uninsatall;
    }
}
