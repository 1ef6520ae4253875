namespace SCDVisualization.SCDModel
{
  using System;
  using System.Collections;

	/// <summary>
  /// CSCDComponent - Structure for holding a whole SCD component
	/// </summary>
  public class CSCDComponent
  {
    /// <summary>
    /// Set only by the FlowBasis getter. It stays null until a FLOWBASIS option is found, and keeps
    /// its last value if the option is later removed.
    /// </summary>
    private string _flowBasis;
    private ArrayList _options;
    private ArrayList _properties;
    private ArrayList _microCutSlates;
    private ArrayList _assays;
    private ArrayList _feeds;
    private ArrayList _blenders;
    private ArrayList _crudeColumns;
    private ArrayList _splitters;
    private ArrayList _inputSets;
    private ArrayList _outputSets;

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public CSCDComponent()
		{
      // Every list is created empty here and has no setter, so none is ever null. Callers fill
      // them through the getters.
      _options = new ArrayList();
      _properties = new ArrayList();
			_microCutSlates = new ArrayList();
			_assays = new ArrayList();
			_feeds = new ArrayList();
			_blenders = new ArrayList();
			_crudeColumns = new ArrayList();
			_splitters = new ArrayList();
			_inputSets = new ArrayList();
			_outputSets = new ArrayList();
		} // End of Constructor());

		#endregion

    #region Properties

    /// <summary>
		/// Return the flow basis. It is the volume flow or mass flow.
    /// </summary>
    /// @return A string.
    public string FlowBasis
    {
      get
      {
        foreach (COption option in _options)
        {
          // Exact, case-sensitive match. Every element must be a COption with a non-null Name, or
          // the loop throws.
          if (option.Name.Equals("FLOWBASIS"))
          {
            _flowBasis = option.OptionValue;
            // With duplicate FLOWBASIS options, the first one in list order wins.
            break;
          } // End of if (option.Name.Equals);
        } //End of foreach(option);

        return _flowBasis;
      } // End of get {}
    } // End of FlowBasis

    /// <summary>
    /// Arraylist of properties.
    /// </summary>
    /// @return An arrray list of properties.
    public ArrayList Properties
    {
      // Returns the live list, not a copy, so changes made by callers show up in this component.
      get { return _properties; }
    } // End of Properties

    /// <summary>
    /// Arraylist of microcut sclates.
    /// </summary>
    /// @return An arrray list of microcut slates.
    public ArrayList MicroCutSlates
    {
      get { return _microCutSlates; }
    } // End of MicroCutSlates

    /// <summary>
    /// Array list of assays.
    /// </summary>
    /// @return An arrray list of assays.
    public ArrayList Assays
    {
      get { return _assays; }
    } // End of Assays

    /// <summary>
    /// Array list of supplied feeds.
    /// </summary>
    /// @return An arrray list of supplied feeds.
    public ArrayList Feeds
    {
      get { return _feeds; }
    } // End of Feeds

    /// <summary>
    /// Array list of blenders.
    /// </summary>
    /// @return An arrray list of blenders.
    public ArrayList Blenders
    {
      get { return _blenders; }
    } // End of Blenders

    /// <summary>
    /// Array list of crude distillation columns.
    /// </summary>
    /// @return An arrray list of crude distillation columns.
    public ArrayList CrudeColumns
    {
      get { return _crudeColumns; }
    } // End of CrudeColumns

    /// <summary>
    /// Array list of splitters.
    /// </summary>
    /// @return An arrray list of splitters.
    public ArrayList Splitters
    {
      get { return _splitters; }
    } // End of Splitters

    /// <summary>
    /// Array list of options.
    /// </summary>
    /// @return An arrray list of options.
    public ArrayList Options
    {
      get { return _options; }
    } // End of Options

    /// <summary>
		/// Array list of INPUTSET
    /// </summary>
    /// @return An arrray list of INPUTSET
    public ArrayList InputSets
    {
      get { return _inputSets; }
    } // End of InputSets

    /// <summary>
		/// Array list of OUTPUTSET
    /// </summary>
    /// @return An arrray list of OUTPUTSET
    public ArrayList OutputSets
    {
      get { return _outputSets; }
    } // End of OutputSets

                #endregion
            }
}
