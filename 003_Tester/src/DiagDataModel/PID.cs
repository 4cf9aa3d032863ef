using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Shared;

namespace DiagDataModel
{
    /// <summary>
    /// One parameter of an ECU. SetRawBytes turns the data bytes of a reply into DoubleValue and
    /// Value through the conversion of the chosen unit system.
    /// </summary>
    public class PID : INotifyPropertyChanged
    {
        public string PidNo { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Number of data bytes; 0 takes all bytes of the reply.
        /// </summary>
        public int Length { get; set; }
        public double DoubleValue { get; private set; }
        public List<ConversionMethod> ConversionMethods { get; set; } = new List<ConversionMethod>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// hexData holds the data bytes ("1F 40"), read as one unsigned big-endian number. The
        /// method of unitSystem applies, else the first one, else the raw number. One
        /// PropertyChanged follows each reading.
        /// </summary>
        public void SetRawBytes(string hexData, string unitSystem)
        {
            byte[] bytes = Utils.StringToByte(hexData);
            int length = Length == 0 ? bytes.Length : Length;
            if (bytes.Length < length)
                throw new FormatException("PID " + PidNo + " needs " + length + " data bytes: " + hexData);

            long raw = 0;
            for (int i = 0; i < length; i++)
                raw = (raw << 8) | bytes[i];

            ConversionMethod method = ConversionMethods.FirstOrDefault(m => m.UnitSystem == unitSystem)
                ?? ConversionMethods.FirstOrDefault()
                ?? new ConversionMethod { Resolution = 1 };

            DoubleValue = raw * method.Resolution + method.Offset;
            Value = DoubleValue.ToString("0.###");
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }
    }
}
