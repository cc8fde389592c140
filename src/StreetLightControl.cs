/*
 * Clicking the lamp toggles its child Light on and off. The light starts hidden, and a lamp
 * without a Light child ignores clicks.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StreetLightControl : MonoBehaviour
{
    private Transform lightTransform;

    private void Awake()
    {
        lightTransform = transform.Find("Light");
        if(lightTransform != null)
            lightTransform.gameObject.SetActive(false);
        UIEventListener.Get(this.gameObject).onClick += OnClick;
    }

    private void Start()
    {
    }

    private void Update()
    {
        
    }

    private void OnClick(GameObject obj)
    {
        if (lightTransform != null)
            lightTransform.gameObject.SetActive(!lightTransform.gameObject.activeSelf);
    }
}
