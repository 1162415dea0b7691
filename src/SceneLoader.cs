/*
 * Loads scenes by name and raises OnSceneLoaded once Unity reports a scene loaded.
 */
using UnityEngine.SceneManagement;

public static class SceneLoader
{
	public delegate void SceneLoaded();

	public static event SceneLoaded OnSceneLoaded;

	public static void LoadScene(string _scene)
	{
		// Removing first keeps exactly one subscription however often LoadScene runs; the handler
		// stays attached, so later loads also fire the event.
		SceneManager.sceneLoaded -= SceneLoader.HandleSceneLoaded;
		SceneManager.sceneLoaded += SceneLoader.HandleSceneLoaded;
		SceneManager.LoadScene(_scene);
	}

	private static void HandleSceneLoaded(Scene _scene, LoadSceneMode _mode)
	{
		if (SceneLoader.OnSceneLoaded != null)
			SceneLoader.OnSceneLoaded();
	}
}
