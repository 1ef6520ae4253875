/*
 * These tests run the SCD access wrapper and the component and simulation process classes
 * directly, without the window. Load calls XSCDcreate, then RestoreSCDFile, then LoadSCDComponent
 * into a new CSCDComponent, and each step must return 0 before the next one runs. FirstPass builds
 * the simulation components from the loaded component on the same wrapper, runs the first pass on
 * each one, and hands back the simulation so that SubsequentPass runs on that wrapper too. Yields
 * reads the product yields and checks that they sum to 1.
 */
using System;
using System.Collections;
using System.IO;
using SCDVisualization.SCDAccess;
using SCDVisualization.SCDModel;
using Xunit;

namespace SCDVisualization.Tests
{
    /// <summary>
    /// CSCDComponentProcess and CSCDSimulationProcess on the sample, joined as CSCDModel joins them.
    /// </summary>
    public class CSCDProcessTests
    {
        private static CSCDComponent Load(CSCDWrapper scdAccess, string fileName)
        {
            // The model file's folder is passed as both folder arguments, and a return of 0 means
            // success.
            Assert.Equal(0, scdAccess.XSCDcreate(0, Path.GetDirectoryName(fileName), Path.GetDirectoryName(fileName), null));
            CSCDComponentProcess process = new CSCDComponentProcess(scdAccess);
            Assert.Equal(0, process.RestoreSCDFile(fileName));
            CSCDComponent scdComponent = new CSCDComponent();
            Assert.Equal(0, process.LoadSCDComponent(scdComponent));
            return scdComponent;
        }

        /// <summary>
        /// The simulation is returned through out because SubsequentPass must run on the same
        /// wrapper that did the first pass.
        /// </summary>
        private static ArrayList FirstPass(string fileName, out CSCDSimulationProcess simulation)
        {
            CSCDWrapper scdAccess = new CSCDWrapper();
            CSCDComponent scdComponent = Load(scdAccess, fileName);
            simulation = new CSCDSimulationProcess(scdAccess);
            ArrayList simComponents = simulation.LoadSCDSimulation(scdComponent);
            foreach (CSimulationComponent simComponent in simComponents)
                Assert.Equal(0, simulation.FirstPass(simComponent));
            return simComponents;
        }

        /// <summary>
        /// Maps each pure product and product cut name to its yield and checks that the yields sum
        /// to 1 to nine places. A name found in both lists keeps the later cut's value, but both
        /// still count toward the total.
        /// </summary>
        internal static Hashtable Yields(CSimulationComponent simComponent)
        {
            Hashtable yields = new Hashtable();
            double total = 0;
            foreach (CSimulationPureProduct product in simComponent.CrudeColumn.PureProducts)
                total += (double)(yields[product.Name] = product.YieldValue);
            foreach (CSimulationProductCut product in simComponent.CrudeColumn.ProductCuts)
                total += (double)(yields[product.Name] = product.YieldValue);
            Assert.Equal(1.0, total, 9);
            return yields;
        }

