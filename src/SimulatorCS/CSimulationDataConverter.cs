/*
 * Lets a PropertyGrid show and edit simulation data. One converter shows a single CSimulationData
 * as its DataValue text and parses typed text into a double using the given culture. The other
 * expands a collection into one child row per item, each row a private descriptor bound to that
 * item. A row reads the item's DataValue for display and passes edits to the item's own SetValue
 * with the component it receives.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace SCDVisualization.SCDModel
{
    /// <summary>
    /// Shows a CSimulationData as its value and takes a typed number back.
    /// </summary>
    public class CSimulationDataConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is String)
                return Double.Parse((String)value, culture);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String) && value is CSimulationData)
                return ((CSimulationData)value).DataValue.ToString(culture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Expands a CSimulationDataCollection into its items in a PropertyGrid, each item
    /// through a descriptor of its value, so that a PropertyGrid sees the value change.
    /// </summary>
    public class CSimulationDataCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String) && value is CSimulationDataCollection)
                return ((CSimulationDataCollection)value).Count + " feed(s)";
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Built fresh on each call, so the rows always match the collection's current items,
            // and an empty collection yields no rows.
            PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);
            // The cast throws if the grid passes anything other than a CSimulationDataCollection.
            foreach (CSimulationData simData in (CSimulationDataCollection)value)
                properties.Add(new CSimulationValueDescriptor(simData));
            return properties;
        }

        private class CSimulationValueDescriptor : PropertyDescriptor
        {
            private CSimulationData _simData;

            /// <summary>
            /// The item's Name becomes the row label, and no extra attributes are attached.
            /// </summary>
            public CSimulationValueDescriptor(CSimulationData simData) : base(simData.Name, null)
            {
                _simData = simData;
            }

            public override string Description
            {
                get { return _simData.Description; }
            }

            public override TypeConverter Converter
            {
                get { return _simData.Converter; }
            }

            public override Type ComponentType
            {
                get { return typeof(CSimulationDataCollection); }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                // Declared as double to match what GetValue returns and what the item converter's
                // ConvertFrom produces.
                get { return typeof(double); }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                // The component argument is ignored because the value comes from the item captured
                // at construction.
                return _simData.DataValue;
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                _simData.SetValue(component, value);
            }

            public override bool ShouldSerializeValue(object component)
            {
                // Returning true reports every value as differing from its default.
                return true;
            }
        }
    }
}
