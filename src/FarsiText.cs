/*
 * Text that reshapes its stored string with ArabicFixer and a character swap on every read.
 */
using ArabicSupport;
using UnityEngine.UI;

public class FarsiText : Text
{
    public override string text {
        get {
            return ArabicFixer.Fix(base.text).Replace("ی", "ي");
        }
        set {
            base.text = value;
        }
    }
}
