/*
 * Lets the user drop one CSV file or folder into each of three boxes, then passes the chosen paths
 * to main.AddGroupToList as one or more groups. The drag handlers fill the boxes,
 * CheckForConvertButton keeps Add enabled only while a box holds a path, and AddButton_Click turns
 * the paths into groups and closes the form. The main field has to be assigned before Add is
 * clicked.
 */
using Alphaleonis.Win32.Filesystem;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CSVExtension
{
    public class AddPopup : Form
    {
        /// <summary>
        /// Receives every group built in AddButton_Click; a null value here makes the Add click
        /// throw.
        /// </summary>
        public Main          main;
        private ListBox      BPMListBox;
        private ListBox      RRListBox;
        private ListBox      AccelListBox;
        private Label        label1;
        private Label        label2;
        private Label        label3;
        private Button       AddButton;
        private Button       CancelButton;
        private IContainer   components = null;

        public  AddPopup()
        {
            InitializeComponent();
            // All boxes start empty, so this leaves Add disabled until the first drop.
            CheckForConvertButton();
        }

        /// <summary>
        /// Checks only the first dropped path: a ".csv" extension in any letter case, or no
        /// extension (taken as a folder), allows the drop.
        /// </summary>
        void ListBox_DragEnter
        (object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var filePaths = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                if (Path.GetExtension(filePaths[0]).ToLower() == ".csv" ||
                    string.IsNullOrWhiteSpace(Path.GetExtension(filePaths[0])))
                {
                    e.Effect = DragDropEffects.All;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Each box keeps a single path: a new drop overwrites item 0 instead of appending, and any
        /// dropped paths after the first are ignored.
        /// </summary>
        void ListBox_DragDrop
        (object sender, DragEventArgs e)
        {
            var filePaths = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            if (filePaths.Length > 0)
            {
                if (Path.GetExtension(filePaths[0]).ToLower() == ".csv" ||
                    string.IsNullOrWhiteSpace(Path.GetExtension(filePaths[0])))
                {
                    var ListBox = (ListBox)sender;
                    if (ListBox.Items.Count > 0)
                    {
                        ListBox.Items[0] = filePaths[0];
                    }
                    else
                    {
                        ListBox.Items.Add(filePaths[0]);
                    }
                }
            }

            // Runs even when the drop was rejected, so Add always reflects the current box
            // contents.
            CheckForConvertButton();
        }

        /// <summary>
        /// Enables Add when at least one of the three boxes holds a path.
        /// </summary>
        private void CheckForConvertButton
        ()
        {
            if (BPMListBox.Items.Count > 0 || RRListBox.Items.Count > 0 || AccelListBox.Items.Count > 0)
            {
                AddButton.Enabled = true;
            }
            else
            {
                AddButton.Enabled = false;
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // An empty string stands for a box left blank and is passed on as such to
            // AddGroupToList.
            var BpmPath     = BPMListBox.Items.Count > 0 ? BPMListBox.Items[0].ToString() : string.Empty;
            var RRPath      = RRListBox.Items.Count > 0 ? RRListBox.Items[0].ToString() : string.Empty;
            var AccelPath   = AccelListBox.Items.Count > 0 ? AccelListBox.Items[0].ToString() : string.Empty;
            bool areIDs     = false;

            // A path with no extension is taken as a folder. If any box holds one, all three boxes
            // are read in folder mode, and a box holding a file counts as a folder of that one file.
            if (!string.IsNullOrWhiteSpace(BpmPath) && string.IsNullOrWhiteSpace(Path.GetExtension(BpmPath)))
            {
                areIDs      = true;
            }
            else if (!string.IsNullOrWhiteSpace(RRPath) && string.IsNullOrWhiteSpace(Path.GetExtension(RRPath)))
            {
                areIDs = true;
            }
            else if (!string.IsNullOrWhiteSpace(AccelPath) && string.IsNullOrWhiteSpace(Path.GetExtension(AccelPath)))
            {
                areIDs = true;
            }

            if (areIDs)
            {
                // A blank box gives no files, a file path gives that one file, and a folder gives
                // its "*.csv" files.
                var BpmFiles        = string.IsNullOrWhiteSpace(BpmPath) ? new string[0] : !string.IsNullOrWhiteSpace(Path.GetExtension(BpmPath)) ? new[] { BpmPath } : Directory.GetFiles(BpmPath, "*.csv");
                var RRFiles         = string.IsNullOrWhiteSpace(RRPath) ? new string[0] : !string.IsNullOrWhiteSpace(Path.GetExtension(RRPath)) ? new[] { RRPath } : Directory.GetFiles(RRPath, "*.csv");
                var AccelFiles      = string.IsNullOrWhiteSpace(AccelPath) ? new string[0] : !string.IsNullOrWhiteSpace(Path.GetExtension(AccelPath)) ? new[] { AccelPath } : Directory.GetFiles(AccelPath, "*.csv");

                // The number of groups is the length of the longest of the three file lists.
                int maxCount        = BpmFiles.Length;
                if (RRFiles.Length > maxCount)
                {
                    maxCount        = RRFiles.Length;
                }
                if (AccelFiles.Length > maxCount)
                {
                    maxCount        = AccelFiles.Length;
                }

                // Files are paired by their position in each list. Example: a BPM folder with 3
                // files, an RR folder with 2 and an empty Accel box give three groups, where the
                // third has an empty RR path and every group has an empty Accel path.
                for (int i = 0; i < maxCount; i++)
                {
                    string bpm      = string.Empty;
                    string rr       = string.Empty;
                    string accel    = string.Empty;
                    if (BpmFiles.Length > i)
                    {
                        bpm         = BpmFiles[i];
                    }
                    if (RRFiles.Length > i)
                    {
                        rr          = RRFiles[i];
                    }
                    if (AccelFiles.Length > i)
                    {
                        accel       = AccelFiles[i];
                    }

                    main.AddGroupToList(bpm, rr, accel);
                }
            }
            else
            {
                // With no folder involved, the three paths form exactly one group, and blank boxes
                // stay empty strings.
                main.AddGroupToList(BpmPath, RRPath, AccelPath);
            }

            // The dialog closes once all groups are added.
            Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BPMListBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Frees the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires all three list boxes to the same DragEnter and DragDrop
        /// handlers, so each handler finds its box through the sender argument.
        /// </summary>
        private void InitializeComponent()
        {
            BPMListBox      = new ListBox();
            RRListBox       = new ListBox();
            AccelListBox    = new ListBox();
            label1          = new Label();
            label2          = new Label();
            label3          = new Label();
            AddButton       = new Button();
            CancelButton    = new Button();
            SuspendLayout();
            // 
            // BPMListBox
            // 
            BPMListBox.AllowDrop = true;
            BPMListBox.FormattingEnabled = true;
            BPMListBox.HorizontalScrollbar = true;
            BPMListBox.Location = new System.Drawing.Point(54, 55);
            BPMListBox.Name = "BPMListBox";
            BPMListBox.RightToLeft = RightToLeft.Yes;
            BPMListBox.Size = new System.Drawing.Size(104, 95);
            BPMListBox.TabIndex = 0;
            BPMListBox.SelectedIndexChanged += BPMListBox_SelectedIndexChanged;
            BPMListBox.DragDrop += ListBox_DragDrop;
            BPMListBox.DragEnter += ListBox_DragEnter;
            // 
            // RRListBox
            // 
            RRListBox.AllowDrop = true;
            RRListBox.FormattingEnabled = true;
            RRListBox.HorizontalScrollbar = true;
            RRListBox.Location = new System.Drawing.Point(255, 55);
            RRListBox.Name = "RRListBox";
            RRListBox.RightToLeft = RightToLeft.Yes;
            RRListBox.Size = new System.Drawing.Size(104, 95);
            RRListBox.TabIndex = 1;
            RRListBox.DragDrop += ListBox_DragDrop;
            RRListBox.DragEnter += ListBox_DragEnter;
            // 
            // AccelListBox
            // 
            AccelListBox.AllowDrop = true;
            AccelListBox.FormattingEnabled = true;
            AccelListBox.HorizontalScrollbar = true;
            AccelListBox.Location = new System.Drawing.Point(458, 55);
            AccelListBox.Name = "AccelListBox";
            AccelListBox.RightToLeft = RightToLeft.Yes;
            AccelListBox.Size = new System.Drawing.Size(104, 95);
            AccelListBox.TabIndex = 2;
            AccelListBox.DragDrop += ListBox_DragDrop;
            AccelListBox.DragEnter += ListBox_DragEnter;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label1.Location = new System.Drawing.Point(38, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(108, 20);
            label1.TabIndex = 3;
            label1.Text = "Drop Bpm.csv";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label2.Location = new System.Drawing.Point(249, 22);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(99, 20);
            label2.TabIndex = 4;
            label2.Text = "Drop RR.csv";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label3.Location = new System.Drawing.Point(454, 22);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(114, 20);
            label3.TabIndex = 5;
            label3.Text = "Drop Accel.csv";
            // 
            // AddButton
            // 
            AddButton.Location = new System.Drawing.Point(82, 175);
            AddButton.Name = "AddButton";
            AddButton.Size = new System.Drawing.Size(181, 35);
            AddButton.TabIndex = 6;
            AddButton.Text = "Add";
            AddButton.UseVisualStyleBackColor = true;
            AddButton.Click += AddButton_Click;
            // 
            // CancelButton
            // 
            CancelButton.Location = new System.Drawing.Point(326, 175);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new System.Drawing.Size(181, 35);
            CancelButton.TabIndex = 7;
            CancelButton.Text = "Cancel";
            CancelButton.UseVisualStyleBackColor = true;
            CancelButton.Click += CancelButton_Click;
            // 
            // AddPopup
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(603, 234);
            Controls.Add(CancelButton);
            Controls.Add(AddButton);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(AccelListBox);
            Controls.Add(RRListBox);
            Controls.Add(BPMListBox);
            Name = "AddPopup";
            Text = "AddPopup";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
