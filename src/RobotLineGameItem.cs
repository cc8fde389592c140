/*
 * Holds a tile's shape, current angle in degrees and grid slot; Init reads the angle from the
 * RectTransform's z rotation.
 */
using UnityEngine;

public class RobotLineGameItem : MonoBehaviour
{
    public RobotLineGameCtrl.LineType type;
    public int nowRota;
    public int nowIndex;

    public RectTransform rectTrans;

    public void Init()
    {
        rectTrans = transform.GetComponent<RectTransform>();
        nowRota = (int)rectTrans.localEulerAngles.z;
    }
}
