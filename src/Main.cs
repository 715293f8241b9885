/*
 * Shows a window with a Bpm/RR/Accel list and an Add button. Add opens an AddPopup as a modal
 * dialog and hands it this form, through which the popup can append rows with AddGroupToList, one
 * row of three strings per group.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CSVExtension
{
    public class Main : Form
    {
        private ListView     GroupListView;
        private ColumnHeader BpmColumn;
        private ColumnHeader RRColumn;
        private ColumnHeader AccelColumn;
        private Button       AddButton;
        private IContainer   components = null;

        public  Main()
        {
            InitializeComponent();
        }

        public void AddGroupToList(string bpm, string rr, string accel)
        {
            GroupListView.Items.Add(new ListViewItem(new[] { bpm, rr, accel }));
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            using (var popup = new AddPopup())
            {
                // Set before ShowDialog, which blocks until the popup closes; the using block then
                // disposes it.
                popup.main = this;
                popup.ShowDialog(this);
            }
        }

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
            GroupListView   = new ListView();
            BpmColumn       = new ColumnHeader();
            RRColumn        = new ColumnHeader();
            AccelColumn     = new ColumnHeader();
            AddButton       = new Button();
            SuspendLayout();
            // 
            // GroupListView
            // 
            GroupListView.Columns.AddRange(new ColumnHeader[] { BpmColumn, RRColumn, AccelColumn });
            GroupListView.FullRowSelect = true;
            GroupListView.Location = new System.Drawing.Point(12, 12);
            GroupListView.Name = "GroupListView";
            GroupListView.Size = new System.Drawing.Size(579, 300);
            GroupListView.TabIndex = 0;
            GroupListView.View = View.Details;
            // 
            // BpmColumn
            // 
            BpmColumn.Text = "Bpm";
            BpmColumn.Width = 190;
            // 
            // RRColumn
            // 
            RRColumn.Text = "RR";
            RRColumn.Width = 190;
            // 
            // AccelColumn
            // 
            AccelColumn.Text = "Accel";
            AccelColumn.Width = 190;
            // 
            // AddButton
            // 
            AddButton.Location = new System.Drawing.Point(211, 327);
            AddButton.Name = "AddButton";
            AddButton.Size = new System.Drawing.Size(181, 35);
            AddButton.TabIndex = 1;
            AddButton.Text = "Add";
            AddButton.UseVisualStyleBackColor = true;
            AddButton.Click += AddButton_Click;
            // 
            // Main
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(603, 374);
            Controls.Add(AddButton);
            Controls.Add(GroupListView);
            Name = "Main";
            Text = "CSVExtension";
            ResumeLayout(false);
        }
    }
}
