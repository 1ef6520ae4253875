/*
 * Mirrors the SCD engine's object tree, reached through CSCDWrapper, into CSCDComponent lists and
 * writes changes back. Objects are addressed by paths of "Kind:Name" segments joined with "/", and
 * GetComponentLists and GetChildLists describe the kinds at each level for loading, adding and
 * path lookup alike. ReadObject and WriteObject move simple properties by reflection between
 * engine attribute strings and public primitive or string properties. RestoreSCDFile must succeed
 * before LoadSCDComponent, and the file name it keeps is the base for microcut file names. Done
 * resets the status to ready only after success.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using SCDVisualization.SCDModel;

namespace SCDVisualization.SCDAccess
{
    /// <summary>
    /// Reads the SCD objects from the SCD engine into a CSCDComponent, and adds, edits,
    /// excludes and saves them through the engine. Each member returns 0 or an error code.
    /// </summary>
    public class CSCDComponentProcess
    {
        private const string MicrocutFileExtension = ".mcd";
        private CSCDWrapper _scdAccess;
        private CSCDStatus _scdStatus;
        private CSCDComponent _scdComponent;
        /// <summary>
        /// Set only by a successful restore; null until then.
        /// </summary>
        private string _scdFileName;

        #region Constructors
        public CSCDComponentProcess(CSCDWrapper scdAccess)
        {
            _scdAccess = scdAccess;
            _scdStatus = new CSCDStatus();
            // An empty component until LoadSCDComponent replaces it; FindPath searches whichever
            // one is current.
            _scdComponent = new CSCDComponent();
        }
        #endregion

        #region Public Methods

        public int RestoreSCDFile(string scdFile)
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_RestoreSCDFile);
            int errorCode = _scdAccess.XSCDrestore(scdFile);
            if (errorCode == 0)
                _scdFileName = scdFile;
            return Done(errorCode);
        }

        /// <summary>
        /// This method fills every list of the SCD component from the restored SCD file.
        /// </summary>
        public int LoadSCDComponent(CSCDComponent scdComponent)
        {
            _scdComponent = scdComponent;
            // Read in groups of four, as element name, class, list and status text; indexes 4 to 7
            // are the Property group.
            object[] lists = GetComponentLists();
            int errorCode = 0;
            // Loading stops at the first error, leaving lists loaded so far in place. Slates load
            // before assays, which LoadPropertyValues needs.
            for (int i = 0; errorCode == 0 && i < lists.Length; i += 4)
            {
                _scdStatus.UpdateStatus((string)lists[i + 3]);
                errorCode = LoadObjects("", (string)lists[i], (Type)lists[i + 1], (IList)lists[i + 2]);
            }
            return Done(errorCode);
        }

        public int AddFeed(CChargeFeed feed)
        {
            return AddObject("", "ChargeFeed", feed);
        }

        public int AddProperty(CProperty property)
        {
            return AddObject("", "Property", property);
        }

        public int AddMCSlate(CMCSlate mcSlate)
        {
            return AddObject("", "MCSlate", mcSlate);
        }

        public int AddMicroCut(CMicroCut microCut)
        {
            // The microcut goes under its slate, for example "MCSlate:S1/MicroCut:M1", so its
            // MCSlate must already be set.
            return AddObject(GetObjectPath("", "MCSlate", microCut.MCSlate), "MicroCut", microCut);
        }

        public int AddAssay(CAssay assay)
        {
            return AddObject("", "Assay", assay);
        }

        public int AddBlender(CBlender blender)
        {
            return AddObject("", "Blender", blender);
        }

        public int AddBlenderFeed(CBlender blender, CFeed feed)
        {
            return AddObject(GetObjectPath("", "Blender", blender.Name), "Feed", feed);
        }

        public int AddCrudeColumn(CCrudeColumn crudeColumn)
        {
            return AddObject("", "CrudeColumn", crudeColumn);
        }

        public int AddSplitter(CSplitter splitter)
        {
            return AddObject("", "Splitter", splitter);
        }

        public int EditFeed(CChargeFeed feed)
        {
            return EditObject(FindPath(feed), feed);
        }

        public int EditProductCut(CProductCut productCut)
        {
            return EditObject(FindPath(productCut), productCut);
        }

        public int EditSplitter(CSplitter splitter, CProductStream productStream)
        {
            string splitterPath = FindPath(splitter);
            // The product stream's path is built from its name under the splitter's path; an
            // unknown splitter yields ErrorNotFound through EditObject.
            return EditObject(splitterPath == null ? null : GetObjectPath(splitterPath, "ProductStream", productStream.Name), productStream);
        }

        /// <summary>
        /// This method sets the configuration state of the object in the SCD engine and in the object.
        /// </summary>
        public int SetConfigState(CSCDBase scdObject, string treeNodePath, int configState)
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_Edit + " " + treeNodePath);
            string path = FindPath(scdObject);
            // The object is found by reference in the loaded component; if it is absent the engine
            // is not called. Its ConfigState changes only after the engine accepts the new value.
            int errorCode = path == null ? CSCDWrapper.ErrorNotFound
                                         : _scdAccess.SetObjectAttribute(path, "ConfigState", configState.ToString(CultureInfo.InvariantCulture));
            if (errorCode == 0)
                scdObject.ConfigState = configState;
            return Done(errorCode);
        }

        public int SaveSCDFile(string fileName)
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_SaveConfiguration);
            int errorCode = _scdAccess.XSCDsave(fileName, 0);
            return Done(errorCode);
        }

        /// <summary>
        /// This method saves the SCD file without the excluded and removed objects.
        /// </summary>
        public int SavePrunedSCDFile(string fileName)
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_SaveConfiguration);
            // Differs from SaveSCDFile only in the second argument to XSCDsave.
            int errorCode = _scdAccess.XSCDsave(fileName, 1);
            return Done(errorCode);
        }

        public int SaveXLPFile(string fileName)
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_SaveConfiguration);
            int errorCode = _scdAccess.SaveXLPMatrix(fileName);
            return Done(errorCode);
        }

        /// <summary>
        /// This method writes the microcut data of each crude column beside the SCD file.
        /// </summary>
        public int SaveMicrocutFile(string[] crudeColumns)
        {
            int errorCode = 0;
            _scdStatus.UpdateStatus(CSCDStatus.Status_SaveMicrocutData);
            // A null array writes nothing and returns 0; writing stops at the first failing
            // column.
            for (int i = 0; errorCode == 0 && crudeColumns != null && i < crudeColumns.Length; i++)
            {
                errorCode = _scdAccess.SaveMicrocutData(GetMicrocutFileName(crudeColumns[i]), crudeColumns[i]);
            }
            return Done(errorCode);
        }

        public int CloseSCDFile()
        {
            return _scdAccess.XSCDclose();
        }

        #endregion

        #region Private Methods

        private string GetMicrocutFileName(string crudeColumn)
        {
            // ChangeExtension with null strips the extension, so "plant.scd" and column "CDU1"
            // give "plant_CDU1.mcd"; before any restore the name is "_CDU1.mcd".
            return Path.ChangeExtension(_scdFileName, null) + "_" + crudeColumn + MicrocutFileExtension;
        }

        /// <summary>
        /// The lists of the SCD component: element name, class, list and loading status.
        /// </summary>
        private object[] GetComponentLists()
        {
            // The order here is the loading order; input and output sets share the class and the
            // status text.
            return new object[] {
                "Option", typeof(COption), _scdComponent.Options, CSCDStatus.Status_LoadOptions,
                "Property", typeof(CProperty), _scdComponent.Properties, CSCDStatus.Status_LoadProperties,
                "MCSlate", typeof(CMCSlate), _scdComponent.MicroCutSlates, CSCDStatus.Status_LoadMicroCuts,
                "Assay", typeof(CAssay), _scdComponent.Assays, CSCDStatus.Status_LoadAssays,
                "ChargeFeed", typeof(CChargeFeed), _scdComponent.Feeds, CSCDStatus.Status_LoadChargeFeeds,
                "Blender", typeof(CBlender), _scdComponent.Blenders, CSCDStatus.Status_LoadBlenders,
                "CrudeColumn", typeof(CCrudeColumn), _scdComponent.CrudeColumns, CSCDStatus.Status_LoadCrudeColumns,
                "Splitter", typeof(CSplitter), _scdComponent.Splitters, CSCDStatus.Status_LoadSplitters,
                "InputSet", typeof(CVariableSet), _scdComponent.InputSets, CSCDStatus.Status_LoadVariableSets,
                "OutputSet", typeof(CVariableSet), _scdComponent.OutputSets, CSCDStatus.Status_LoadVariableSets };
        }

        /// <summary>
        /// The child lists of an object: element name, class and list. A single child object
        /// (a blender's product, a splitter's feed) has no class and a list of itself.
        /// </summary>
        private static object[] GetChildLists(CSCDBase scdObject)
        {
            // Groups of three. The wrapping ArrayList is new, so adding to it would not change the
            // blender or splitter; it serves reading and path lookup.
            if (scdObject is CMCSlate)
                return new object[] { "MicroCut", typeof(CMicroCut), ((CMCSlate)scdObject).MicroCuts };
            if (scdObject is CAssay)
                return new object[] { "Property", typeof(CMicroCutProperty), ((CAssay)scdObject).Properties };
            if (scdObject is CBlender)
                return new object[] { "Feed", typeof(CFeed), ((CBlender)scdObject).Feeds,
                                      "Product", null, new ArrayList(new object[] { ((CBlender)scdObject).Product }) };
            if (scdObject is CCrudeColumn)
                return new object[] { "CrudeFeed", typeof(CCrudeFeed), ((CCrudeColumn)scdObject).CrudeFeeds,
                                      "PureProduct", typeof(CPureProduct), ((CCrudeColumn)scdObject).PureProducts,
                                      "ProductCut", typeof(CProductCut), ((CCrudeColumn)scdObject).ProductCuts };
            if (scdObject is CCrudeFeed)
                return new object[] { "MixerFeed", typeof(CFeed), ((CCrudeFeed)scdObject).MixerFeeds };
            if (scdObject is CSplitter)
                return new object[] { "Feed", null, new ArrayList(new object[] { ((CSplitter)scdObject).Feed }),
                                      "ProductStream", typeof(CProductStream), ((CSplitter)scdObject).ProductStreams };
            // Other classes have no children, which ends the recursion.
            return new object[0];
        }

        private int LoadObjects(string path, string kind, Type type, IList list)
        {
            string[] names;
            // When this fails, the loop does not run, so names is never read.
            int errorCode = _scdAccess.GetObjectNames(path, kind, out names);
            for (int i = 0; errorCode == 0 && i < names.Length; i++)
            {
                // The class needs a public parameterless constructor.
                CSCDBase scdObject = (CSCDBase)Activator.CreateInstance(type);
                string objectPath = GetObjectPath(path, kind, names[i]);
                errorCode = ReadObject(scdObject, objectPath);
                if (errorCode == 0)
                    errorCode = LoadChildren(scdObject, objectPath);
                // An object joins the list only after it and all its children loaded; on error it
                // is dropped and loading stops.
                if (errorCode == 0)
                    list.Add(scdObject);
            }
            return errorCode;
        }

        private int LoadChildren(CSCDBase scdObject, string path)
        {
            int errorCode = 0;
            object[] lists = GetChildLists(scdObject);
            for (int i = 0; errorCode == 0 && i < lists.Length; i += 3)
            {
                string[] names;
                // With no class, the first named child is read into the existing object; further
                // names are ignored, and none leaves it unchanged.
                if (lists[i + 1] != null)
                    errorCode = LoadObjects(path, (string)lists[i], (Type)lists[i + 1], (IList)lists[i + 2]);
                else if ((errorCode = _scdAccess.GetObjectNames(path, (string)lists[i], out names)) == 0 && names.Length > 0)
                    errorCode = ReadObject((CSCDBase)((IList)lists[i + 2])[0], GetObjectPath(path, (string)lists[i], names[0]));
            }

            // Fix-ups after the children: microcuts take the slate's name and an assay counts its
            // properties.
            if (scdObject is CMCSlate)
            {
                foreach (CMicroCut microCut in ((CMCSlate)scdObject).MicroCuts)
                    microCut.MCSlate = scdObject.Name;
            }
            else if (scdObject is CAssay)
            {
                ((CAssay)scdObject).NumProperties = ((CAssay)scdObject).Properties.Count;
            }
            else if (scdObject is CMicroCutProperty && errorCode == 0)
            {
                // Assay properties need the assay path as well, so they are finished here.
                errorCode = LoadPropertyValues((CMicroCutProperty)scdObject, path);
            }
            else if (scdObject is CVariableSet)
            {
                int setHandle;
                int setSize;
                // Variable sets are queried by name, not by path.
                errorCode = _scdAccess.GetVariableSetInfo(scdObject.Name, out setHandle, out setSize);
                ((CVariableSet)scdObject).SetHandle = setHandle;
                ((CVariableSet)scdObject).SetSize = setSize;
            }
            return errorCode;
        }

        /// <summary>
        /// An assay's property: the property's own attributes, and a copy of each microcut of
        /// the assay's slate carrying its value.
        /// </summary>
        private int LoadPropertyValues(CMicroCutProperty property, string path)
        {
            double[] values = null;
            string slateName = null;
            // Attributes come from the top-level property of the same name, such as
            // "Property:RON", while values come from the assay's own path.
            int errorCode = ReadObject(property, GetObjectPath("", "Property", property.Name));
            if (errorCode == 0)
                errorCode = _scdAccess.GetObjectValues(path, out values);
            if (errorCode == 0)
                errorCode = _scdAccess.GetObjectAttribute(path.Substring(0, path.LastIndexOf('/')), "MicroCutSlateName", out slateName);
            if (errorCode != 0)
                return errorCode;

            // The first slate is the fallback when no name matches; when several match, the last
            // one wins.
            CMCSlate mcSlate = _scdComponent.MicroCutSlates.Count > 0 ? (CMCSlate)_scdComponent.MicroCutSlates[0] : null;
            foreach (CMCSlate tempSlate in _scdComponent.MicroCutSlates)
            {
                if (tempSlate.Name.Equals(slateName))
                    mcSlate = tempSlate;
            }
            // The copy count is the smaller of the two: 20 values against 18 microcuts give 18
            // entries.
            for (int i = 0; mcSlate != null && i < values.Length && i < mcSlate.MicroCuts.Count; i++)
            {
                CMicroCut microCut = (CMicroCut)mcSlate.MicroCuts[i];
                // Copies keep each property's PropValue apart from the slate's own microcuts.
                CMicroCut propValue = new CMicroCut();
                propValue.Name = microCut.Name;
                propValue.MidBP = microCut.MidBP;
                propValue.FVT = microCut.FVT;
                propValue.IsPureComp = microCut.IsPureComp;
                propValue.MCSlate = microCut.MCSlate;
                propValue.PropValue = values[i];
                property.PropValues.Add(propValue);
            }
            return 0;
        }

        /// <summary>
        /// Sets each simple property of the object from the engine's attribute of the same name;
        /// a string missing from the file loads as "".
        /// </summary>
        private int ReadObject(CSCDBase scdObject, string path)
        {
            // Any engine error returns at once, with earlier properties already set.
            foreach (PropertyInfo property in GetSimpleProperties(scdObject))
            {
                string value;
                int errorCode = _scdAccess.GetObjectAttribute(path, property.Name, out value);
                if (errorCode != 0)
                    return errorCode;
                try
                {
                    // A non-empty value is converted with the invariant culture, so "1.5" becomes
                    // 1.5 for a double. An empty value keeps the current value, except that a null
                    // string becomes "".
                    if (value.Length > 0)
                        property.SetValue(scdObject, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
                    else if (property.PropertyType == typeof(string) && property.GetValue(scdObject, null) == null)
                        property.SetValue(scdObject, "", null);
                }
                catch (FormatException)
                {
                    // Only FormatException maps to ErrorValue; other conversion exceptions, such
                    // as OverflowException, pass through.
                    return CSCDWrapper.ErrorValue;
                }
            }
            return 0;
        }

        private int WriteObject(CSCDBase scdObject, string path)
        {
            foreach (PropertyInfo property in GetSimpleProperties(scdObject))
            {
                object value = property.GetValue(scdObject, null);
                // Null is skipped, so the engine keeps its attribute; only string properties can
                // be null here.
                if (value == null)
                    continue;
                // Invariant formatting writes 1.5 as "1.5" and true as "True", matching what
                // ReadObject parses back.
                int errorCode = _scdAccess.SetObjectAttribute(path, property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                if (errorCode != 0)
                    return errorCode;
            }
            return 0;
        }

        private static ArrayList GetSimpleProperties(CSCDBase scdObject)
        {
            ArrayList properties = new ArrayList();
            foreach (PropertyInfo property in scdObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Enums, decimals, DateTime and collections are not primitive, so they are neither
                // read nor written.
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 &&
                    (property.PropertyType.IsPrimitive || property.PropertyType == typeof(string)))
                    properties.Add(property);
            }
            return properties;
        }

        private int AddObject(string parentPath, string kind, CSCDBase scdObject)
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_Add);
            // A null Name gives the path "Kind:", matching the "" sent to the engine.
            string path = GetObjectPath(parentPath, kind, scdObject.Name);
            int errorCode = _scdAccess.AddObject(parentPath, kind, scdObject.Name == null ? "" : scdObject.Name);
            if (errorCode == 0)
                errorCode = WriteObject(scdObject, path);

            // Children are added recursively after the object itself; children whose Name is null
            // are skipped.
            object[] lists = GetChildLists(scdObject);
            for (int i = 0; errorCode == 0 && i < lists.Length; i += 3)
            {
                foreach (CSCDBase child in (IList)lists[i + 2])
                {
                    if (errorCode == 0 && child.Name != null)
                        errorCode = AddObject(path, (string)lists[i], child);
                }
            }
            return Done(errorCode);
        }

        private int EditObject(string path, CSCDBase scdObject)
        {
            _scdStatus.UpdateStatus(CSCDStatus.Status_Edit);
            // Only the object's simple properties are written; children are left as they are.
            int errorCode = path == null ? CSCDWrapper.ErrorNotFound : WriteObject(scdObject, path);
            return Done(errorCode);
        }

        /// <summary>
        /// The status stays at the step that failed.
        /// </summary>
        private int Done(int errorCode)
        {
            if (errorCode == 0)
                _scdStatus.UpdateStatus(CSCDStatus.Status_Ready);
            return errorCode;
        }

        private static string GetObjectPath(string parentPath, string kind, string name)
        {
            // ("Blender:B1", "Feed", "F2") gives "Blender:B1/Feed:F2"; an empty parent gives
            // "Feed:F2".
            return (parentPath.Length > 0 ? parentPath + "/" : "") + kind + ":" + name;
        }

        /// <summary>
        /// The engine's path of an object of the loaded SCD component.
        /// </summary>
        private string FindPath(CSCDBase scdObject)
        {
            // Depth-first through every top-level list, returning the first match.
            object[] lists = GetComponentLists();
            for (int i = 0; i < lists.Length; i += 4)
            {
                string path = FindPath("", (string)lists[i], (IList)lists[i + 2], scdObject);
                if (path != null)
                    return path;
            }
            return null;
        }

        private static string FindPath(string parentPath, string kind, IList list, CSCDBase scdObject)
        {
            foreach (CSCDBase item in list)
            {
                string path = GetObjectPath(parentPath, kind, item.Name);
                // The match is by reference, so an equal copy is not found; paths use each item's
                // current Name.
                if (item == scdObject)
                    return path;
                object[] lists = GetChildLists(item);
                for (int i = 0; i < lists.Length; i += 3)
                {
                    string childPath = FindPath(path, (string)lists[i], (IList)lists[i + 2], scdObject);
                    if (childPath != null)
                        return childPath;
                }
            }
            return null;
        }

        #endregion

        #region Accessors
        /// <summary>
        /// Status object updated as each operation runs.
        /// </summary>
        public CSCDStatus ScdStatus
        {
            get { return _scdStatus; }
        }
        #endregion
    }
}
