using System.Collections.Generic;

namespace DiagDataModel
{
    /// <summary>
    /// One control unit with the codes and PIDs its tables define.
    /// </summary>
    public class ECU
    {
        public string id;
        public List<DTC> dtc_list = new List<DTC>();
        public List<PID> pid_list = new List<PID>();
    }
}
