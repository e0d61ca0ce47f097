/*
 * Shows the Toy count on a button that forwards clicks to Toy.OnClick; the static Redraw updates
 * the label through the last awakened instance.
 */
using UnityEngine;

public class Lighting : MonoBehaviour {

    public UILabel amountLabel;
    private static Lighting instance;
    void Awake()
    {
        instance = this;
        GetComponent<Button>().eClick += (obj) =>
        {
            Toy.OnClick();
        };
    }

    void OnEnable()
    {
        Redraw();
    }

    public static void Redraw()
    {
        if (instance == null)
            return;
        instance.amountLabel.text = "X" + Toy.count;
    }

}