        [Fact]
        public void LoadFillsEveryListOfTheComponent()
        {
            CSCDComponent scdComponent = Load(new CSCDWrapper(), CSCDTestWindow.SamplePath);

            Assert.Equal("VOLUME", scdComponent.FlowBasis);
            Assert.Equal(5, scdComponent.Properties.Count);
            // Blend rules come back as names; the fourth property here reads "Weight".
            Assert.Equal("Weight", ((CProperty)scdComponent.Properties[3]).BlendRuleString);
            CMCSlate mcSlate = (CMCSlate)scdComponent.MicroCutSlates[0];
            Assert.Equal(15, mcSlate.MicroCuts.Count);
            // The slate holds 15 microcuts, and index 14 is the last of them.
            Assert.Equal("SLATE1", ((CMicroCut)mcSlate.MicroCuts[14]).MCSlate);

            CAssay assay = (CAssay)scdComponent.Assays[1];
            Assert.Equal(5, assay.Properties.Count);
            CMicroCutProperty vbal = (CMicroCutProperty)assay.Properties[0];
            double volume = 0;
            // The VBAL values of the 15 microcuts add up to 100.
            foreach (CMicroCut microCut in vbal.PropValues)
                volume += microCut.PropValue;
            Assert.Equal(100.0, volume, 9);
            Assert.Equal(850.0, ((CMicroCut)vbal.PropValues[14]).FVT);
            Assert.Equal("Weight", ((CMicroCutProperty)assay.Properties[3]).BlendRuleString);

            CChargeFeed chargeFeed = (CChargeFeed)scdComponent.Feeds[0];
            Assert.Equal(60000.0, chargeFeed.EstFeedFlow);
            Assert.Equal("Crude Feed", chargeFeed.FeedType);
            // A charge feed with no tag loads an empty string, not null.
            Assert.Equal("", chargeFeed.Tag);

            CBlender blender = (CBlender)scdComponent.Blenders[0];
            Assert.Equal(2, blender.Feeds.Count);
            Assert.Equal("GASOLINE", blender.Product.Name);

            CCrudeColumn atm = (CCrudeColumn)scdComponent.CrudeColumns[0];
            Assert.Equal(2, ((CCrudeFeed)atm.CrudeFeeds[0]).MixerFeeds.Count);
            Assert.Equal("NC4", ((CPureProduct)atm.PureProducts[1]).CompStreamName);
            Assert.Equal(6, atm.ProductCuts.Count);
            Assert.Equal(340.0, ((CProductCut)atm.ProductCuts[4]).EcpValue);
            // VAC's first crude feed has the ColumnCut source type, so it is fed by a cut of
            // another column.
            Assert.Equal(CFeed.ColumnFeedSourceType_ColumnCut, ((CCrudeFeed)((CCrudeColumn)scdComponent.CrudeColumns[1]).CrudeFeeds[0]).FeedTypeID);

            CSplitter splitter = (CSplitter)scdComponent.Splitters[0];
            Assert.Equal("VACRES", splitter.Feed.Name);
            Assert.Equal(0.6, ((CProductStream)splitter.ProductStreams[1]).SplitFrac);

            CVariableSet inputSet = (CVariableSet)scdComponent.InputSets[0];
            Assert.Equal(2, inputSet.SetSize);
            // Loading gives each variable set a positive handle.
            Assert.True(inputSet.SetHandle > 0);
            Assert.Equal("ATMLIGHTENDS", ((CVariableSet)scdComponent.OutputSets[0]).Name);
        }

