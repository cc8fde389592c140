/*
 * Loads scenes by enum name and records the current and previous scene each time Unity reports a
 * scene load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneMgr : MSingleton<SceneMgr>
{
	 Scene nowScene;
	 Scene lastScene;
	
	 public override void Init()
	{
		base.Init ();
		nowScene = SceneManager.GetActiveScene ();
		SceneManager.sceneLoaded += OnSceneLoadedSucess;
	
	}
	
	public void GoScene(SceneName name)
	{
		// The enum member name must match a scene name in the build settings.
		SceneManager.LoadScene (name.ToString());
	}
	
	void OnSceneLoadedSucess (Scene scene, LoadSceneMode mode)
	{
		lastScene = nowScene;
		nowScene = scene;
	}	
	
	IEnumerator loading()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync ("test");
		while (!async.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
	}

  void Awake()
  {
    
  }
	
}
