/*
 * Serializable ad error holding a message and the related zone identifier.
 */
using System;

namespace TapsellSDK {
   [Serializable]
    public class TapsellError
    {
        public string message;
        public string zoneId;
    }
}
