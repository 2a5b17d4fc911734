using System.Collections.Generic;
using TeldeRix.Network;

namespace FeXml2Gis
{
    internal class FieldDescriptor
    {
        public string Name;
        public TGISField Type;
        public byte Width;
        public byte Decimals;
    }

    /// <summary>
    /// The fields of a layer, kept in the order they were added until the header is written.
    /// </summary>
    internal class FieldDescriptors
    {
        public List<FieldDescriptor> Items = new List<FieldDescriptor>();

        public void Add(string aName, TGISField aType, byte aWidth, byte aDecimals)
        {
            Items.Add(new FieldDescriptor { Name = aName, Type = aType, Width = aWidth, Decimals = aDecimals });
        }
    }
}
