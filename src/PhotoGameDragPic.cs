/*
 * Makes one puzzle piece draggable. On drag start it is lifted under showTopRoot to draw above the
 * rest, and it follows the pointer while the pointer stays inside the screen. On release it
 * returns under the images root and hit-tests the drop point against 2D colliders. Dropping on the
 * collider whose name equals this piece's id hands the piece to PhotoGameCtrl.FinishOnPic.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhotoGameDragPic : MonoBehaviour,IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private PhotoGameCtrl mCtrl;
    private int mId;
    Transform myParent;
    Transform tempParent;
    RectTransform rt;
    Vector3 newPosition;
    public bool canDrag = true;
    public void Init(PhotoGameCtrl ctrl,int id)
    {
        mCtrl = ctrl;
        mId = id;
        rt = GetComponent<RectTransform>();
        // Init must run before any drag, since it sets the controller and the top-level parent.
        tempParent = mCtrl.showTopRoot;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDrag)
        {
            return;
        }
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickChallenge);
        Debug.Log("开始拖" + mId);
        myParent = transform.parent;
        transform.SetParent(tempParent);
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (!canDrag)
        {
            return;
        }
        // While the pointer is outside the screen, the piece stays where it was.
        if (Input.mousePosition.x > 0)
        {
            if (Input.mousePosition.x < Screen.width)
            {
                if (Input.mousePosition.y>0)
                {
                    if (Input.mousePosition.y < Screen.height)
                    {
                        RectTransformUtility.ScreenPointToWorldPointInRectangle(rt,
                            Input.mousePosition, eventData.enterEventCamera, out newPosition);
                        transform.position = newPosition;
                    }
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canDrag)
        {
            return;
        }
        transform.SetParent(mCtrl.mImagesRoot);
        Vector3 worldPoint = MSingleton<GameMainManager>.Ins.mUICamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 mousePos = new Vector2(worldPoint.x,worldPoint.y);
        // A zero-direction raycast returns a collider under the pointer, so the pointer position,
        // not the piece's centre, decides the match.
        RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);
        if (hit.collider != null)
        {
            Debug.Log("HItName>>" + hit.collider.name);
            if (hit.collider.name == mId.ToString())
            {
                mCtrl.FinishOnPic(mId);
                return;
            }
        }
        // A miss leaves the piece wherever it was dropped.
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickChallenge);

    }
}
