using System.Collections.Generic;

namespace DiagDataModel
{
    /// <summary>
    /// A trouble code as read from an ECU; Status is "Stored" or "Pending".
    /// </summary>
    public class DTC
    {
        public string SAECode { get; set; }
        public string ECU { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// "P0133 Stored (ECU 10): text", leaving out the empty parts.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(SAECode)) parts.Add(SAECode);
            if (!string.IsNullOrEmpty(Status)) parts.Add(Status);
            if (!string.IsNullOrEmpty(ECU)) parts.Add("(ECU " + ECU + ")");
            string text = string.Join(" ", parts);
            if (!string.IsNullOrEmpty(Description)) text += ": " + Description;
            return text;
        }
    }
}