        [Fact]
        public void AMissingOrMalformedFileOpensNothing()
        {
            // A folder with a unique name keeps runs apart, and the finally block deletes it even
            // when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), "scd" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Text.scd"), "not an SCD file");
                File.WriteAllText(Path.Combine(folder, "Plant.scd"), "<Plant><CrudeColumn Name=\"ATM\" /></Plant>");
                // Each case uses a fresh CSCDModel: a missing file, plain text, and XML that is
                // not an SCD model. Each must return nonzero and leave the model closed, with no
                // crude columns.
                foreach (string name in new string[] { "Missing.scd", "Text.scd", "Plant.scd" })
                {
                    CSCDModel scdModel = new CSCDModel();
                    Assert.NotEqual(0, scdModel.OpenFile(Path.Combine(folder, name)));
                    Assert.False(scdModel.IsFileOpen);
                    Assert.Empty(scdModel.ScdComponent.CrudeColumns);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FirstPassYieldsSumToOneWithTheFileECPs()
        {
            CSCDSimulationProcess simulation;
            ArrayList simComponents = FirstPass(CSCDTestWindow.SamplePath, out simulation);

            Assert.Equal(2, simComponents.Count);
            // fileEcps[i] holds the file's ECPs for cuts 1 and up of column i. For example, k = 2
            // is KERO on ATM, and fileEcps[0][1] is 150.
            double[][] fileEcps = new double[][] { new double[] { 80, 150, 230, 340, 370 }, new double[] { 450, 560 } };
            for (int i = 0; i < simComponents.Count; i++)
            {
                CSimulationComponent simComponent = (CSimulationComponent)simComponents[i];
                Hashtable yields = Yields(simComponent);
                ArrayList productCuts = simComponent.CrudeColumn.ProductCuts;
                // k starts at 1, so each cut is compared with the cut before it. The SPG must rise
                // from cut to cut down the list, and the first cut's ECP is not checked.
                for (int k = 1; k < productCuts.Count; k++)
                {
                    CSimulationProductCut productCut = (CSimulationProductCut)productCuts[k];
                    Assert.Equal(fileEcps[i][k - 1], productCut.EcpValue);
                    Assert.True((double)yields[productCut.Name] > 0, productCut.Name);
                    Assert.True(productCut.SpgValue > ((CSimulationProductCut)productCuts[k - 1]).SpgValue, productCut.Name);
                }
            }
        }

        [Fact]
        public void RaisedECPMovesYieldFromTheCutToTheCutAbove()
        {
            CSCDSimulationProcess simulation;
            CSimulationComponent atm = (CSimulationComponent)FirstPass(CSCDTestWindow.SamplePath, out simulation)[0];
            Hashtable before = Yields(atm);

            // Raising KERO's ECP from the file's 150 to 200 moves yield into HVNAPH, and KERO
            // loses exactly that amount. The yields of the other cuts, checked here through
            // DIESEL, stay the same.
            atm.UpdateProductECPValue("KERO", 200);
            Assert.Equal(0, simulation.SubsequentPass(atm));

            Hashtable after = Yields(atm);
            double moved = (double)after["HVNAPH"] - (double)before["HVNAPH"];
            Assert.True(moved > 0.01);
            Assert.Equal((double)before["KERO"] - moved, (double)after["KERO"], 9);
            Assert.Equal((double)before["DIESEL"], (double)after["DIESEL"], 9);
            Assert.Equal(200.0, atm.CrudeColumn.GetProductCut("KERO").EcpValue);
        }

        [Fact]
        public void SIFactorsReachTheSolveWhetherExposedOrNot()
        {
            string folder = Path.Combine(Path.GetTempPath(), "scd" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string exposed = Path.Combine(folder, "Exposed.scd");
                // The copy differs from the sample only in EXPOSESEPINDXPARAMS, which is turned
                // from NO to YES.
                File.WriteAllText(exposed, File.ReadAllText(CSCDTestWindow.SamplePath).Replace(
                    "\"EXPOSESEPINDXPARAMS\" OptionValue=\"NO\"", "\"EXPOSESEPINDXPARAMS\" OptionValue=\"YES\""));
                foreach (string fileName in new string[] { CSCDTestWindow.SamplePath, exposed })
                {
                    CSCDSimulationProcess simulation;
                    CSimulationComponent atm = (CSimulationComponent)FirstPass(fileName, out simulation)[0];
                    // The ATMSI variable set exists only when the option is YES, but the checks
                    // below must pass for both files.
                    Assert.Equal(fileName == exposed, atm.GetVariableSet("ATMSI") != null);
                    Assert.Equal(5.0, atm.CrudeColumn.GetProductCut("KERO").SitopValue);
                    Hashtable before = Yields(atm);

                    // An ECP offset of 30 on KERO must raise HVNAPH's yield by more than 0.01.
                    atm.UpdateProductECPOFFSETValue("KERO", 30);
                    Assert.Equal(0, simulation.SubsequentPass(atm));
                    Hashtable shifted = Yields(atm);
                    Assert.True((double)shifted["HVNAPH"] > (double)before["HVNAPH"] + 0.01, fileName);

                    // Changing SIBOT must change HVNAPH's yield at six decimal places and is kept
                    // as 60.
                    atm.UpdateProductSIBOTValue("KERO", 60);
                    Assert.Equal(0, simulation.SubsequentPass(atm));
                    Assert.NotEqual((double)shifted["HVNAPH"], (double)Yields(atm)["HVNAPH"], 6);
                    Assert.Equal(60.0, atm.CrudeColumn.GetProductCut("KERO").SibotValue);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
