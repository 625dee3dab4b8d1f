/*
 * A persistent singleton that decides when to ask for a rating and runs that dialogue. Star, rate
 * and close events update positive, negative and closed counters, each saved to PlayerPrefs. The
 * dialogue is offered only while online, at least 60 seconds after it was last hidden, and before
 * any limit is reached. In scene_mode it redirects SceneLoader to RateMeScene and later resumes
 * the saved scene; otherwise it toggles rate_me_panel. Showing also plays a voice clip for the
 * current language, and TextScript reads the matching text.
 */
using UnityEngine;
using System.Collections.Generic;
using OBTAVEL_Prototype;

namespace RateMePlugin
{
	[RequireComponent(typeof(AudioSource))]
	public class RateMeModule : MonoBehaviour 
	{
		public const Scenes rate_scene = Scenes.RateMeScene;
		/// <summary>
		/// These PlayerPrefs keys hold the three counters across sessions.
		/// </summary>
		private string closed_var = "RateMeModule:closed";
		private string negative_var = "RateMeModule:negative";
		private string positive_var = "RateMeModule:positive";
		
		/// <summary>
		/// Offers stop after 2 negative ratings or 3 closes. Per CanShow, a single positive rating
		/// also stops them.
		/// </summary>
		private int negative_limit = 2;
		private int closed_limit = 3;

		private const float time_interval = 60f;
		/// <summary>
		/// Starting at minus the interval lets the first check pass at Time.time 0, since 0 - (-60)
		/// = 60 ≥ 60.
		/// </summary>
		private float last_time = -time_interval;

		public static RateMeModule Instance;
		
		private int closed_val = 0;
		private int negative_val = 0;
		private int positive_val = 0;

		private Scenes target_scene;
		private bool positive = false;

		private bool is_shown = false;
		public bool scene_mode = false;

		// Diifferent sounds for different languages
		public AudioClip snd_en, 
						 snd_fr,
						snd_pt,
						 snd_ru,
						 snd_sp;

		private AudioSource src;
		
		
		// Localised data
		public struct LocalisedData
		{
			public AudioClip audio;
			public string txt;

			public LocalisedData(AudioClip a, string t)
			{
				audio = a;
				txt = t;
			}
		};

		// Translations
		private Dictionary<Languages.Language, LocalisedData> localised_data;

		private string txt_en = "If you like to play with me, please rate me 5 Stars!";
		private string txt_fr = "Si vous aimez jouer avec moi, se il vous plaît noter m'a 5 étoiles!";
		private string txt_pt = "Se você gosta de jogar comigo, por favor classifique-me com 5 estrelas!";
		private string txt_ru = "Если тебе понравилось со мной играть, пожалуйста поставь мне 5 звездочек!";
		private string txt_sp = "Si te gusta jugar conmigo, por favor puntúame con 5 Estrellas!";

		private void InitialiseLocalisedData()
		{
			localised_data = new Dictionary<Languages.Language, LocalisedData>();
			localised_data.Add(Languages.Language.English, new LocalisedData(snd_en, txt_en));
			localised_data.Add(Languages.Language.French, new LocalisedData(snd_fr, txt_fr));
			localised_data.Add(Languages.Language.Portuguese, new LocalisedData(snd_pt, txt_pt));
			localised_data.Add(Languages.Language.Russian, new LocalisedData(snd_ru, txt_ru));
			localised_data.Add(Languages.Language.Spanish, new LocalisedData(snd_sp, txt_sp));
		}

		public void Awake()
		{
			// The first instance is kept and survives scene loads. Later copies are destroyed, and
			// their Awake skips all setup.
			if(Instance == null)
			{
				Instance = this;
				
				// This must run before any call to GetLang, which indexes localised_data.
				InitialiseLocalisedData();

				src = GetComponent<AudioSource>();
				if(src == null) src = gameObject.AddComponent<AudioSource>();

				DontDestroyOnLoad(gameObject);

				GetVariables();
			}
			else
			{
				Debug.LogWarning("RateMeModule: you have multiple instances of module in your scene");
				Destroy(gameObject);
			}
		}

		

		public string ios_bundle_id = string.Empty;
		public string wp_bundle_id = string.Empty;

		private string android_makret_app_url = "market://details?id=";
		private string ios_market_app_url = "itms-apps://itunes.apple.com/app/";
		private string wp_market_app_url = "ms-windows-store:navigate?appid=";
		
		private Languages.Language GetLang()
		{
			Languages.Language lang = Languages.GetLanguage();

			// Ukrainian uses the Russian text and audio. Any other language without an entry falls
			// back to English.
			if(lang == Languages.Language.Ukrainian) lang = Languages.Language.Russian;

			if(!localised_data.ContainsKey(lang)) lang = Languages.Language.English;
			
			return lang;
		}

		public string GetLocalisedText()
		{
			return localised_data[GetLang()].txt;
		}

		public AudioClip GetLocalisedAudio()
		{
			return localised_data[GetLang()].audio;
		}

		private void GetVariables()
		{
			closed_val = GetVal(closed_var);
			negative_val = GetVal(negative_var);
			positive_val = GetVal(positive_var);
		}

		private int GetVal(string var)
		{
			return PlayerPrefs.GetInt(var, 0);
		}

		private void SetVal(string var, int val)
		{
			PlayerPrefs.SetInt(var, val);
			PlayerPrefs.Save();
		}

		public GameObject rate_me_panel;

		public void OnDisable()
		{
			RateButtonScript.OnRateClicked -= OnRateClicked;
			CloseButton.OnClose -= OnClosed;
			StarScript.OnStarClicked -= OnStarClicked;
		}

