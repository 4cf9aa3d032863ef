using System.Collections.Generic;

namespace DiagDataModel
{
    /// <summary>
    /// A brand and model with its ECUs; the start page lists vehicles by model.
    /// </summary>
    public class Vehicle
    {
        public string brand;
        public string model;
        public List<ECU> ecu_list = new List<ECU>();

        public override string ToString()
        {
            return model;
        }
    }
}
