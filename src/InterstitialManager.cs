/*
 * Shows interstitial ads through AdsLibManager from a lazily created object that survives scene
 * loads. Awake configures the library from the JSON in ADS_RUNBOT and caches an ad. Start shows an
 * ad on entering MainMenu, and Escape shows one on the first press and quits on the second.
 */
using UnityEngine;

public class InterstitialManager : MonoBehaviour {
	private static InterstitialManager instance;

	private bool _onExit;
	public static string ADS_RUNBOT = "{\"ads\": {\"publicityDefault\": [{\"id\": 0,\"weight\": 100}],\"publicityInterstitialDefault\": [{\"id\": 0,\"weight\": 100}],\"publicityByCountry\": [],\"publicityPublishers\": [{\"id\": 0,\"name\": \"AdmobMediation\",\"publisherID\": \"none\",\"hasInterstitial\": true,\"parameters\": [{\"key\": \"banner\",\"value\": \"ca-app-pub-0000000000000000/0000000000\"},{\"key\": \"fullBanner\", \"value\": \"ca-app-pub-0000000000000000/0000000000\"},{\"key\": \"leaderboard\",\"value\": \"ca-app-pub-0000000000000000/0000000000\"},{\"key\": \"interstitial\",\"value\": \"ca-app-pub-0000000000000000/0000000000\"}]}]}}";
	
	public static InterstitialManager Instance
	{
		get
		{
			// Created on first access; Awake on the new component then initialises the ads
			// library.
			if (instance == null)
			{
				instance = new GameObject("InterstitialManager").AddComponent<InterstitialManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	private bool quit = false;
	
	
	void Awake()
	{
		LoadAdsConfig();
		AdsLibManager.CacheInterstitial(name);
	}
	
	void Start()
	{	if (Application.loadedLevelName == "MainMenu") {
			Blackboard.Instance.saveData.firstTimeInterstitial = false;
			InterstitialHandler ();
			Debug.Log ("Has cargado la escena: " + Application.loadedLevelName);
		}
	}
	
	void Update()
	{
		
		// The first Escape only shows an ad and arms quit. The second saves the interstitial and
		// coin flags before quitting.
		if (Input.GetKeyDown(KeyCode.Escape) && !quit)
		{
			InterstitialHandler();
			quit = true;
		}else if(Input.GetKeyDown(KeyCode.Escape) && quit){
			Blackboard.Instance.saveData.firstTimeInterstitial = true;
			Blackboard.Instance.saveData.firstTimeCoinsAssigned = false;
			Blackboard.Instance.SaveGame();
			Application.Quit();
		}
		
		
	}
	
	public void LoadAdsConfig()
	{	
		AdsLibManager.Init(ADS_RUNBOT);
	}
	
	public void InterstitialHandler()
	{
		if (AdsLibManager.IsInterstitialCached())
		{
			AdsLibManager.ShowCachedInterstitial(name);
			// A new ad is cached right after one is shown so the next call can show again. With
			// nothing cached, the call does nothing.
			AdsLibManager.CacheInterstitial(name);
		}
	}
}