		public void OnEnable()
		{
			RateButtonScript.OnRateClicked += OnRateClicked;
			CloseButton.OnClose += OnClosed;
			StarScript.OnStarClicked += OnStarClicked;
		}

		/// <summary>
		/// A positive star rates at once. A non-positive star only records the choice until rate or
		/// close is pressed.
		/// </summary>
		private void OnStarClicked(bool _positive, float x)
		{
			Debug.Log("OnStarClicked " + _positive);
			positive = _positive;
			if(positive) OnRateClicked();
		}

		/// <summary>
		/// Closing after a positive choice counts as a rating. Otherwise it adds a close toward
		/// closed_limit.
		/// </summary>
		private void OnClosed()
		{
			if(positive)
			{
				OnRateClicked();
			}
			else
			{
				closed_val ++;
				SetVal(closed_var, closed_val);
				ShowDialogue(false);
			}
		}

		/// <summary>
		/// A positive rating increments positive_val and opens the store page, after which CanShow
		/// fails for good. A negative rating only increments negative_val. Both paths hide the
		/// dialogue.
		/// </summary>
		private void OnRateClicked()
		{
			if(positive)
			{
				positive_val ++;
				SetVal(positive_var, positive_val);
				RateApplication();
			}
			else
			{
				negative_val ++;
				SetVal(negative_var, negative_val);
			}
			ShowDialogue(false);
		}

		private void SaveTargetScene(Scenes scene)
		{
			target_scene = scene;
		}

		[ContextMenu("ForseShowDialogue")]
		private void ForseShow()
		{
			ShowDialogue(true, true);
		}

		/// <summary>
		/// Hiding (show false) and forced shows skip CanShow. It returns true when it switched
		/// scene or toggled the panel. IsVisible is read before is_shown changes, so last_time is
		/// set when a visible dialogue is hidden. If hidden at t=100, the next unforced show passes
		/// at t≥160.
		/// </summary>
		public bool ShowDialogue( bool show = true, bool forse = false)
		{
			bool scene_is_switched = false;
			
			// if we forsed show, means there will be no check,
			// otherwise we should check cond for `show` == true
			if(forse || !show || CanShow(Time.time))
			{
				if(show)
				{
					// if we force to show, than first it will always return negative
					positive = false;
				}

				// if currently in dialogue, save the 'show' time
				if(IsVisible()) last_time = Time.time;

				is_shown = show;
				if(scene_mode)
				{
					if(show)
					{
						// The scene about to load is saved and replaced by RateMeScene. The
						// transition then opens the rating scene first, and hiding resumes the
						// saved scene.
						Scenes current_scene = SceneLoader.Instance.GetTargetScene();
						if(current_scene != Scenes.RateMeScene)
						{
							SaveTargetScene(current_scene);
							SceneLoader.Instance.SetTargetScene(Scenes.RateMeScene);
							scene_is_switched = true;
						}
						else
						{
							Debug.LogError("RateMeModule: Do not call transition to RateMeScene directly! " +
											"Use RateMeModule.Instance.ShowDialogue() before normal transition to the scene you need. " +
											"RateMeModule will override transition order itself");
						}
					}
					else
					{
						// Hiding switches back only when the current scene is RateMeScene.
						if(SceneLoader.Instance.GetCurrentScene() == Scenes.RateMeScene)
						{
							SceneLoader.Instance.SwitchToScene(target_scene);
							scene_is_switched = true;
						}
					}
				}

				// In panel mode the return value is true whenever this branch runs.
				if(!scene_mode)
				{
					ActivatePanel(show);
					scene_is_switched = true;
				}

				PlaySound(show);
			}

			return scene_is_switched;
		}

		public void PlaySound( bool play )
		{
			if(play)
			{
				// When sounds are disabled, the clip still plays but muted.
				bool mute = !GameSettings.IsSoundsEnabled();
				
				src.clip = GetLocalisedAudio();
				src.mute = mute;
				src.Play();
			}
			else src.Stop();
		}

		public void PuauseAudio( bool pause )
		{
			
		}

		private void ActivatePanel( bool show)
		{
			if(rate_me_panel != null)
			{
				rate_me_panel.SetActive(show);
			}
			else
			{
				Debug.LogError("RateMeModule: rate_me_panel not set");
			}
		}

		// check if there is connection to server and all the limits have reached
		private bool CanShow( float t )
		{
			// All five conditions must hold.
			return IsOnline() &&
					t - last_time >= time_interval &&
					positive_val < 1 &&
					negative_val < negative_limit &&
					closed_val < closed_limit;
		}

		/// <summary>
		/// Any reachability other than local network or carrier data counts as offline.
		/// </summary>
		private bool IsOnline()
		{
			// means the insternet is available
			return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
					Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		}

		public bool IsVisible()
		{
			return is_shown;
		}
		
		/// <summary>
		/// When the bundle identifier is empty, it logs an error and opens nothing.
		/// </summary>
		public void RateApplication()
		{
			string app_alias = GetAppAlias();
			if(!string.IsNullOrEmpty(app_alias))
			{
				string url = GetAppMarketURL(app_alias);
				Debug.Log("RateMeDialogue: open URL=" + url);
				Application.OpenURL(url);
			}
			else
			{
				Debug.LogError("RateMeDialogue: package_name is empty");
			}
		}
		
		private string GetAppAlias()
		{
			string alias = string.Empty;
	
			alias = GetBundleID();

			return alias;
		}

		private string GetAppMarketURL(	string app_alias )
		{
			string url = string.Empty;

			// The URL is always the android_makret_app_url prefix followed by the alias.
			url = android_makret_app_url + app_alias;
			
			return url;
		}

		private static string GetBundleID()
		{
			return Application.bundleIdentifier;
		}
	}
}
