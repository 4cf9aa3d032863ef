/*
 * Describes where PID data sits in a sheet of a named resource: the first and last PID rows, and
 * the cell index of each column for the PID, description, unit, size, resolution and offset.
 */
namespace Tester.ApplicationLayers.Ford
{
    public class Part2PidSpec
    {
        public string resource_name { get; set; }
        public string sheet { get; set; }
        public int pid_min_row { get; set; }
        public int pid_max_row { get; set; }
        public int pid_cell_index { get; set; }
        public int desc_cell_index { get; set; }
        public int unit_cell_index { get; set; }
        public int size_cell_index { get; set; }
        public int resolution_cell_index { get; set; }
        public int offset_cell_index { get; set; }
    }
}
