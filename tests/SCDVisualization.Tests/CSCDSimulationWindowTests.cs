/*
 * These tests drive the Simulation tab. Simulate opens the sample and checks and selects one crude
 * column, which fills the results grid, and the tests then read the grid and chart data or edit
 * cells, menus and the property grid. Row, Yields and Value read the grid by its column names, and
 * Yields checks that the yields of all rows sum to 1. FindGridItem walks the property grid's items
 * to find one by its label. A window returned by Simulate is owned by the caller and disposed with
 * using.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SCDVisualization.SCDModel;
using Xunit;

namespace SCDVisualization.Tests
{
    /// <summary>
    /// Simulate the crude columns from the Simulation tab, and chart them and the assays.
    /// </summary>
    public class CSCDSimulationWindowTests
    {
        private static CSCDTestWindow Simulate(string crudeColumn)
        {
            // The column is checked before it is selected; checking adds its rows to the grid.
            CSCDTestWindow window = new CSCDTestWindow().Open();
            CheckedListBox list = window.View._listCrudeColumns;
            list.SetItemChecked(list.Items.IndexOf(crudeColumn), true);
            list.SelectedItem = crudeColumn;
            return window;
        }

        /// <summary>
        /// Returns the first row whose Product cell equals the name, or null when no row matches.
        /// </summary>
        private static DataGridViewRow Row(CSCDTestWindow window, string product)
        {
            foreach (DataGridViewRow row in window.View._gridSimulation.Rows)
            {
                if (product.Equals(row.Cells["Product"].Value))
                    return row;
            }
            return null;
        }

        /// <summary>
        /// The grid's yield of each product; they sum to 1.
        /// </summary>
        private static Hashtable Yields(CSCDTestWindow window)
        {
            Hashtable yields = new Hashtable();
            double total = 0;
            foreach (DataGridViewRow row in window.View._gridSimulation.Rows)
                total += (double)(yields[row.Cells["Product"].Value] = (double)row.Cells["Yield"].Value);
            Assert.Equal(1.0, total, 9);
            return yields;
        }

        private static double Value(CSCDTestWindow window, string product, string column)
        {
            return (double)Row(window, product).Cells[column].Value;
        }

        /// <summary>
        /// A depth-first search by label. Each item is expanded before its GridItems are read, so
        /// that its children are present.
        /// </summary>
        private static GridItem FindGridItem(GridItem item, string label)
        {
            if (item.Label == label)
                return item;
            item.Expanded = true;
            foreach (GridItem child in item.GridItems)
            {
                GridItem found = FindGridItem(child, label);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void CheckingAColumnFillsTheGrid()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                CSCDView view = window.View;
                // The Yield header carries the model's flow basis, VOLUME.
                Assert.Equal("Yield (VOLUME)", view._gridSimulation.Columns["Yield"].HeaderText);
                ArrayList products = new ArrayList();
                foreach (DataGridViewRow row in view._gridSimulation.Rows)
                    products.Add(row.Cells["Product"].Value);
                // The pure products come first, followed by the cuts in order.
                Assert.Equal(new object[] { "C3PROD", "C4PROD", "LTNAPH", "HVNAPH", "KERO", "DIESEL", "AGO", "ATMRES" }, products.ToArray());
                Yields(window);
                Assert.Equal(0.508, Value(window, "C3PROD", "SPG"), 9);
                Assert.True(Value(window, "ATMRES", "SPG") > Value(window, "KERO", "SPG"));
                Assert.Equal(150.0, Value(window, "KERO", "ECP"));
                // Pure products have no cut point, so C4PROD's ECP cell is null.
                Assert.Null(Row(window, "C4PROD").Cells["ECP"].Value);
                Assert.True(view._menuRunSolve.Enabled);

                // Checking VAC adds its 3 rows after ATM's 8, so VAC's last row is at index 10.
                view._listCrudeColumns.SetItemChecked(1, true);
                Assert.Equal(11, view._gridSimulation.Rows.Count);
                Assert.Equal("VAC", view._gridSimulation.Rows[10].Cells["CrudeColumn"].Value);

                // With no column checked, the grid is empty and Solve is disabled.
                view._listCrudeColumns.SetItemChecked(0, false);
                view._listCrudeColumns.SetItemChecked(1, false);
                Assert.Equal(0, view._gridSimulation.Rows.Count);
                Assert.False(view._menuRunSolve.Enabled);
            }
        }

        [Fact]
        public void CheckedPropertyAddsItsColumn()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                CheckedListBox properties = window.View._listProperties;
                // Checking a property adds a grid column named after it, and unchecking the
                // property removes that column.
                properties.SetItemChecked(properties.Items.IndexOf("SULFUR"), true);
                Assert.NotNull(window.View._gridSimulation.Columns["SULFUR"]);
                Assert.Equal(0.0, Value(window, "C3PROD", "SULFUR"));
                Assert.True(Value(window, "ATMRES", "SULFUR") > Value(window, "DIESEL", "SULFUR"));
                Assert.True(Value(window, "DIESEL", "SULFUR") > Value(window, "LTNAPH", "SULFUR"));

                properties.SetItemChecked(properties.Items.IndexOf("SULFUR"), false);
                Assert.Null(window.View._gridSimulation.Columns["SULFUR"]);
            }
        }

        [Fact]
        public void GridEditsOfTheCutPointResolveTheColumn()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                Hashtable before = Yields(window);
                // Setting a cell value solves the column again at once. Each Yields call then
                // reads the new results, and the sum must still be 1.
                Row(window, "KERO").Cells["ECP"].Value = 200.0;
                Hashtable raised = Yields(window);
                double moved = (double)raised["HVNAPH"] - (double)before["HVNAPH"];
                Assert.True(moved > 0.01);
                Assert.Equal((double)before["KERO"] - moved, (double)raised["KERO"], 9);
                Assert.Equal(200.0, Value(window, "KERO", "ECP"));

                // An ECPOffset of 20 moves more yield into HVNAPH, and changing SITop changes it
                // again. None of these edits may show a message.
                Row(window, "KERO").Cells["ECPOffset"].Value = 20.0;
                Hashtable offset = Yields(window);
                Assert.True((double)offset["HVNAPH"] > (double)raised["HVNAPH"]);

                Row(window, "KERO").Cells["SITop"].Value = 80.0;
                Assert.NotEqual((double)offset["HVNAPH"], (double)Yields(window)["HVNAPH"], 6);
                Row(window, "KERO").Cells["SIBottom"].Value = 80.0;
                Assert.Equal(80.0, Value(window, "KERO", "SIBottom"));
                Assert.Equal(0, window.Messages);
            }
        }

        [Fact]
        public void FeedFlowChangedInThePropertyGridResolvesTheColumn()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                PropertyGrid propertyGrid = window.View._propertyGrid;
                // Selecting ATM puts its simulation crude column into the property grid.
                CSimulationCrudeColumn crudeColumn = (CSimulationCrudeColumn)propertyGrid.SelectedObject;
                Assert.Equal("ATM", crudeColumn.Name);
                // The chart value at row 5, column 1 is saved so that the feed change can be
                // compared with it.
                double charge = window.View._chartSimulation.ChartData[5, 1];
                Hashtable before = Yields(window);

                // The walk climbs from the selected item to the root, so that the search covers
                // the whole grid.
                GridItem root = propertyGrid.SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                GridItem feed = FindGridItem(root, "ARABLT");
                object[] arguments = new object[] { "20000", null };
                // GridItem has no public way to set a value, so SetValue(object, out string) is
                // found by reflection on the item's runtime type. The second argument receives any
                // error text, which is used as the assertion message.
                Assert.True((bool)feed.GetType().GetMethod("SetValue", new Type[] { typeof(object), typeof(string).MakeByRefType() })
                                               .Invoke(feed, arguments), (string)arguments[1]);

                // A smaller ARABLT flow lowers that chart value and raises ATMRES's yield.
                Assert.Equal(20000.0, crudeColumn.GetFeedValue("ARABLT"));
                Assert.True(window.View._chartSimulation.ChartData[5, 1] < charge);
                Assert.True((double)Yields(window)["ATMRES"] > (double)before["ATMRES"]);

                // These feed methods are called directly on the column. After RemoveFeed, only
                // ARABLT is left in the feed names and in MixerFeeds.
                crudeColumn.UpdateFeedValue("ARABHV", 30000);
                Assert.Equal(30000.0, crudeColumn.GetFeedValue("ARABHV"));
                crudeColumn.RemoveFeed("ARABHV");
                Assert.Equal(new string[] { "ARABLT" }, crudeColumn.GetFeedNames());
                Assert.Equal(1, crudeColumn.MixerFeeds.Count);
                // AddFeed on a new, empty crude column only has to not throw.
                new CSimulationCrudeColumn().AddFeed("ARABLT");
            }
        }

        [Fact]
        public void EOSolveResolvesTheColumn()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                Hashtable before = Yields(window);
                CSimulationComponent atm = (CSimulationComponent)window.Model.ScdSimulationComponents[0];
                // The ECP is changed on the simulation component, not in the grid, so only EO
                // Solve brings it to the grid and the yields.
                atm.UpdateProductECPValue("DIESEL", 300);
                window.View._menuRunEOSolve.PerformClick();
                Assert.True((double)Yields(window)["DIESEL"] < (double)before["DIESEL"]);
                Assert.Equal(300.0, Value(window, "DIESEL", "ECP"));
            }
        }

        [Fact]
        public void ResetValuesBringsBackTheFileValues()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                Hashtable before = Yields(window);
                Row(window, "KERO").Cells["ECP"].Value = 200.0;
                Row(window, "DIESEL").Cells["SITop"].Value = 40.0;
                // Reset brings back the file's values, KERO's ECP of 150 and DIESEL's SITop of 5,
                // and KERO's yield as it was before.
                window.View._menuRunReset.PerformClick();
                Assert.Equal(150.0, Value(window, "KERO", "ECP"));
                Assert.Equal(5.0, Value(window, "DIESEL", "SITop"));
                Assert.Equal((double)before["KERO"], (double)Yields(window)["KERO"], 9);

                window.Control.Close();
                // The file is reopened without the ATMRES crude feed start tag, and then VAC is
                // reset; this part passes if no exception is thrown.
                File.WriteAllText(window.FileName, Regex.Replace(File.ReadAllText(window.FileName), "<CrudeFeed Name=\"ATMRES\"[^>]*>", ""));
                window.Open();
                window.View._listCrudeColumns.SetItemChecked(1, true);
                window.View._menuRunReset.PerformClick();
            }
        }

        [Fact]
        public void SyncToModelThenSaveKeepsTheNewCutPoint()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                Row(window, "KERO").Cells["ECP"].Value = 200.0;
                // Sync copies the grid's ECP into the model, so that SaveFile writes it and the
                // reopened tree shows 200.
                window.View._menuRunSync.PerformClick();
                window.Control.SaveFile();
                window.Control.Close();
                window.Open();
                Assert.Equal("(200, 100, 200)", window.Node("Crude Columns", "ATM", "Product Cuts (6)", "KERO",
                                                            "Cut Parameters", "Effective Cut Point").Nodes[0].Text);
            }
        }

        [Fact]
        public void ChartsHaveAPointPerMicrocut()
        {
            using (CSCDTestWindow window = Simulate("ATM"))
            {
                CSCDView view = window.View;
                // The simulation chart has 14 points, both before and after the KERO row is
                // selected.
                Assert.Equal(14, view._chartSimulation.ChartData.GetLength(0));

                view._gridSimulation.CurrentCell = Row(window, "KERO").Cells[0];
                Assert.Equal(14, view._chartSimulation.ChartData.GetLength(0));
                double peak = 0;
                // KERO's curve must have a positive peak and a value of zero at the last point.
                for (int i = 0; i < 14; i++)
                    peak = Math.Max(peak, view._chartSimulation.ChartData[i, 1]);
                Assert.True(peak > 0);
                Assert.Equal(0.0, view._chartSimulation.ChartData[13, 1]);

                // The assay chart for ARABLT's VBAL has 15 points, and each of them is above zero.
                view._listAssays.SelectedItem = "ARABLT";
                view._listAssayProperties.SelectedItem = "VBAL";
                Assert.Equal(15, view._chartAssays.ChartData.GetLength(0));
                for (int i = 0; i < 15; i++)
                    Assert.True(view._chartAssays.ChartData[i, 1] > 0, i.ToString());
            }
        }
    }
}
