/*
 * Shows a small dialog for choosing the iteration count of the thinning filter, and writes the
 * choice straight into the caller's filtersettings through a pointer. The scroll bar runs from 0
 * to 40: 0 selects the skeleton mode, and any other value caps the number of thinning passes.
 * After the form closes, the caller reads FilterCancelled, which stays true unless Apply was
 * clicked. A change on the bar reaches the settings at once, before Apply or Cancel is chosen.
 */
using FilterSpace;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FilterTemplate
{
    public class SettingsForm : Form
    {
        /// <summary>
        /// Not owned by the form; it must stay valid while the form is open, because the Scroll
        /// handler writes through it.
        /// </summary>
        public unsafe filtersettings* FilterSetting;
        /// <summary>
        /// True from construction on; only ButtonApply_Click clears it.
        /// </summary>
        public bool FilterCancelled;
        public bool MouseButtonDown;
        /// <summary>
        /// While true, HScrollBarIterations_Scroll does nothing, so building the form cannot touch
        /// FilterSetting or the label.
        /// </summary>
        public bool init;

        private HScrollBar HScrollBarIterations;
        private Button ButtonApply;
        private Button ButtonCancel;
        private Label LabelIterations;
        private Label LabelInfo;
        private IContainer components;

        public unsafe SettingsForm(filtersettings* fs)
        {
            bool success = false;
            try
            {
                init = true;
                InitializeComponent();

                FilterSetting = fs;
                FilterCancelled = true;

                // The scroll bar accepts only 0..40; any other value throws from the Value setter,
                // and the finally block then disposes the half-built form.
                HScrollBarIterations.Value = fs->iterations;

                init = false;
                // The handler ignores sender and e, so this call with nulls fills in the label and
                // writes the value back to the settings.
                HScrollBarIterations_Scroll(null, null);

                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        private void DisposeComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        public void InitializeComponent()
        {
            this.ButtonApply = new Button();
            this.ButtonCancel = new Button();
            this.LabelInfo = new Label();
            this.HScrollBarIterations = new HScrollBar();
            this.LabelIterations = new Label();
            base.SuspendLayout();
            this.ButtonApply.Location = new Point(314, 10);
            this.ButtonApply.Name = "ButtonApply";
            this.ButtonApply.Size = new Size(75, 23);
            this.ButtonApply.TabIndex = 2;
            this.ButtonApply.Text = "Apply";
            this.ButtonApply.UseVisualStyleBackColor = true;
            this.ButtonApply.Click += new EventHandler(this.ButtonApply_Click);
            this.ButtonCancel.Location = new Point(314, 39);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new Size(75, 23);
            this.ButtonCancel.TabIndex = 3;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new EventHandler(this.ButtonCancel_Click);
            this.LabelInfo.Location = new Point(12, 10);
            this.LabelInfo.Name = "LabelInfo";
            this.LabelInfo.Size = new Size(296, 33);
            this.LabelInfo.TabIndex = 4;
            this.LabelInfo.Text = "A csúszka balra állításával Skeleton, míg jobbra húzásával a morfológiai vékonyítás iterációinak száma állítható be.";
            this.HScrollBarIterations.LargeChange = 1;
            this.HScrollBarIterations.Location = new Point(9, 74);
            this.HScrollBarIterations.Maximum = 40;
            this.HScrollBarIterations.Name = "HScrollBarIterations";
            this.HScrollBarIterations.Size = new Size(380, 17);
            this.HScrollBarIterations.TabIndex = 6;
            this.HScrollBarIterations.Scroll += new ScrollEventHandler(this.HScrollBarIterations_Scroll);
            this.LabelIterations.AutoSize = true;
            this.LabelIterations.Location = new Point(12, 49);
            this.LabelIterations.Name = "LabelIterations";
            this.LabelIterations.Size = new Size(93, 13);
            this.LabelIterations.TabIndex = 7;
            this.LabelIterations.Text = "Aktuális beállítás: ";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Silver;
            base.ClientSize = new Size(395, 100);
            base.Controls.Add(this.LabelIterations);
            base.Controls.Add(this.HScrollBarIterations);
            base.Controls.Add(this.LabelInfo);
            base.Controls.Add(this.ButtonCancel);
            base.Controls.Add(this.ButtonApply);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "SettingsForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Morphological Thinning";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void ButtonApply_Click(object sender, EventArgs e)
        {
            this.FilterCancelled = false;
            base.Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private unsafe void HScrollBarIterations_Scroll(object sender, ScrollEventArgs e)
        {
            if (!this.init)
            {
                // For example, value 5 sets iterations to 5 and shows the thinning text with 5;
                // value 0 shows the skeleton text and returns early.
                this.FilterSetting->iterations = this.HScrollBarIterations.Value;
                this.LabelIterations.Text = "Aktuális beállítás: ";
                if (this.HScrollBarIterations.Value == 0)
                {
                    this.LabelIterations.Text += "Skeleton létrehozása";
                    return;
                }
                this.LabelIterations.Text += "Vékonyítás (max. " + this.HScrollBarIterations.Value.ToString() + " iteráció)";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                    // The return still runs the finally, so base.Dispose(true) follows the
                    // component cleanup.
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }
}
