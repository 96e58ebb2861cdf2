using UnityEngine;
using UnityEngine.UI;

public class ComboMessage : MonoBehaviour
{

    public FarsiText ComboType, ComboAmount;
    public Animator Animator;

    /// <summary>
    /// Both labels are set before Show fires, so the animation displays the new values.
    /// </summary>
    public void ShowComboMessage(string comboType, int combo)
    {
        ComboType.text = comboType;
        ComboAmount.text = combo.ToString();


        Animator.SetTrigger("Show");
    }



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
