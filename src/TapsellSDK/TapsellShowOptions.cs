/*
 * Options for showing an ad. Five integer rotation codes are defined, and rotationMode starts as
 * unlocked; three flags control back-button handling, a dialog and immersive mode.
 */
namespace TapsellSDK
{
    public class TapsellShowOptions
    {
        public static int ROTATION_LOCKED_PORTRAIT = 1;
        public static int ROTATION_LOCKED_LANDSCAPE = 2;
        public static int ROTATION_UNLOCKED = 3;
        public static int ROTATION_LOCKED_REVERSED_PORTRAIT = 4;
        public static int ROTATION_LOCKED_REVERSED_LANDSCAPE = 5;

        public int rotationMode = ROTATION_UNLOCKED; // This is the default setting.
        public bool backDisabled;
        public bool showDialog;
        public bool immersiveMode;
    }
}
