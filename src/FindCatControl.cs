/*
 * Reports each click on this object to thiefGame's cat count.
 */
using UnityEngine;

public class FindCatControl : MonoBehaviour
{

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += OnClick;
    }

    private void OnClick(GameObject obj)
    {
        MSingleton<StoryManager>.Ins.thiefGame.UpdateCatCount(gameObject);
    }
}
