/*
 * A button toggles camera following of the ai object: "on" adds a ProCamera2D target for it and
 * disables pan-and-zoom, while "off" removes that target and re-enables pan-and-zoom, relabelling
 * the button each time.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.UI;

public class CameraFollowAI : MonoBehaviour
{


    public ProCamera2D proCamera2;
    public Button button;
    public GameObject ai;
    public ProCamera2DPanAndZoom proCamera2DPanAnd;
    CameraTarget target;
    bool followSwitch;

    private void Awake()
    {

        button.onClick.AddListener(OnClick);
        // Starts on the off-state label, which matches followSwitch defaulting to false.
        button.transform.Find("Text").gameObject.GetComponent<Text>().text = "镜头跟随关";
    }
    void Start()
    {
    }

    void Update()
    {
     
    }
    private void OnClick()
    {
        if (!followSwitch)
        {
            target = new CameraTarget();
            target.TargetTransform = ai.transform;
            proCamera2.CameraTargets.Add(target);
            proCamera2DPanAnd.enabled = false;
            followSwitch = true;
            button.transform.Find("Text").gameObject.GetComponent<Text>().text = "镜头跟随开";
        }
        else
        {
            // Removal relies on target still referencing the instance added on the previous click.
            proCamera2.CameraTargets.Remove(target);
            followSwitch = false;
            proCamera2DPanAnd.enabled = true;
            target = null;
            button.transform.Find("Text").gameObject.GetComponent<Text>().text = "镜头跟随关";
        }
    }
}
