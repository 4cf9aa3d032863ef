using System.Linq;

namespace Tester.ApplicationLayers.OBD
{
    public class OBDProtocol
    {
        /// <summary>
        /// Verifies response is for our request
        /// </summary>
        /// <param name="TX">Transmit bytes.</param>
        /// <param name="RX">Receive bytes.</param>
        public static bool ResponseOk(byte[] TX, byte[] RX)
        {
             // A positive reply's first byte is the request's first byte plus 0x40. Throws if
             // either array is empty.
             return (RX[0] == TX[0] + 0x40);
        }
        public static byte[] GetPayload(byte[] TX, byte[] RX)
        {
           if (ResponseOk(TX, RX))
           {
               // The reply echoes as many leading bytes as the request, so skipping TX.Length
               // bytes leaves only the data.
               return RX.Skip(TX.Length).ToArray();
           }
           else
               return new byte[1];
        }
    }
}
