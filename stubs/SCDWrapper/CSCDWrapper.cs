// Stand-in for the native SCD engine (SCDWrapper), which can't be had here.
// It keeps the SCD configuration as read from a plain XML file (elements named after the
// model classes, attributes after their properties), and solves the crude columns from
// that file and the pushed input variables: the microcut charge from the assays, the cut
// points with their separation indexes, the product flows and the blended properties.
// Every call takes and returns strings, numbers and arrays, and returns 0 or an error code.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SCDVisualization.SCDAccess
{
    public class CSCDWrapper
    {
        public const int ErrorNone = 0;
        public const int ErrorNotFound = 1;
        public const int ErrorFile = 2;
        public const int ErrorState = 3;
        public const int ErrorValue = 4;

        private const int FeedType_CrudeMix = 0;
        private const int FeedType_ColumnCut = 1;
        private const int BlendRule_Weight = 1;
        private const string ChargeName = "CHARGE";

        private XmlDocument _config;
        private Hashtable _inputs;
        private ArrayList _varSets;
        private Hashtable _results;
        private ArrayList _matrix;

        private class CVarSet
        {
            public string Name;
            public bool IsInput;
            public string[] Vars;
        }

        private class CColumnResult
        {
            public double[] Charge;
            public Hashtable Props = new Hashtable();
            public ArrayList Products = new ArrayList();
            public Hashtable Streams = new Hashtable();
        }

        public CSCDWrapper()
        {
            Reset();
        }

        private void Reset()
        {
            _config = null;
            _inputs = new Hashtable();
            _varSets = new ArrayList();
            _results = null;
            _matrix = null;
        }

        #region Configuration

        public int XSCDcreate(int mode, string workDir, string tempDir, string logFile)
        {
            Reset();
            return Directory.Exists(workDir) ? ErrorNone : ErrorFile;
        }

        public int XSCDrestore(string fileName)
        {
            Reset();
            XmlDocument config = new XmlDocument();
            try
            {
                config.Load(fileName);
            }
            catch (Exception)
            {
                return ErrorFile;
            }
            if (config.DocumentElement == null || config.DocumentElement.Name != "SCD")
                return ErrorFile;
            _config = config;

            foreach (XmlNode setElement in _config.DocumentElement.ChildNodes)
            {
                if (setElement.Name == "InputSet" || setElement.Name == "OutputSet")
                {
                    string[] vars = ((XmlElement)setElement).GetAttribute("Variables").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    int setHandle = 0;
                    if (RegisterVarSet(((XmlElement)setElement).GetAttribute("Name"), setElement.Name == "InputSet", vars, ref setHandle) != 0)
                        return ErrorValue;
                }
            }
            return ErrorNone;
        }

        public int XSCDsave(string fileName, int pruned)
        {
            if (_config == null)
                return ErrorState;
            XmlDocument copy = (XmlDocument)_config.Clone();
            string query = pruned != 0 ? "//*[@ConfigState='2' or @ConfigState='0']" : "//*[@ConfigState='2']";
            foreach (XmlNode node in copy.SelectNodes(query))
                node.ParentNode.RemoveChild(node);
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                    copy.Save(writer);
            }
            catch (Exception)
            {
                return ErrorFile;
            }
            return ErrorNone;
        }

        public int XSCDclose()
        {
            Reset();
            return ErrorNone;
        }

        public int GetObjectNames(string path, string kind, out string[] names)
        {
            names = null;
            XmlElement parent = Find(path);
            if (parent == null)
                return ErrorNotFound;
            ArrayList found = new ArrayList();
            foreach (XmlElement child in Children(parent, kind))
                found.Add(child.GetAttribute("Name"));
            names = (string[])found.ToArray(typeof(string));
            return ErrorNone;
        }

        public int GetObjectAttribute(string path, string attribute, out string value)
        {
            value = null;
            XmlElement element = Find(path);
            if (element == null)
                return ErrorNotFound;
            value = element.GetAttribute(attribute);
            return ErrorNone;
        }

        public int GetObjectValues(string path, out double[] values)
        {
            values = null;
            XmlElement element = Find(path);
            if (element == null)
                return ErrorNotFound;
            values = ParseValues(element.InnerText);
            return values == null ? ErrorValue : ErrorNone;
        }

        public int AddObject(string path, string kind, string name)
        {
            XmlElement parent = Find(path);
            if (parent == null)
                return ErrorNotFound;
            if (Child(parent, kind, name) != null)
                return ErrorState;
            XmlElement element = _config.CreateElement(kind);
            element.SetAttribute("Name", name);
            parent.AppendChild(element);
            return ErrorNone;
        }

        public int SetObjectAttribute(string path, string attribute, string value)
        {
            XmlElement element = Find(path);
            if (element == null)
                return ErrorNotFound;
            element.SetAttribute(attribute, value);
            return ErrorNone;
        }

        /// <summary>
        /// Writes the current input values (flows, ECPs and SIs) back into the configuration.
        /// </summary>
        public int XUpdateConfigInitialData()
        {
            if (_config == null)
                return ErrorState;
            foreach (DictionaryEntry input in _inputs)
            {
                string attribute;
                XmlElement element = InputTarget((string)input.Key, out attribute);
                if (element == null)
                    return ErrorNotFound;
                element.SetAttribute(attribute, ((double)input.Value).ToString("R", CultureInfo.InvariantCulture));
            }
            return ErrorNone;
        }

        #endregion

        #region Variable sets

        public int GetVariableSetInfo(string setName, out int setHandle, out int setSize)
        {
            setHandle = 0;
            setSize = 0;
            for (int i = 0; i < _varSets.Count; i++)
            {
                CVarSet varSet = (CVarSet)_varSets[i];
                if (varSet.Name == setName)
                {
                    setHandle = i + 1;
                    setSize = varSet.Vars.Length;
                    return ErrorNone;
                }
            }
            return ErrorNotFound;
        }

        public int CreateMixerFeedInputVarSet(string setName, string feedSource, out int setHandle, out int setSize)
        {
            setHandle = 0;
            setSize = 0;
            if (_config == null)
                return ErrorState;
            foreach (XmlElement column in Children(_config.DocumentElement, "CrudeColumn"))
            {
                XmlElement feed = CrudeFeed(column);
                if (feed != null && feed.GetAttribute("Name") == feedSource && Number(feed, "FeedTypeID") == FeedType_CrudeMix)
                {
                    ArrayList vars = new ArrayList();
                    foreach (XmlElement mixer in Children(feed, "MixerFeed"))
                        vars.Add(VarName(column, "FEEDFLOW", mixer.GetAttribute("Name")));
                    return CreateVarSet(setName, true, vars, out setHandle, out setSize);
                }
            }
            return ErrorNotFound;
        }

        public int GetCrudeColFeedVarName(string columnName, out string varName)
        {
            varName = null;
            XmlElement column = Column(columnName);
            if (column == null || CrudeFeed(column) == null)
                return ErrorNotFound;
            varName = VarName(column, "FEEDFLOW", CrudeFeed(column).GetAttribute("Name"));
            return ErrorNone;
        }

        public int CreateColumnECPInputVarSet(string setName, string columnName, out int setHandle, out int setSize)
        {
            return CreateBoundaryVarSet(setName, columnName, new string[] { "ECP" }, out setHandle, out setSize);
        }

        public int CreateColumnSIFactorInputVarSet(string setName, string columnName, out int setHandle, out int setSize)
        {
            return CreateBoundaryVarSet(setName, columnName, new string[] { "SITOP", "SIBOT", "ECPOFFSET" }, out setHandle, out setSize);
        }

        public int CreateColumnFlowsOutputVarSet(string setName, string columnName, out int setHandle, out int setSize)
        {
            setHandle = 0;
            setSize = 0;
            XmlElement column = Column(columnName);
            if (column == null)
                return ErrorNotFound;
            ArrayList vars = new ArrayList();
            vars.Add(VarName(column, "FLOW", ChargeName));
            foreach (string product in ProductNames(column))
                vars.Add(VarName(column, "FLOW", product));
            return CreateVarSet(setName, false, vars, out setHandle, out setSize);
        }

        public int CreateColumnChargeStreamOutputVarSet(string setName, string columnName, out int setHandle, out int setSize)
        {
            setHandle = 0;
            setSize = 0;
            XmlElement column = Column(columnName);
            if (column == null)
                return ErrorNotFound;
            return CreateVarSet(setName, false, StreamVars(column, ChargeName), out setHandle, out setSize);
        }

        public int CreateProdCutStreamOutputVarSet(string setName, string productCutName, out int setHandle, out int setSize)
        {
            setHandle = 0;
            setSize = 0;
            XmlElement column = _config == null ? null : CutColumn(productCutName);
            if (column == null)
                return ErrorNotFound;
            return CreateVarSet(setName, false, StreamVars(column, productCutName), out setHandle, out setSize);
        }

        public int GetCrudeColProdCutPropVarName(string columnName, string productName, string propertyName, out string varName)
        {
            varName = null;
            XmlElement column = Column(columnName);
            if (column == null || Find("Property:" + propertyName) == null || !ProductNames(column).Contains(productName))
                return ErrorNotFound;
            varName = VarName(column, "PROP", productName + "." + propertyName);
            return ErrorNone;
        }

        public int CreateInputVariableSet(string setName, int numVariables, string[] varNames, ref int setHandle)
        {
            return RegisterVarSet(setName, true, Take(varNames, numVariables), ref setHandle);
        }

        public int CreateOutputVariableSet(string setName, int numVariables, string[] varNames, ref int setHandle)
        {
            return RegisterVarSet(setName, false, Take(varNames, numVariables), ref setHandle);
        }

        /// <summary>
        /// Checks that every variable of every set still names an object of the configuration.
        /// </summary>
        public int SynchronizeVariableSets()
        {
            foreach (CVarSet varSet in _varSets)
            {
                foreach (string var in varSet.Vars)
                {
                    if (!IsVariable(var, varSet.IsInput))
                        return ErrorNotFound;
                }
            }
            return ErrorNone;
        }

        public int PushVariableSetValues(int setHandle, double[] values)
        {
            if (setHandle < 1 || setHandle > _varSets.Count)
                return ErrorNotFound;
            CVarSet varSet = (CVarSet)_varSets[setHandle - 1];
            if (!varSet.IsInput || values == null || values.Length < varSet.Vars.Length)
                return ErrorValue;
            for (int i = 0; i < varSet.Vars.Length; i++)
                _inputs[varSet.Vars[i]] = values[i];
            _results = null;
            return ErrorNone;
        }

        public int RetrieveInputVariableSetValues(string setName, out double[] values)
        {
            values = null;
            CVarSet varSet = VarSet(setName);
            if (varSet == null || !varSet.IsInput)
                return ErrorNotFound;
            values = new double[varSet.Vars.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = Input(varSet.Vars[i]);
            return ErrorNone;
        }

        public int RetrieveOutputVariableSetValues(string setName, out double[] values)
        {
            values = null;
            CVarSet varSet = VarSet(setName);
            if (varSet == null || varSet.IsInput)
                return ErrorNotFound;
            if (_results == null)
                return ErrorState;
            values = new double[varSet.Vars.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = Output(varSet.Vars[i]);
            return ErrorNone;
        }

        /// <summary>
        /// Sets the SI factors of a column: (SI top, SI bottom, ECP offset) triples, the last
        /// one for each of the column's cut boundaries.
        /// </summary>
        public int UpdateColumnSIFactorsSet(string columnName, int setSize, double[] values)
        {
            XmlElement column = Column(columnName);
            if (column == null)
                return ErrorNotFound;
            ArrayList cuts = Children(column, "ProductCut");
            int first = setSize - 3 * (cuts.Count - 1);
            if (first < 0 || values == null || values.Length < setSize)
                return ErrorValue;
            for (int k = 1; k < cuts.Count; k++)
            {
                string cut = ((XmlElement)cuts[k]).GetAttribute("Name");
                _inputs[VarName(column, "SITOP", cut)] = values[first + 3 * (k - 1)];
                _inputs[VarName(column, "SIBOT", cut)] = values[first + 3 * (k - 1) + 1];
                _inputs[VarName(column, "ECPOFFSET", cut)] = values[first + 3 * (k - 1) + 2];
            }
            _results = null;
            return ErrorNone;
        }

        #endregion

        #region Solve

        public int SolveModelDirect()
        {
            if (_config == null)
                return ErrorState;
            Hashtable results = new Hashtable();
            foreach (XmlElement column in Children(_config.DocumentElement, "CrudeColumn"))
            {
                CColumnResult result;
                int errorCode = SolveColumn(column, null, 0, out result);
                if (errorCode != 0)
                    return errorCode;
                results[column.GetAttribute("Name")] = result;
            }
            _results = results;
            return ErrorNone;
        }

        public int SolveModelOpenEquation()
        {
            return SolveModelDirect();
        }

        /// <summary>
        /// Yield of each product per unit of each crude that reaches its column.
        /// </summary>
        public int GenerateXLPMatrix()
        {
            if (_config == null)
                return ErrorState;
            ArrayList matrix = new ArrayList();
            foreach (XmlElement column in Children(_config.DocumentElement, "CrudeColumn"))
            {
                foreach (string crude in Crudes(column, 0))
                {
                    CColumnResult result;
                    int errorCode = SolveColumn(column, crude, 0, out result);
                    if (errorCode != 0)
                        return errorCode;
                    foreach (string product in result.Products)
                        matrix.Add(column.GetAttribute("Name") + "\t" + product + "\t" + crude + "\t" +
                                   Flow(result, (double[])result.Streams[product]).ToString("R", CultureInfo.InvariantCulture));
                }
            }
            _matrix = matrix;
            return ErrorNone;
        }

        public int SaveXLPMatrix(string fileName)
        {
            if (_matrix == null)
                return ErrorState;
            try
            {
                File.WriteAllLines(fileName, (string[])_matrix.ToArray(typeof(string)));
            }
            catch (Exception)
            {
                return ErrorFile;
            }
            return ErrorNone;
        }

        /// <summary>
        /// Writes a line per microcut with the charge's and each product's flow in it.
        /// </summary>
        public int SaveMicrocutData(string fileName, string columnName)
        {
            XmlElement column = Column(columnName);
            if (column == null)
                return ErrorNotFound;
            CColumnResult result;
            int errorCode = SolveColumn(column, null, 0, out result);
            if (errorCode != 0)
                return errorCode;
            ArrayList microCuts = Children(Slate(), "MicroCut");
            string[] lines = new string[microCuts.Count + 1];
            lines[0] = "MicroCut\t" + ChargeName + "\t" + String.Join("\t", (string[])result.Products.ToArray(typeof(string)));
            for (int m = 0; m < microCuts.Count; m++)
            {
                lines[m + 1] = ((XmlElement)microCuts[m]).GetAttribute("Name") + "\t" + FlowText(result, result.Charge, m);
                foreach (string product in result.Products)
                    lines[m + 1] += "\t" + FlowText(result, (double[])result.Streams[product], m);
            }
            try
            {
                File.WriteAllLines(fileName, lines);
            }
            catch (Exception)
            {
                return ErrorFile;
            }
            return ErrorNone;
        }

        /// <summary>
        /// Boiling temperature of a solved product cut at each cumulative volume fraction.
        /// </summary>
        public int GetTempCurveByCutName(string productCutName, int numPoints, double[] fractions, double[] temperatures)
        {
            if (_results == null)
                return ErrorState;
            if (fractions == null || temperatures == null || fractions.Length < numPoints || temperatures.Length < numPoints)
                return ErrorValue;
            foreach (CColumnResult result in _results.Values)
            {
                double[] stream = (double[])result.Streams[productCutName];
                if (stream == null)
                    continue;
                double total = Sum(stream);
                ArrayList microCuts = Children(Slate(), "MicroCut");
                for (int i = 0; i < numPoints; i++)
                {
                    double cumulative = 0;
                    for (int m = 0; m < stream.Length; m++)
                    {
                        double lo = Lower(microCuts, m), hi = Number((XmlElement)microCuts[m], "FVT");
                        temperatures[i] = hi;
                        if (total > 0 && stream[m] > 0 && cumulative + stream[m] >= fractions[i] * total)
                        {
                            temperatures[i] = lo + (hi - lo) * (fractions[i] * total - cumulative) / stream[m];
                            break;
                        }
                        cumulative += stream[m];
                    }
                }
                return ErrorNone;
            }
            return ErrorNotFound;
        }

        /// <summary>
        /// The charge of the column per microcut: its mixer feeds, its crude feed, or (Column Cut)
        /// a product cut of another column; then the split into pure products and product cuts.
        /// With onlyCrude set, that crude alone at a unit flow.
        /// </summary>
        private int SolveColumn(XmlElement column, string onlyCrude, int depth, out CColumnResult result)
        {
            result = null;
            XmlElement feed = CrudeFeed(column);
            ArrayList microCuts = Children(Slate(), "MicroCut");
            if (feed == null || microCuts.Count == 0)
                return ErrorNotFound;
            CColumnResult charge = new CColumnResult();
            charge.Charge = new double[microCuts.Count];

            if (Number(feed, "FeedTypeID") == FeedType_ColumnCut)
            {
                XmlElement source = CutColumn(feed.GetAttribute("Name"));
                if (source == null || depth > _config.DocumentElement.ChildNodes.Count)
                    return ErrorNotFound;
                CColumnResult upstream;
                int errorCode = SolveColumn(source, onlyCrude, depth + 1, out upstream);
                if (errorCode != 0)
                    return errorCode;
                charge.Charge = (double[])upstream.Streams[feed.GetAttribute("Name")];
                charge.Props = upstream.Props;
            }
            else
            {
                Hashtable weights = new Hashtable();
                ArrayList mixers = Number(feed, "FeedTypeID") == FeedType_CrudeMix ? Children(feed, "MixerFeed") : new ArrayList(new object[] { feed });
                foreach (XmlElement mixer in mixers)
                {
                    string crude = mixer.GetAttribute("Name");
                    double flow = onlyCrude == null ? Input(VarName(column, "FEEDFLOW", crude)) : (crude == onlyCrude ? 1.0 : 0.0);
                    int errorCode = AddAssay(charge, weights, crude, flow);
                    if (errorCode != 0)
                        return errorCode;
                }
                foreach (string property in weights.Keys)
                {
                    double[] sums = (double[])charge.Props[property], weight = (double[])weights[property];
                    for (int m = 0; m < sums.Length; m++)
                        sums[m] = weight[m] > 0 ? sums[m] / weight[m] : 0.0;
                }
            }

            result = charge;
            bool[] taken = new bool[microCuts.Count];
            foreach (XmlElement pure in Children(column, "PureProduct"))
            {
                double[] stream = new double[microCuts.Count];
                for (int m = 0; m < microCuts.Count; m++)
                {
                    if (((XmlElement)microCuts[m]).GetAttribute("Name") == pure.GetAttribute("CompStreamName"))
                    {
                        stream[m] = charge.Charge[m];
                        taken[m] = true;
                    }
                }
                result.Products.Add(pure.GetAttribute("Name"));
                result.Streams[pure.GetAttribute("Name")] = stream;
            }

            ArrayList cuts = Children(column, "ProductCut");
            foreach (XmlElement cut in cuts)
            {
                result.Products.Add(cut.GetAttribute("Name"));
                result.Streams[cut.GetAttribute("Name")] = new double[microCuts.Count];
            }
            for (int m = 0; m < microCuts.Count; m++)
            {
                if (taken[m])
                    continue;
                double lo = Lower(microCuts, m), hi = Number((XmlElement)microCuts[m], "FVT");
                double lighter = 0.0;
                for (int j = 0; j < cuts.Count; j++)
                {
                    double share = 1.0;
                    if (j < cuts.Count - 1)
                    {
                        string next = ((XmlElement)cuts[j + 1]).GetAttribute("Name");
                        share = Math.Max(lighter, Share(Input(VarName(column, "ECP", next)) + Input(VarName(column, "ECPOFFSET", next)),
                                                        Input(VarName(column, "SITOP", next)), Input(VarName(column, "SIBOT", next)), lo, hi));
                    }
                    ((double[])result.Streams[((XmlElement)cuts[j]).GetAttribute("Name")])[m] = charge.Charge[m] * (share - lighter);
                    lighter = share;
                }
            }
            return ErrorNone;
        }

        /// <summary>
        /// Share of the microcut (lo, hi] that goes to the lighter cut at a boundary at T.
        /// </summary>
        private static double Share(double t, double siTop, double siBottom, double lo, double hi)
        {
            double width = hi - lo + siTop + siBottom;
            if (width <= 0)
                return t >= hi ? 1.0 : 0.0;
            return Math.Min(1.0, Math.Max(0.0, (t + siBottom - lo) / width));
        }

        private int AddAssay(CColumnResult charge, Hashtable weights, string assayName, double flow)
        {
            XmlElement assay = Find("Assay:" + assayName);
            if (assay == null)
                return ErrorNotFound;
            double[] vbal = AssayValues(assay, "VBAL");
            double[] spg = AssayValues(assay, SpgName());
            if (vbal == null || spg == null || vbal.Length != charge.Charge.Length || spg.Length != vbal.Length)
                return ErrorValue;
            foreach (XmlElement property in Children(assay, "Property"))
            {
                string name = property.GetAttribute("Name");
                double[] values = AssayValues(assay, name);
                if (values == null || values.Length != vbal.Length)
                    return ErrorValue;
                if (charge.Props[name] == null)
                {
                    charge.Props[name] = new double[vbal.Length];
                    weights[name] = new double[vbal.Length];
                }
                bool byWeight = Number(Find("Property:" + name), "BlendRule") == BlendRule_Weight;
                for (int m = 0; m < vbal.Length; m++)
                {
                    double weight = flow * vbal[m] / 100.0 * (byWeight ? spg[m] : 1.0);
                    ((double[])charge.Props[name])[m] += weight * values[m];
                    ((double[])weights[name])[m] += weight;
                }
            }
            for (int m = 0; m < vbal.Length; m++)
                charge.Charge[m] += flow * vbal[m] / 100.0;
            return ErrorNone;
        }

        private ArrayList Crudes(XmlElement column, int depth)
        {
            ArrayList crudes = new ArrayList();
            XmlElement feed = CrudeFeed(column);
            if (feed == null || depth > _config.DocumentElement.ChildNodes.Count)
                return crudes;
            if (Number(feed, "FeedTypeID") == FeedType_ColumnCut)
            {
                XmlElement source = CutColumn(feed.GetAttribute("Name"));
                if (source != null)
                    crudes = Crudes(source, depth + 1);
            }
            else if (Number(feed, "FeedTypeID") == FeedType_CrudeMix)
            {
                foreach (XmlElement mixer in Children(feed, "MixerFeed"))
                    crudes.Add(mixer.GetAttribute("Name"));
            }
            else
            {
                crudes.Add(feed.GetAttribute("Name"));
            }
            return crudes;
        }

        #endregion

        #region Variables

        private string VarName(XmlElement column, string kind, string name)
        {
            return column.GetAttribute("Name") + "." + kind + "." + name;
        }

        private ArrayList StreamVars(XmlElement column, string product)
        {
            ArrayList vars = new ArrayList();
            vars.Add(VarName(column, "FLOW", product));
            foreach (XmlElement microCut in Children(Slate(), "MicroCut"))
                vars.Add(VarName(column, "MC", product + "." + microCut.GetAttribute("Name")));
            vars.Add(VarName(column, "PROP", product + "." + SpgName()));
            return vars;
        }

        private int CreateBoundaryVarSet(string setName, string columnName, string[] kinds, out int setHandle, out int setSize)
        {
            setHandle = 0;
            setSize = 0;
            XmlElement column = Column(columnName);
            if (column == null)
                return ErrorNotFound;
            ArrayList cuts = Children(column, "ProductCut");
            ArrayList vars = new ArrayList();
            for (int k = 1; k < cuts.Count; k++)
            {
                foreach (string kind in kinds)
                    vars.Add(VarName(column, kind, ((XmlElement)cuts[k]).GetAttribute("Name")));
            }
            return CreateVarSet(setName, true, vars, out setHandle, out setSize);
        }

        private int CreateVarSet(string setName, bool isInput, ArrayList vars, out int setHandle, out int setSize)
        {
            setHandle = 0;
            setSize = vars.Count;
            return RegisterVarSet(setName, isInput, (string[])vars.ToArray(typeof(string)), ref setHandle);
        }

        private int RegisterVarSet(string setName, bool isInput, string[] vars, ref int setHandle)
        {
            if (_config == null)
                return ErrorState;
            if (vars == null)
                return ErrorValue;
            foreach (string var in vars)
            {
                if (!IsVariable(var, isInput))
                    return ErrorNotFound;
            }
            CVarSet varSet = new CVarSet();
            varSet.Name = setName;
            varSet.IsInput = isInput;
            varSet.Vars = vars;
            int existing;
            int size;
            if (GetVariableSetInfo(setName, out existing, out size) == 0)
            {
                _varSets[existing - 1] = varSet;
                setHandle = existing;
            }
            else
            {
                _varSets.Add(varSet);
                setHandle = _varSets.Count;
            }
            return ErrorNone;
        }

        private static string[] Take(string[] varNames, int numVariables)
        {
            if (varNames == null || numVariables < 0 || varNames.Length < numVariables)
                return null;
            string[] vars = new string[numVariables];
            Array.Copy(varNames, vars, numVariables);
            return vars;
        }

        private CVarSet VarSet(string setName)
        {
            foreach (CVarSet varSet in _varSets)
            {
                if (varSet.Name == setName)
                    return varSet;
            }
            return null;
        }

        private bool IsVariable(string var, bool isInput)
        {
            if (isInput)
            {
                string attribute;
                return InputTarget(var, out attribute) != null;
            }
            string[] parts = var.Split(new char[] { '.' }, 4);
            XmlElement column = Column(parts[0]);
            if (column == null || parts.Length < 3 || (parts[2] != ChargeName && !ProductNames(column).Contains(parts[2])))
                return false;
            if (parts[1] == "FLOW")
                return parts.Length == 3;
            if (parts[1] == "MC")
                return parts.Length == 4 && Child(Slate(), "MicroCut", parts[3]) != null;
            return parts[1] == "PROP" && parts.Length == 4 && Find("Property:" + parts[3]) != null;
        }

        /// <summary>
        /// The configuration element and attribute that hold the value of an input variable.
        /// </summary>
        private XmlElement InputTarget(string var, out string attribute)
        {
            attribute = null;
            string[] parts = var.Split(new char[] { '.' }, 3);
            XmlElement column = parts.Length == 3 ? Column(parts[0]) : null;
            if (column == null)
                return null;
            XmlElement feed = CrudeFeed(column);
            switch (parts[1])
            {
                case "FEEDFLOW":
                    attribute = "EstFeedFlow";
                    if (feed != null && Number(feed, "FeedTypeID") == FeedType_CrudeMix)
                        return Child(feed, "MixerFeed", parts[2]) != null ? Find("ChargeFeed:" + parts[2]) : null;
                    return feed != null && feed.GetAttribute("Name") == parts[2] ? feed : null;
                case "ECP":
                    attribute = "EcpValue";
                    break;
                case "SITOP":
                    attribute = "SiTop";
                    break;
                case "SIBOT":
                    attribute = "SiBottom";
                    break;
                case "ECPOFFSET":
                    attribute = "EcpOffset";
                    break;
                default:
                    return null;
            }
            return Child(column, "ProductCut", parts[2]);
        }

        private double Input(string var)
        {
            if (!_inputs.Contains(var))
            {
                string attribute;
                XmlElement element = InputTarget(var, out attribute);
                _inputs[var] = element == null ? 0.0 : Number(element, attribute);
            }
            return (double)_inputs[var];
        }

        private double Output(string var)
        {
            string[] parts = var.Split(new char[] { '.' }, 4);
            CColumnResult result = (CColumnResult)_results[parts[0]];
            if (result == null)
                return Double.NaN;
            double[] stream = parts[2] == ChargeName ? result.Charge : (double[])result.Streams[parts[2]];
            if (parts[1] == "FLOW")
                return Flow(result, stream);
            if (parts[1] == "MC")
            {
                ArrayList microCuts = Children(Slate(), "MicroCut");
                for (int m = 0; m < microCuts.Count; m++)
                {
                    if (((XmlElement)microCuts[m]).GetAttribute("Name") == parts[3])
                        return Basis(result, m) * stream[m];
                }
                return Double.NaN;
            }
            return PropertyValue(result, stream, parts[3]);
        }

        /// <summary>
        /// A stream's property: the average over its microcuts weighted by volume, or by weight
        /// for the blend rule Weight.
        /// </summary>
        private double PropertyValue(CColumnResult result, double[] stream, string property)
        {
            double[] values = (double[])result.Props[property];
            double[] spg = (double[])result.Props[SpgName()];
            if (values == null || spg == null)
                return Double.NaN;
            bool byWeight = Number(Find("Property:" + property), "BlendRule") == BlendRule_Weight;
            double sum = 0.0, weight = 0.0;
            for (int m = 0; m < stream.Length; m++)
            {
                double w = stream[m] * (byWeight ? spg[m] : 1.0);
                sum += w * values[m];
                weight += w;
            }
            return weight > 0 ? sum / weight : 0.0;
        }

        private double Basis(CColumnResult result, int m)
        {
            double[] spg = (double[])result.Props[SpgName()];
            return Option("FLOWBASIS").ToUpper() == "WEIGHT" && spg != null ? spg[m] : 1.0;
        }

        private double Flow(CColumnResult result, double[] stream)
        {
            double flow = 0.0;
            for (int m = 0; m < stream.Length; m++)
                flow += Basis(result, m) * stream[m];
            return flow;
        }

        private string FlowText(CColumnResult result, double[] stream, int m)
        {
            return (Basis(result, m) * stream[m]).ToString("R", CultureInfo.InvariantCulture);
        }

        private static double Sum(double[] values)
        {
            double sum = 0.0;
            foreach (double value in values)
                sum += value;
            return sum;
        }

        #endregion

        #region Configuration access

        private XmlElement Find(string path)
        {
            if (_config == null || path == null)
                return null;
            XmlElement element = _config.DocumentElement;
            foreach (string segment in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = segment.IndexOf(':');
                if (element == null || colon < 0)
                    return null;
                element = Child(element, segment.Substring(0, colon), segment.Substring(colon + 1));
            }
            return element;
        }

        private static ArrayList Children(XmlElement parent, string kind)
        {
            ArrayList children = new ArrayList();
            if (parent != null)
            {
                foreach (XmlNode node in parent.ChildNodes)
                {
                    if (node is XmlElement && node.Name == kind)
                        children.Add(node);
                }
            }
            return children;
        }

        private static XmlElement Child(XmlElement parent, string kind, string name)
        {
            foreach (XmlElement child in Children(parent, kind))
            {
                if (child.GetAttribute("Name") == name)
                    return child;
            }
            return null;
        }

        private XmlElement Column(string columnName)
        {
            return Find("CrudeColumn:" + columnName);
        }

        private static XmlElement CrudeFeed(XmlElement column)
        {
            ArrayList feeds = Children(column, "CrudeFeed");
            return feeds.Count > 0 ? (XmlElement)feeds[0] : null;
        }

        private XmlElement CutColumn(string productCutName)
        {
            foreach (XmlElement column in Children(_config.DocumentElement, "CrudeColumn"))
            {
                if (Child(column, "ProductCut", productCutName) != null)
                    return column;
            }
            return null;
        }

        private static ArrayList ProductNames(XmlElement column)
        {
            ArrayList names = new ArrayList();
            foreach (XmlElement product in Children(column, "PureProduct"))
                names.Add(product.GetAttribute("Name"));
            foreach (XmlElement product in Children(column, "ProductCut"))
                names.Add(product.GetAttribute("Name"));
            return names;
        }

        private XmlElement Slate()
        {
            ArrayList slates = Children(_config.DocumentElement, "MCSlate");
            return slates.Count > 0 ? (XmlElement)slates[0] : null;
        }

        private static double Lower(ArrayList microCuts, int m)
        {
            XmlElement microCut = (XmlElement)microCuts[m];
            if (m > 0)
                return Number((XmlElement)microCuts[m - 1], "FVT");
            return 2 * Number(microCut, "MidBP") - Number(microCut, "FVT");
        }

        private double[] AssayValues(XmlElement assay, string property)
        {
            XmlElement element = Child(assay, "Property", property);
            return element == null ? null : ParseValues(element.InnerText);
        }

        private string Option(string name)
        {
            XmlElement option = Find("Option:" + name);
            return option == null ? "" : option.GetAttribute("OptionValue");
        }

        private string SpgName()
        {
            string name = Option("SPGRPROPID");
            return name.Length > 0 ? name : "SPGR";
        }

        private static double Number(XmlElement element, string attribute)
        {
            double value;
            if (element == null || !Double.TryParse(element.GetAttribute(attribute), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return 0.0;
            return value;
        }

        private static double[] ParseValues(string text)
        {
            string[] items = text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double[] values = new double[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                if (!Double.TryParse(items[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return null;
            }
            return values;
        }

        #endregion
    }
}
