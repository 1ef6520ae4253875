/*
 * These tests drive the main window through a CSCDTestWindow harness over the sample model file.
 * Each test reaches into the view's controls and the control object, either calling methods or
 * clicking menu items, and then checks tree nodes, list items, menu enablement, the message count
 * and the status text. Changes are written with SaveFile and read back by closing and opening the
 * file, so one test covers both the in-memory tree and the saved file. Some tests rewrite the file
 * on disk between a close and an open to load altered content, and each test disposes its window
 * with a using block.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SCDVisualization.SCDModel;
using Xunit;

namespace SCDVisualization.Tests
{
    /// <summary>
    /// Open, browse, edit, save and close a model from the main window.
    /// </summary>
    public class CSCDModelWindowTests
    {
        /// <summary>
        /// Turns any collection into its display strings: a TreeNode gives its Text, a
        /// ToolStripItem gives its Text, and anything else gives ToString(). This lets tree nodes,
        /// list items and menu items be compared with one string array, and an empty collection
        /// gives an empty array.
        /// </summary>
        private static string[] Texts(IEnumerable items)
        {
            ArrayList texts = new ArrayList();
            // The TreeNode check comes before the ToolStripItem check, and any other item falls
            // back to ToString(), so list box items that are plain strings come back unchanged.
            foreach (object item in items)
                texts.Add(item is TreeNode ? ((TreeNode)item).Text : item is ToolStripItem ? ((ToolStripItem)item).Text : item.ToString());
            return (string[])texts.ToArray(typeof(string));
        }

        /// <summary>
        /// Menu enablement follows the selected tree node, so tests select through this helper
        /// before they read or click Edit menu items. A path that matches no node selects null.
        /// </summary>
        private static void Select(CSCDTestWindow window, params string[] path)
        {
            window.View._treeModel.SelectedNode = window.Node(path);
        }

        /// <summary>
        /// Close comes first so that the next Open reads what SaveFile has just written, and not
        /// the tree still in memory.
        /// </summary>
        private static void Reopen(CSCDTestWindow window)
        {
            window.Control.Close();
            window.Open();
        }

        [Fact]
        public void StartEnablesOnlyOpenAndExit()
        {
            using (CSCDTestWindow window = new CSCDTestWindow())
            {
                CSCDView view = window.View;
                Assert.True(view._menuFileOpen.Enabled);
                Assert.True(view._menuFileExit.Enabled);
                // Every command here needs an open model. Passing item.Text as the message names
                // the item that failed.
                foreach (ToolStripMenuItem item in new ToolStripMenuItem[] {
                    view._menuFileClose, view._menuFileSave, view._menuFileSaveAs, view._menuFileSavePruned,
                    view._menuFileSaveXLP, view._menuFileSaveMicrocut, view._menuEditAdd, view._menuEditEdit,
                    view._menuEditExclude, view._menuEditRemove, view._menuRunSolve, view._menuRunEOSolve,
                    view._menuRunReset, view._menuRunSync })
                    Assert.False(item.Enabled, item.Text);
                Assert.False(view._tabSimulation.Enabled);
            }
        }

        [Fact]
        public void OpenShowsTheTreeAndTheLists()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                CSCDView view = window.View;
                // The top-level folders come in this fixed order, and the count of ten is checked
                // again after each reopen.
                Assert.Equal(new string[] { "Options", "Properties", "MicroCut Slates", "Assays", "Charge Feeds", "Blenders",
                                            "Crude Columns", "Splitters", "Input Sets", "Output Sets" }, Texts(view._treeModel.Nodes));
                // The folder node's Tag is the model's own list instance, not a copy.
                Assert.Same(window.Model.ScdComponent.CrudeColumns, window.Node("Crude Columns").Tag);
                // Folder labels carry the count of their children, as in "Product Cuts (6)". A
                // path therefore has to change when an add or remove changes that count.
                Assert.NotNull(window.Node("Crude Columns", "ATM", "Product Cuts (6)", "KERO"));
                Assert.NotNull(window.Node("Assays", "ARABHV", "Properties (5)", "SULFUR", "MC850"));
                Assert.NotNull(window.Node("Splitters", "RESSPLIT", "Product Streams (2)", "ASPHALT"));
                Assert.Equal(new string[] { "ATM", "VAC" }, Texts(view._listCrudeColumns.Items));
                Assert.Equal(new string[] { "VBAL", "WBAL", "SULFUR", "T01" }, Texts(view._listProperties.Items));
                Assert.Equal(new string[] { "ARABLT", "ARABHV" }, Texts(view._listAssays.Items));
                Assert.Equal(new string[] { "VBAL", "WBAL", "SPGR", "SULFUR" }, Texts(view._listAssayProperties.Items));
                // Opening the file puts it in the recent-files menu as the only entry.
                Assert.Equal(new string[] { window.FileName }, Texts(view._menuFileRecent.DropDownItems));
                Assert.False(view._menuFileOpen.Enabled);
                Assert.True(view._menuFileClose.Enabled && view._menuFileSaveXLP.Enabled && view._tabSimulation.Enabled);
                Assert.Equal(0, window.Messages);
                // A new CPureProduct builds a tree node whose value leaf has empty text.
                Assert.Equal("", new CPureProduct().CreateTreeNode().Nodes[1].Nodes[0].Text);

                // The window is closed before the file is rewritten. The regex removes the ATMRES
                // CrudeFeed start tag, and after reopening, VAC's Feed Source folder has no
                // children.
                window.Control.Close();
                File.WriteAllText(window.FileName, Regex.Replace(File.ReadAllText(window.FileName), "<CrudeFeed Name=\"ATMRES\"[^>]*>", ""));
                window.Open();
                Assert.Empty(window.Node("Crude Columns", "VAC", "Feed Source").Nodes);
            }
        }

        [Fact]
        public void AFileThatIsNotAnSCDFileShowsTheErrorAndOpensNothing()
        {
            using (CSCDTestWindow window = new CSCDTestWindow())
            {
                // The root element is Plant, so the file loads as XML but is not an SCD model.
                File.WriteAllText(window.FileName, "<Plant><CrudeColumn Name=\"ATM\" /></Plant>");
                window.Open();
                // The failed open shows exactly one message. The status stays at the first load
                // step, and the window stays in its closed state with Open enabled and Close
                // disabled.
                Assert.Equal(1, window.Messages);
                Assert.Equal("Restoring SCD file...", window.View._statusLabel.Text);
                Assert.Empty(window.View._treeModel.Nodes);
                Assert.Empty(window.View._listCrudeColumns.Items);
                Assert.True(window.View._menuFileOpen.Enabled);
                Assert.False(window.View._menuFileClose.Enabled);

                // Copying the sample back shows that a failed open leaves the window able to open
                // a good file.
                File.Copy(CSCDTestWindow.SamplePath, window.FileName, true);
                window.Open();
                Assert.Equal(10, window.View._treeModel.Nodes.Count);
            }
        }

        [Fact]
        public void AddedObjectsGoUnderTheirFolderAndAreSaved()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                CSCDControl control = window.Control;
                // CreateObject returns null for the Options folder, because no object can be
                // created there.
                Assert.Null(control.CreateObject(window.Node("Options")));

                CChargeFeed chargeFeed = (CChargeFeed)control.CreateObject(window.Node("Charge Feeds"));
                chargeFeed.Name = "KUWAIT";
                chargeFeed.EstFeedFlow = 25000;
                CProperty property = (CProperty)control.CreateObject(window.Node("Properties"));
                property.Name = "RVP";
                // A blend rule is stored as an index into GetBlendRules(), and here it is the
                // position of "Index".
                property.BlendRule = Array.IndexOf(control.GetBlendRules(), "Index");
                CFeed blenderFeed = (CFeed)control.CreateObject(window.Node("Blenders", "GASBLEND", "Feeds (2)"));
                blenderFeed.Name = "KERO";
                // A new crude column comes with one crude feed already in CrudeFeeds[0], which is
                // then named and typed.
                CCrudeColumn crudeColumn = (CCrudeColumn)control.CreateObject(window.Node("Crude Columns"));
                crudeColumn.Name = "TOPPER";
                ((CFeed)crudeColumn.CrudeFeeds[0]).Name = "ARABLT";
                ((CFeed)crudeColumn.CrudeFeeds[0]).FeedTypeID2String = "Crude Feed";

                // folders[i] is the parent folder for scdObjects[i], so the two arrays must stay
                // the same length and in the same order.
                string[][] folders = new string[][] { new string[] { "Charge Feeds" }, new string[] { "Properties" },
                                                      new string[] { "Blenders", "GASBLEND", "Feeds (2)" }, new string[] { "Crude Columns" } };
                CSCDBase[] scdObjects = new CSCDBase[] { chargeFeed, property, blenderFeed, crudeColumn };
                for (int i = 0; i < scdObjects.Length; i++)
                {
                    // Add takes a detached node whose Tag holds the object, and returns the node
                    // it puts under the folder. Its Tag must be the same object, and its Parent
                    // must be that folder.
                    TreeNode tnObject = new TreeNode();
                    tnObject.Tag = scdObjects[i];
                    TreeNode tnNew = control.Add(tnObject, window.Node(folders[i]));
                    Assert.Same(scdObjects[i], tnNew.Tag);
                    Assert.Same(window.Node(folders[i]), tnNew.Parent);
                }
                // Adding also puts the charge feed into the model's Feeds list.
                Assert.True(window.Model.ScdComponent.Feeds.Contains(chargeFeed));

                TreeNode duplicate = new TreeNode();
                // A second charge feed named KUWAIT is rejected: Add returns null and the window
                // shows one message.
                duplicate.Tag = control.CreateObject(window.Node("Charge Feeds"));
                ((CSCDBase)duplicate.Tag).Name = "KUWAIT";
                Assert.Null(control.Add(duplicate, window.Node("Charge Feeds")));
                Assert.Equal(1, window.Messages);

                // After the save and reopen, each value is read from the first child of its
                // attribute node.
                control.SaveFile();
                Reopen(window);
                Assert.Equal("25000", window.Node("Charge Feeds", "KUWAIT", "Estimated Flow").Nodes[0].Text);
                Assert.Equal("Index", window.Node("Properties", "RVP", "BlendRule/Index").Nodes[0].Text);
                // The blender's Feeds folder label grows from "(2)" to "(3)" after the added feed.
                Assert.NotNull(window.Node("Blenders", "GASBLEND", "Feeds (3)", "KERO"));
                Assert.Equal("Crude Feed", window.Node("Crude Columns", "TOPPER", "Feed Source", "ARABLT", "Feed Source Type").Nodes[0].Text);
                // The new crude column also reaches the Simulation tab's crude column list.
                Assert.Contains("TOPPER", Texts(window.View._listCrudeColumns.Items));
            }
        }

        [Fact]
        public void EditedObjectsUpdateTheirNodesAndAreSaved()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                // Edits change fields on the node's Tag, then Edit(ref node, parent) rebuilds the
                // node. It returns 0, and the same node object remains at that path.
                TreeNode productCut = window.Node("Crude Columns", "ATM", "Product Cuts (6)", "KERO");
                ((CProductCut)productCut.Tag).EcpValue = 165;
                Assert.Equal(0, window.Control.Edit(ref productCut, productCut.Parent));
                Assert.Same(productCut, window.Node("Crude Columns", "ATM", "Product Cuts (6)", "KERO"));
                // The Effective Cut Point leaf shows a triple, and its first value now reads 165.
                Assert.Equal("(165, 100, 200)", productCut.Nodes[1].Nodes[0].Nodes[0].Text);

                TreeNode chargeFeed = window.Node("Charge Feeds", "ARABHV");
                ((CChargeFeed)chargeFeed.Tag).EstFeedFlow = 45000;
                Assert.Equal(0, window.Control.Edit(ref chargeFeed, chargeFeed.Parent));
                Assert.Equal("45000", chargeFeed.Nodes[1].Nodes[0].Text);

                TreeNode productStream = window.Node("Splitters", "RESSPLIT", "Product Streams (2)", "ASPHALT");
                ((CProductStream)productStream.Tag).SplitFrac = 0.3;
                Assert.Equal(0, window.Control.Edit(ref productStream, productStream.Parent));

                // The Edit menu is enabled for a product stream node but disabled for the ATM
                // crude column node.
                window.View._treeModel.SelectedNode = productStream;
                Assert.True(window.View._menuEditEdit.Enabled);
                Select(window, "Crude Columns", "ATM");
                Assert.False(window.View._menuEditEdit.Enabled);

                window.Control.SaveFile();
                Reopen(window);
                Assert.Equal("(165, 100, 200)", window.Node("Crude Columns", "ATM", "Product Cuts (6)", "KERO", "Cut Parameters", "Effective Cut Point").Nodes[0].Text);
                Assert.Equal("45000", window.Node("Charge Feeds", "ARABHV", "Estimated Flow").Nodes[0].Text);
                Assert.Equal("0.3", window.Node("Splitters", "RESSPLIT", "Product Streams (2)", "ASPHALT", "Split Frac").Nodes[0].Text);
            }
        }

        [Fact]
        public void ExcludeAndIncludeToggleTheIconAndTheCheck()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                CSCDView view = window.View;
                // Exclude stays disabled on a folder node, because only object nodes can be
                // excluded.
                Select(window, "Splitters");
                Assert.False(view._menuEditExclude.Enabled);
                Select(window, "Splitters", "RESSPLIT");
                TreeNode splitter = view._treeModel.SelectedNode;

                // Each click toggles the object: first to SCDConfigExcluded with IconExclude and
                // the item checked, then back to SCDConfigIncluded with image 0 and the item
                // unchecked.
                view._menuEditExclude.PerformClick();
                Assert.Equal(CSCDBase.IconExclude, splitter.ImageIndex);
                Assert.Equal(CSCDBase.SCDConfigExcluded, ((CSCDBase)splitter.Tag).ConfigState);
                Assert.True(view._menuEditExclude.Checked);

                view._menuEditExclude.PerformClick();
                Assert.Equal(0, splitter.ImageIndex);
                Assert.Equal(CSCDBase.SCDConfigIncluded, ((CSCDBase)splitter.Tag).ConfigState);
                Assert.False(view._menuEditExclude.Checked);
            }
        }

        [Fact]
        public void RemovedObjectLeavesTheTreeAndTheFile()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                // Removing HVGO takes its node out of the tree and the cut out of VAC's
                // ProductCuts, leaving 2.
                Select(window, "Crude Columns", "VAC", "Product Cuts (3)", "HVGO");
                window.View._menuEditRemove.PerformClick();
                Assert.Null(window.Node("Crude Columns", "VAC", "Product Cuts (3)", "HVGO"));
                Assert.Equal(2, ((CCrudeColumn)window.Model.ScdComponent.CrudeColumns[1]).ProductCuts.Count);

                window.Control.SaveFile();
                Reopen(window);
                // After the reopen, the folder label shows the new count of 2.
                Assert.Equal(new string[] { "LVGO", "VACRES" }, Texts(window.Node("Crude Columns", "VAC", "Product Cuts (2)").Nodes));
            }
        }

        [Fact]
        public void SavePrunedLeavesOutExcludedAndRemovedObjects()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                Select(window, "Splitters", "RESSPLIT");
                window.View._menuEditExclude.PerformClick();
                Select(window, "Blenders", "GASBLEND");
                window.View._menuEditRemove.PerformClick();

                // Both output files go into the harness folder, so the sample file stays as it is.
                string whole = Path.Combine(window.Folder, "Whole.scd");
                string pruned = Path.Combine(window.Folder, "Pruned.scd");
                window.Control.SaveAsFile(whole);
                window.Control.SavePrunedFile(pruned);
                // The whole file keeps the excluded splitter and marks it with ConfigState="0".
                // The pruned file leaves it out, and the removed blender is in neither file.
                Assert.Contains("<Splitter Name=\"RESSPLIT\" ExternalProd=\"true\" ConfigState=\"0\">", File.ReadAllText(whole));
                Assert.DoesNotContain("<Splitter", File.ReadAllText(pruned));
                Assert.DoesNotContain("<Blender", File.ReadAllText(whole));
                Assert.Contains("<CrudeColumn Name=\"VAC\"", File.ReadAllText(pruned));

                // SaveAsFile makes Whole.scd the current file. So SaveFile writes Whole.scd again,
                // and the original file still holds the blender that was removed only in memory.
                File.Delete(whole);
                window.Control.SaveFile();
                Assert.Contains("<Blender", File.ReadAllText(window.FileName));
                Assert.DoesNotContain("<Blender", File.ReadAllText(whole));

                window.Control.Close();
                // Opening the saved whole file restores the exclude icon from ConfigState.
                window.Control.OpenFile(whole);
                Assert.Equal(CSCDBase.IconExclude, window.Node("Splitters", "RESSPLIT").ImageIndex);
            }
        }

        [Fact]
        public void SaveXLPWritesTheYieldOfEachProductPerCrude()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                string xlp = Path.Combine(window.Folder, "Sample.xlp");
                window.Control.SaveXLP(xlp);
                string[] lines = File.ReadAllLines(xlp);
                // One line for each product and crude: 8 ATM products plus 3 VAC products, times
                // the 2 crudes, gives 22 lines.
                Assert.Equal((8 + 3) * 2, lines.Length);
                double atmYield = 0;
                foreach (string line in lines)
                {
                    string[] fields = line.Split('\t');
                    // The fields are tab-separated: field 0 is the column, field 2 the crude and
                    // field 3 the yield, parsed with the invariant culture. ATM's yields for
                    // ARABHV must sum to 1.
                    if (fields[0] == "ATM" && fields[2] == "ARABHV")
                        atmYield += Double.Parse(fields[3], System.Globalization.CultureInfo.InvariantCulture);
                }
                Assert.Equal(1.0, atmYield, 9);
            }
        }

        [Fact]
        public void SaveMicrocutFileWritesTheCheckedColumns()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                // Only VAC, at list index 1, is checked, so the Microcut command writes
                // Sample_VAC.mcd and no ATM file.
                window.View._listCrudeColumns.SetItemChecked(1, true);
                window.View._menuFileSaveMicrocut.PerformClick();
                string[] lines = File.ReadAllLines(Path.Combine(window.Folder, "Sample_VAC.mcd"));
                // The header is MicroCut, then CHARGE, then VAC's cut names in order, followed by
                // 15 more lines.
                Assert.Equal("MicroCut\tCHARGE\tLVGO\tHVGO\tVACRES", lines[0]);
                Assert.Equal(16, lines.Length);
                Assert.False(File.Exists(Path.Combine(window.Folder, "Sample_ATM.mcd")));
            }
        }

        [Fact]
        public void CloseClearsTheWindow()
        {
            using (CSCDTestWindow window = new CSCDTestWindow().Open())
            {
                CSCDView view = window.View;
                view._listCrudeColumns.SetItemChecked(0, true);
                // Close clears the tree, every list and the simulation grid, including a crude
                // column that was checked. Only Open is enabled again.
                window.Control.Close();
                Assert.Empty(view._treeModel.Nodes);
                Assert.Empty(view._listCrudeColumns.Items);
                Assert.Empty(view._listAssays.Items);
                Assert.Equal(0, view._gridSimulation.Rows.Count);
                Assert.True(view._menuFileOpen.Enabled);
                Assert.False(view._menuFileClose.Enabled || view._menuFileSave.Enabled || view._menuRunSolve.Enabled);

                ((ToolStripMenuItem)view._menuFileRecent.DropDownItems[0]).PerformClick();
                // Clicking the first recent-files item reopens the model, as its ten folders show.
                Assert.Equal(10, view._treeModel.Nodes.Count);
            }
        }

        [Fact]
        public void StatusBarShowsTheModelStatus()
        {
            using (CSCDTestWindow window = new CSCDTestWindow())
            {
                // The final status is "Ready", so each status text is recorded as it changes to
                // prove that the load steps were shown.
                System.Collections.Generic.List<string> statuses = new System.Collections.Generic.List<string>();
                window.View._statusLabel.TextChanged += delegate { statuses.Add(window.View._statusLabel.Text); };
                window.Open();
                Assert.Contains("Restoring SCD file...", statuses);
                Assert.Contains("Loading Crude Columns...", statuses);
                Assert.Contains("Loading simulation data from SCD component", statuses);
                Assert.Equal("Ready", window.View._statusLabel.Text);
            }
        }
    }
}
