/*
 * Builds the application's main window through Program on a fresh copy of the sample file in its
 * own temp folder, and shows it. A 50 ms timer closes any modal form other than that window and
 * counts it in Messages, so tests that raise dialogs don't stay blocked. Open loads the copy
 * through the control, and Dispose stops the timer, closes the window and deletes the folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using SCDVisualization;
using SCDVisualization.SCDModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SCDVisualization.Tests
{
    /// <summary>
    /// The main window as Program joins it, on a copy of the sample file; the message boxes it
    /// shows are closed and counted.
    /// </summary>
    internal class CSCDTestWindow : IDisposable
    {
        public readonly string Folder;
        public readonly string FileName;
        public readonly CSCDView View;
        public readonly CSCDControl Control;
        public int Messages;
        private readonly Timer _dialogCloser;

        public CSCDTestWindow()
        {
            // The GUID in "N" format is 32 hex digits without hyphens, giving each window a
            // separate folder.
            Folder = Path.Combine(Path.GetTempPath(), "scd" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FileName = Path.Combine(Folder, "Sample.scd");
            File.Copy(SamplePath, FileName);
            View = Program.CreateMainWindow();
            Control = View.ScdControl;
            View.Show();
            _dialogCloser = new Timer();
            _dialogCloser.Interval = 50;
            _dialogCloser.Tick += delegate
            {
                // The forms are copied first because closing one changes Application.OpenForms
                // while it is being enumerated.
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    if (form != View && form.Modal)
                    {
                        Messages++;
                        form.Close();
                    }
                }
            };
            _dialogCloser.Start();
        }

        public static string SamplePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.scd"); }
        }

        public CSCDModel Model
        {
            get { return View._scdModel; }
        }

        public CSCDTestWindow Open()
        {
            Control.OpenFile(FileName);
            return this;
        }

        /// <summary>
        /// The tree node at the path of node texts.
        /// </summary>
        public TreeNode Node(params string[] path)
        {
            TreeNodeCollection nodes = View._treeModel.Nodes;
            TreeNode found = null;
            foreach (string text in path)
            {
                found = null;
                foreach (TreeNode node in nodes)
                {
                    // If siblings share a text, the last one wins.
                    if (node.Text == text)
                        found = node;
                }
                // A missing text at any level yields null, and so does an empty path.
                if (found == null)
                    return null;
                nodes = found.Nodes;
            }
            return found;
        }

        public void Dispose()
        {
            // The timer is disposed first, so it no longer ticks while the window closes.
            _dialogCloser.Dispose();
            View.Close();
            View.Dispose();
            // The recursive delete also removes anything the test saved in the folder.
            Directory.Delete(Folder, true);
        }
    }
}
