/*
 * Holds settings that name a resource and a sheet, a row range bounded by a minimum and a maximum
 * row, and two cell indices; Test is empty.
 */
using System.Xml.Serialization;

namespace Tester.ApplicationLayers.Ford
{
    public class Part2DtcSpec
    {
        public string resource_name { get; set; }
        public string sheet { get; set; }
        public int dtc_min_row { get; set; }
        public int dtc_max_row { get; set; }
        public int code_cell_index { get; set; }
        public int desc_cell_index { get; set; }
    }
}

namespace Tester
{
    public class Test
    {

    }
}
