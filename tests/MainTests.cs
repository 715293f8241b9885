/*
 * Drives Main end to end through its real Add button: each test opens the popup, feeds it drops
 * and clicks, then reads the rows left in Main's list. Each test instance gets a freshly shown
 * Main and its own temp folder, and Dispose removes both. Because ShowDialog blocks the caller,
 * WithPopup runs the test body from the dialog's own loop. Drop reaches the popup's private drag
 * handlers through reflection, and controls are found by name through Controls.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

namespace CSVExtension.Tests
{
    public class MainTests : IDisposable
    {
        /// <summary>
        /// A GUID name keeps each test's files apart, and Dispose deletes the folder recursively.
        /// </summary>
        private readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly Main   main = new Main();

        public MainTests()
        {
            // Button.PerformClick only fires when the button can be selected, which needs the form
            // visible.
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
            Directory.Delete(temp, true);
        }

        // Clicks Main's own Add and runs act on the popup it opens, from the dialog's own loop.
        private void WithPopup(Action<AddPopup> act)
        {
            Exception      error = null;
            EventHandler   idle  = null;
            // The first Idle event of the dialog's loop runs the test body; the handler
            // unsubscribes first so it runs once.
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                // Single fails if no popup or several popups are open.
                var popup  = Application.OpenForms.OfType<AddPopup>().Single();
                var closed = false;
                popup.FormClosed += (sender, args) => closed = true;
                try
                {
                    act(popup);
                    Assert.True(closed, "the popup stayed open");
                }
                catch (Exception ex)
                {
                    // The failure is kept and the popup closed, so ShowDialog returns instead of
                    // hanging the test.
                    error = ex;
                    popup.Close();
                }
            };
            Application.Idle += idle;
            ((Button)main.Controls["AddButton"]).PerformClick();
            if (error != null)
            {
                // Rethrown after the dialog loop has unwound, keeping the original stack trace.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        // Delivers a drop as the desktop does: DragDrop only when DragEnter set an effect.
        private static void Drop(AddPopup popup, string box, string path)
        {
            var flags  = BindingFlags.NonPublic | BindingFlags.Instance;
            var sender = popup.Controls[box];
            // One path as a FileDrop, allowing every effect and starting at None, so Effect
            // changes only if DragEnter accepts the data.
            var e      = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            typeof(AddPopup).GetMethod("ListBox_DragEnter", flags).Invoke(popup, new object[] { sender, e });
            if (e.Effect != DragDropEffects.None)
            {
                typeof(AddPopup).GetMethod("ListBox_DragDrop", flags).Invoke(popup, new object[] { sender, e });
            }
        }

        private static void Click(AddPopup popup, string button)
        {
            ((Button)popup.Controls[button]).PerformClick();
        }

        private string[][] Rows()
        {
            var list = (ListView)main.Controls["GroupListView"];
            // One string array per row, with cells in column order Bpm, RR, Accel.
            return list.Items.Cast<ListViewItem>().Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray()).ToArray();
        }

        private string MakeFile(string folder, string name)
        {
            Directory.CreateDirectory(Path.Combine(temp, folder));
            var path = Path.Combine(temp, folder, name);
            // The tests compare only paths, so any content will do.
            File.WriteAllText(path, "1\n");
            return path;
        }

        [Fact]
        public void AddOpensPopupForThisMainAndCancelAddsNothing()
        {
            WithPopup(popup =>
            {
                Assert.Same(main, popup.main);
                Click(popup, "CancelButton");
            });
            Assert.Empty(Rows());
        }

        [Fact]
        public void SingleFilesAddOneGroup()
        {
            var bpm   = MakeFile("files", "Bpm.csv");
            var accel = MakeFile("files", "Accel.csv");
            WithPopup(popup =>
            {
                Drop(popup, "BPMListBox", bpm);
                Drop(popup, "AccelListBox", accel);
                Click(popup, "AddButton");
            });
            // No RR drop gives an empty middle cell.
            Assert.Equal(new[] { new[] { bpm, "", accel } }, Rows());
        }

        [Fact]
        public void FoldersAddOneGroupPerFileOfTheLongest()
        {
            var bpm = new[] { MakeFile("bpm", "a.csv"), MakeFile("bpm", "b.csv"), MakeFile("bpm", "c.csv") };
            // Shows that a folder contributes only its .csv files.
            MakeFile("bpm", "d.txt");
            var rr  = MakeFile("rr", "r.csv");
            WithPopup(popup =>
            {
                Drop(popup, "BPMListBox", Path.Combine(temp, "bpm"));
                Drop(popup, "RRListBox", Path.Combine(temp, "rr"));
                Click(popup, "AddButton");
            });
            var rows = Rows();
            // Sorted because folder listing order is not fixed; the three BPM files, the longest
            // list, give three rows.
            Assert.Equal(bpm, rows.Select(row => row[0]).OrderBy(path => path));
            // The one-file RR folder fills only the first row; later rows get empty cells.
            Assert.Equal(new[] { rr, "", "" }, rows.Select(row => row[1]));
            Assert.All(rows, row => Assert.Equal("", row[2]));

            // A single file beside a folder counts as a folder of that one file.
            var accel = MakeFile("files", "Accel.csv");
            WithPopup(popup =>
            {
                Drop(popup, "RRListBox", Path.Combine(temp, "rr"));
                Drop(popup, "AccelListBox", accel);
                Click(popup, "AddButton");
            });
            // Rows accumulate across popups, so the new group is the last row.
            Assert.Equal(new[] { "", rr, accel }, Rows().Last());
        }

        [Fact]
        public void DropRulesAndAddEnabling()
        {
            var first  = MakeFile("files", "first.csv");
            var second = MakeFile("files", "second.csv");
            var text   = MakeFile("files", "notes.txt");
            WithPopup(popup =>
            {
                var box = (ListBox)popup.Controls["BPMListBox"];
                Drop(popup, "BPMListBox", text);
                // A .txt drop is ignored, leaving Add disabled.
                Assert.Empty(box.Items);
                Assert.False(popup.Controls["AddButton"].Enabled);
                Drop(popup, "BPMListBox", first);
                // One accepted file is enough to enable Add.
                Assert.True(popup.Controls["AddButton"].Enabled);
                Drop(popup, "BPMListBox", second);
                // A second file dropped on the same box replaces the first instead of joining it.
                Assert.Equal(new object[] { second }, box.Items.Cast<object>());
                popup.Close();
            });
        }
    }
}
