/*
 * Every frame shows the doubling text while Factory.Total is at most one trillion, and the
 * trillion text otherwise.
 */
using UnityEngine;

public class ChargeItemInfo : MonoBehaviour {
    public UILabel func;

    void Update () {
        if(Factory.Total <= 1000000000000L) {
            func.text = TxtReader.LocalString("chargeItemInfo_double");
        } else {
            func.text = TxtReader.LocalString("chargeItemInfo_trillion");
        }
    }
}
