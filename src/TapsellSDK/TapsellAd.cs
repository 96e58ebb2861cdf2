/*
 * Serializable record pairing an ad identifier with its zone identifier.
 */
using System;

namespace TapsellSDK {
   [Serializable]
    public class TapsellAd
    {
        public string adId;
        public string zoneId;
    }
}
